// Stand-in for the Unity engine (UnityEngine): Texture2D.LoadImage (decoded by StbImageSharp), Sprite.Create.
using System;
using StbImageSharp;

namespace UnityEngine
{
    public static partial class ImageConversion
    {
        // PNG o JPG: la textura toma el tamaño de la imagen y sus píxeles; false si los datos no son una imagen.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            ImageResult imagen;
            try { imagen = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            tex.width = imagen.Width;
            tex.height = imagen.Height;
            byte[] destino = tex.Pixeles();
            int fila = imagen.Width * 4;
            // La imagen va de arriba abajo; la textura, de abajo arriba.
            for (int y = 0; y < imagen.Height; y++) Array.Copy(imagen.Data, (imagen.Height - 1 - y) * fila, destino, y * fila, fila);
            return true;
        }
    }

    public sealed partial class Sprite
    {
        // El pivote se da normalizado en el rectángulo; Sprite.pivot lo devuelve en píxeles.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
        }
    }
}
