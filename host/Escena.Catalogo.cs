// El catálogo 3D en línea: loader3DLive en "Accionador" con las plantillas de sus menús (ocultos por escala), el
// panel de carga y el punto donde se colocan los modelos.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Escena
    {
        static partial void Catalogo()
        {
            loader3DLive loader = accionador.AddComponent<loader3DLive>();
            loader.mainController = accionador.GetComponent<UserRotateTouch>();
            void Miniatura(Transform padre)
            {
                Image img = Objeto("miniatura", padre, null, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
                img.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
                img.sprite.name = "plantilla";
                img.color = Color.gray;
            }

            // El menú de texto: cada entrada es un botón con su texto en el hijo 0.
            Transform menu = Panel("menu_cat_online", canvas);
            loader.menuItem = Boton("menu_item", "", menu).gameObject;

            // Las fotos de una categoría: el nombre y la miniatura (hijo 1 del hijo 0), con su imagen de plantilla.
            Transform fotos = Panel("menu_online_load", canvas);
            loader.menu_online_load = fotos.gameObject;
            GameObject foto = Objeto("menu_foto_item", fotos, null, typeof(RectTransform), typeof(Image), typeof(Button));
            Transform marco = Objeto("marco", foto.transform, null, typeof(RectTransform)).transform;
            Objeto("nombre", marco, null, typeof(RectTransform), typeof(Text));
            Miniatura(marco);
            loader.menuPhotoItem = foto;

            // Los materiales: la miniatura (hijo 0 del hijo 0) y el nombre (hijo 1).
            Transform materiales = Panel("menu_online_materials", canvas);
            GameObject material = Objeto("menu_material_item", materiales, null, typeof(RectTransform), typeof(Image), typeof(Button));
            Miniatura(Objeto("marco", material.transform, null, typeof(RectTransform)).transform);
            Objeto("nombre", material.transform, null, typeof(RectTransform), typeof(Text));
            loader.menuMaterialButton = material;
            Boton("btn_materiales", "MATERIALES", canvas, null, loader.mainController.activarMenuMateriales);

            Panel("cargando_pnl", canvas);
        }
    }
}
