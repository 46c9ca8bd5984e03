// Stand-in for the Unity engine (UnityEngine): camera projection (Camera.current, ViewportToScreenPoint,
// ScreenPointToRay), render textures, Texture2D pixels, ReadPixels and EncodeToPNG. There is no renderer: what a
// camera renders stays blank. The PNG is written by StbImageWriteSharp.
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public sealed partial class Camera
    {
        // La cámara que está dibujando; sin dibujo propio, la principal.
        public static Camera current { get { return main; } }
        public RenderTexture targetTexture { get; set; }

        // Sin renderizador: el destino queda en blanco.
        public void Render() { }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        // Rayo de perspectiva: desde el plano cercano, por el punto de pantalla (y hacia arriba, en píxeles).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((2f * pos.x / Screen.width - 1f) * t * aspect, (2f * pos.y / Screen.height - 1f) * t, 1f);
            return new Ray(transform.position + transform.rotation * (local * nearClipPlane), transform.rotation * local);
        }
    }

    public partial class RenderTexture : Texture
    {
        internal readonly byte[] rgba;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; rgba = new byte[width * height * 4]; }
        public static RenderTexture active { get; set; }
    }

    public sealed partial class Texture2D
    {
        TextureFormat formato = TextureFormat.RGBA32;
        byte[] rgba;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { formato = textureFormat; }

        static Texture2D blanca;
        public static Texture2D whiteTexture
        {
            get
            {
                if (blanca == null) { blanca = new Texture2D(4, 4) { name = "UnityWhite" }; Array.Fill(blanca.Pixeles(), (byte)255); }
                return blanca;
            }
        }

        // RGBA de 8 bits por canal, la fila 0 abajo, como en Unity.
        internal byte[] Pixeles()
        {
            if (rgba == null || rgba.Length != width * height * 4) rgba = new byte[width * height * 4];
            return rgba;
        }

        // Copia el rectángulo de RenderTexture.active (o de la pantalla, que está en blanco) a (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            int ancho = rt != null ? rt.width : Screen.width, alto = rt != null ? rt.height : Screen.height;
            byte[] origen = rt != null ? rt.rgba : new byte[ancho * alto * 4], destino = Pixeles();
            int x0 = (int)source.x, y0 = (int)source.y;
            int w = Math.Min(Math.Min((int)source.width, ancho - x0), width - destX), h = Math.Min(Math.Min((int)source.height, alto - y0), height - destY);
            for (int fila = 0; fila < h && w > 0; fila++)
                Array.Copy(origen, ((y0 + fila) * ancho + x0) * 4, destino, ((destY + fila) * width + destX) * 4, w * 4);
        }

        internal byte[] CodificarPng()
        {
            int canales = formato == TextureFormat.RGB24 ? 3 : 4;
            byte[] origen = Pixeles(), datos = new byte[width * height * canales];
            // PNG va de arriba abajo; la textura, de abajo arriba.
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    for (int c = 0; c < canales; c++)
                        datos[((height - 1 - y) * width + x) * canales + c] = origen[(y * width + x) * 4 + c];
            using MemoryStream salida = new MemoryStream();
            new ImageWriter().WritePng(datos, width, height, canales == 3 ? ColorComponents.RedGreenBlue : ColorComponents.RedGreenBlueAlpha, salida);
            return salida.ToArray();
        }
    }

    public static partial class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex) { return tex.CodificarPng(); }
    }
}
