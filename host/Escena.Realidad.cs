// Colocación AR, capturas, perspectiva forzada y la animación alembic: sus objetos y referencias del Inspector.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;

namespace Host
{
    public static partial class Escena
    {
        static partial void Realidad()
        {
            // AR: la sesión con su raycast y su oclusión, y el localizador del suelo (bloqueado al empezar).
            GameObject sesion = Objeto("AR Session Origin", null, null, typeof(ARRaycastManager), typeof(AROcclusionManager), typeof(ArLocator));
            sesion.GetComponent<AROcclusionManager>().enabled = false;
            ArLocator ar = sesion.GetComponent<ArLocator>();
            ar.arMode = true;
            ar.occlusion = sesion.GetComponent<AROcclusionManager>();
            ar.floorLocator = Objeto("floor_locator");
            Objeto("Quad", null, null, typeof(MeshRenderer)).transform.localScale = Vector3.zero;
            Objeto("lock_indicator", canvas, null, typeof(RectTransform), typeof(Image));
            Objeto("arfloor_notfound", canvas, null, typeof(RectTransform), typeof(Image)).transform.localScale = Vector3.zero;
            Boton("occlusion_btn", "OCLUSION", canvas, null, ar.switchOcclusion);
            Boton("btn_localizador", "LOCALIZADOR", canvas, null, ar.switchLocator);

            // Capturas: la cámara principal, lo que se oculta o se muestra durante la captura y el aviso de guardado.
            GameObject.Find("Main Camera").AddComponent<HiResScreenShoots>();
            foreach (string n in new[] { "logo", "aldelix_animado", "btn_fleco" }) Objeto(n, canvas, null, typeof(RectTransform), typeof(Image));
            Objeto("Legal", canvas, null, typeof(RectTransform), typeof(Text)).transform.localScale = Vector3.zero;
            GameObject mensaje = Objeto("mensaje", canvas, null, typeof(RectTransform), typeof(Image));
            mensaje.transform.localScale = Vector3.zero;
            Objeto("mensaje_text", mensaje.transform, null, typeof(RectTransform), typeof(Text));
            Boton("btn_menu", "MENU", canvas, "menu");
            Boton("btn_controles4", "CONTROLES", canvas, "controles4");
            // Perspectiva forzada: su panel IMGUI sobre la cámara principal y el objeto que coloca.
            Objeto("PerspectivaForzada", null, null, typeof(ForcedPerspectiveSystem)).GetComponent<ForcedPerspectiveSystem>().targetObject =
                Objeto("objetivo_perspectiva", null, null, typeof(MeshRenderer));

            // Animación alembic: un clip de 2 s y su flip-book de cinco mallas.
            GameObject animado = Objeto("alembic_animado", null, null, typeof(MeshFilter), typeof(MeshRenderer), typeof(Animation), typeof(FlipBookMeshArrayManual), typeof(AlembicController));
            AnimationClip clip = new AnimationClip { name = "apertura", length = 2f, legacy = true };
            Animation anim = animado.GetComponent<Animation>();
            anim.AddClip(clip, clip.name);
            anim.clip = clip;
            anim.playAutomatically = false;
            Mesh[] mallas = new Mesh[5];
            for (int i = 0; i < mallas.Length; i++) mallas[i] = new Mesh { name = "alembic_" + i };
            animado.GetComponent<FlipBookMeshArrayManual>().meshes = mallas;
            Boton("btn_animacion", "ANIMACION", canvas, null, animado.GetComponent<AlembicController>().ToggleAnimation);
        }
    }
}
