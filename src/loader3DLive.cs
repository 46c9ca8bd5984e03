/*
 * Builds an online 3D catalogue menu and loads the chosen models into the scene. loadAll fetches a
 * navigation tree, or reuses one cached in PlayerPrefs, and loadMenu turns the entries under a
 * parent id into buttons. accionMenuDinamico sends their clicks either to submenus or to
 * cargarMenuFotos, which fetches a category's items and hands them to drawElement to build
 * thumbnail buttons. A picked .glb is downloaded by loadModelFromUrl, cached under
 * persistentDataPath via RutaCache, imported with GLTFUtility and placed at punto_partida; its
 * material list is then fetched so loadMaterialModels and loadTextureFromUrl can retexture it.
 * Every generated button is tagged "borrar", so each new menu destroys the previous one first.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;
using Proyecto26;
using SimpleJSON;
using System.Linq;
using UnityEngine.Events;
using Siccity.GLTFUtility;

public class loader3DLive : MonoBehaviour
{
    /// <summary>
    /// Reset to a fresh instance by cargarMenuFotos, and read by drawElement to skip items it
    /// already holds.
    /// </summary>
    public ListaElementos main_product_list;
    /// <summary>
    /// Filled only by loadAll, from the server or from the PlayerPrefs cache; loadMenu reads it, so
    /// loadMenu needs loadAll to have filled it first.
    /// </summary>
    ListaNavegacion main_navigation_list;

    public UserRotateTouch mainController;

    /// <summary>
    /// Template objects: each clone is created under the same parent as its template, so it appears
    /// in the same layout container.
    /// </summary>
    public GameObject menuItem;
    public GameObject menuPhotoItem;
    public GameObject menuMaterialButton;
    public GameObject menu_online_load;


    /// <summary>
    /// Rebuilds the text menu from the children of id_padre, where 0 is the root level used by
    /// loadAll. Entries with other actions are skipped, so a parent whose children are all of other
    /// kinds shows an empty menu.
    /// </summary>
    public void loadMenu(int id_padre)
    {
        // Destroy is deferred to the end of the frame, but the tag search runs before the new
        // buttons exist, so only the previous menu's objects are removed.
        foreach (GameObject obj in GameObject.FindGameObjectsWithTag("borrar"))
        {
            Destroy(obj);
        }

        foreach (var menu_item in main_navigation_list.navegacion)
        {
            if (menu_item.id_padre == id_padre)
            {
                // Only these two actions get a button. A "menu_sub" action can still reach
                // accionMenuDinamico from elsewhere.
                if (menu_item.accion == "menu_texto" || menu_item.accion == "menu_confoto")
                {
                    var item = Instantiate(menuItem);
                    item.name = "btn_" + menu_item.id;
                    item.SetActive(true);
                    item.tag = "borrar";
                    item.transform.SetParent(menuItem.transform.parent);
                    item.transform.localPosition = new Vector3(0, 0f, 0);
                    item.transform.localScale = new Vector3(1f, 1f, 1f);
                    item.transform.GetChild(0).GetComponent<Text>().text = menu_item.nombre.ToUpper();

                    // The foreach variable is fresh on each iteration, so each button's lambda
                    // keeps its own entry's action and refs.
                    item.GetComponent<Button>().onClick.AddListener(() => { accionMenuDinamico(menu_item.accion, menu_item.ref1, menu_item.ref2, menu_item.ref3); });
                    item.transform.rotation = Quaternion.identity;
                }
            }
        }


        // Hides the loading panel by scaling it to zero. Panels in this class are shown and hidden
        // by scale, not by SetActive.
        GameObject.Find("cargando_pnl").transform.localScale = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Starts an asynchronous catalogue request for a category and then returns after one frame,
    /// without waiting for the response. Results are drawn later by drawElement from the request
    /// callback. onPick is passed through so a clicked item can go to a caller instead of being
    /// loaded here.
    /// </summary>
    public IEnumerator cargarMenuFotos(string categoria, string forceurl = "", System.Action<Elemento3d> onPick = null)
    {


        GameObject.Find("cargando_pnl").transform.localScale = new Vector3(1f, 1f, 1f);

        //MODELOS
        main_product_list = new ListaElementos();

        // Only the last path segment of the stored API address is kept, so a stored value ending
        // in "/7" builds the category query on segment "7".
        var tokapi = PlayerPrefs.GetString("online_models_api", "https://models.example/api/app_data/1").Split('/');
        RequestHelper currentRequest = new RequestHelper
        {
            Uri = forceurl != "" ? forceurl : "https://models.example/api/app_data/" + tokapi[tokapi.Count() - 1] + "?category_id=" + categoria,
            Method = "GET"
        };

        // Every request in this class sends the same bearer header built from the token field.
        currentRequest.Headers = new Dictionary<string, string>() { { "Authorization", "Bearer " + token } };
        currentRequest.EnableDebug = false;

        RestClient
            .Request(currentRequest)
            .Then(response =>
           {

               menu_online_load.SetActive(true);
               Debug.Log(response.StatusCode);
               Debug.Log(response.Text);

               JSONNode N = JSON.Parse(response.Text);
               Debug.Log(N["data"]["items"]);

               // The raw "data" JSON is stored per category before it is parsed, which is what the
               // Catch branch falls back to later.
               PlayerPrefs.SetString("menu_cat_" + categoria, N["data"].ToString());
               ListaElementos temp_product_list = JsonUtility.FromJson<ListaElementos>(N["data"].ToString());

               menu_online_load.SetActive(true);
               // DestroyImmediate removes the old buttons at once, before drawElement starts
               // adding new ones in later frames.
               foreach (GameObject obj in GameObject.FindGameObjectsWithTag("borrar"))
               {
                   DestroyImmediate(obj);
               }
               StartCoroutine(drawElement(temp_product_list, onPick));
           }).Catch(err =>
           {
               // Fallback: sin red o API caida -> sirve la ultima respuesta cacheada
               // (guardada en PlayerPrefs la ultima vez que esta categoria cargo bien).
               Debug.LogWarning("loader3DLive: fallo el listado de la categoria " + categoria + " -> " + err);
               // An empty string means nothing was ever cached for this category.
               string cache = PlayerPrefs.GetString("menu_cat_" + categoria, "");
               if (cache != "")
               {
                   try
                   {
                       ListaElementos cached = JsonUtility.FromJson<ListaElementos>(cache);
                       // A cached list with zero items is treated like no cache, so the error
                       // placeholder is shown instead.
                       if (cached != null && cached.items != null && cached.items.Count > 0)
                       {
                           menu_online_load.SetActive(true);
                           foreach (GameObject obj in GameObject.FindGameObjectsWithTag("borrar"))
                           {
                               DestroyImmediate(obj);
                           }
                           Debug.Log("loader3DLive: catalogo " + categoria + " servido desde cache local (" + cached.items.Count + " items)");
                           StartCoroutine(drawElement(cached, onPick));
                           // Returning here skips the placeholder and leaves hiding the loading
                           // panel to drawElement.
                           return;
                       }
                   }
                   catch (Exception cerr)
                   {
                       Debug.LogWarning("loader3DLive: cache invalida -> " + cerr.Message);
                   }
               }
               // Ni red ni cache: mostramos un placeholder en vez del menu vacio.
               MostrarErrorCatalogo("CATALOGO NO DISPONIBLE");
               GameObject.Find("cargando_pnl").transform.localScale = new Vector3(0f, 0f, 0f);
           });

        // This yield does not wait for the request: after one frame the category menu is hidden,
        // whether or not the response has arrived.
        yield return null;

        Debug.Log(categoria);
        GameObject.Find("menu_cat_online").transform.localScale = new Vector3(0f, 0f, 0f);
    }

    // Abre el catalogo online `categoria` (?category_id=) y, al pulsar un modelo,
    // dispara `onPick` en vez de cargarlo directamente.
    public void AbrirCatalogo(string categoria, Action<Elemento3d> onPick)
    {
        // Runs the coroutine on this component, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine(cargarMenuFotos(categoria, "", onPick));
    }

    // Placeholder no interactivo (sin red y sin catalogo en cache) en vez de dejar
    // el menu vacio.
    private void MostrarErrorCatalogo(string mensaje)
    {
        // With no template there is nothing to clone, and the menu is left as it is.
        if (menuPhotoItem == null) return;

        GameObject item = Instantiate(menuPhotoItem, menuPhotoItem.transform.parent);
        item.name = "catalogo_error";
        // Tagging it "borrar" lets the next menu load remove the placeholder along with the other
        // buttons.
        item.tag = "borrar";
        item.SetActive(true);

        Text label = item.GetComponentInChildren<Text>();
        if (label != null) label.text = mensaje;

        Button boton = item.GetComponent<Button>();
        // A clone keeps the listeners stored on the template, so the click event is replaced with
        // an empty one to make the placeholder inert.
        if (boton != null) boton.onClick = new Button.ButtonClickedEvent();
    }

    /// <summary>
    /// Creates one thumbnail button per new .glb item and yields a frame after each, so large lists
    /// build over several frames. Items whose link lacks ".glb" get no button.
    /// </summary>
    public IEnumerator drawElement(ListaElementos temp_product_list, System.Action<Elemento3d> onPick = null)
    {
        foreach (Elemento3d modelo in temp_product_list.items)
        {

            // Compared against main_product_list, which cargarMenuFotos has just replaced with a
            // new instance.
            if (!main_product_list.items.Contains(modelo))
            {
                Debug.Log(modelo.nombre);
                if (modelo.link_assets.Contains(".glb"))
                {
                    var photoitem = Instantiate(menuPhotoItem, menuPhotoItem.transform.parent);
                    // Items without an id get a name built from the absolute hash of their asset
                    // link. The same name keys the thumbnail cache file and the model cache file.
                    string idItem = string.IsNullOrEmpty(modelo.id) ? "item_" + Mathf.Abs(modelo.link_assets.GetHashCode()) : modelo.id;
                    photoitem.name = idItem;
                    photoitem.tag = "borrar";
                    photoitem.SetActive(true);
                    photoitem.GetComponentInChildren<Text>().text = modelo.nombre.ToUpper();
                    // Copying the link into glb is what loadModelFromUrl receives when the button
                    // is clicked.
                    modelo.glb = modelo.link_assets;
                    // A separate local captures the item for the click lambda below.
                    Elemento3d modeloSel = modelo;
                    photoitem.GetComponent<Button>().onClick.AddListener(() => { if (onPick != null) { onPick(modeloSel); } else { StartCoroutine(loadModelFromUrl(modeloSel.glb, idItem)); } });

                    // The thumbnail Image is found by position: the second child of the first
                    // child. The template must keep that hierarchy.
                    StartCoroutine(loadImageFromUrl(modelo.link_imagen, photoitem.transform.GetChild(0).GetChild(1).GetComponent<Image>(), "producto" + idItem));
                    yield return null;
                }
            }

        }

        // Runs after the last button, so the loading panel stays visible while the list is drawn.
        GameObject.Find("cargando_pnl").transform.localScale = new Vector3(0f, 0f, 0f);
    }

    // Ruta de cache en persistentDataPath: el nombre queda como un unico componente
    // (sin separadores de carpeta) para que el archivo no salga de esa carpeta.
    private static string RutaCache(string nombre)
    {
        // The set of invalid characters depends on the platform; on Unix-like systems it may not
        // include the backslash, so both separators are replaced explicitly below.
        foreach (char c in Path.GetInvalidFileNameChars())
        {
            nombre = nombre.Replace(c, '_');
        }
        // Example: "12_modelos/sofa.glb" becomes "12_modelos_sofa.glb", a single file directly in
        // persistentDataPath.
        nombre = nombre.Replace('/', '_').Replace('\\', '_');
        return Application.persistentDataPath + "/" + nombre;
    }

    /// <summary>
    /// Builds a sprite from a cached image file, or returns null when the path is empty or the file
    /// is missing.
    /// </summary>
    Sprite LoadSprite(string path)
    {
        if (string.IsNullOrEmpty(path)) return null;
        if (File.Exists(path))
        {
            var bytes = File.ReadAllBytes(path);
            // The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded image.
            var texture = new Texture2D(1, 1);
            texture.LoadImage(bytes);
            // The pivot is the centre here, while loadImageFromUrl builds a freshly downloaded
            // sprite with its pivot at the bottom-left.
            return Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
        return null;
    }

    /// <summary>
    /// Loads a thumbnail into img, from the disk cache when present, or else by download, which is
    /// then cached. The cache file name is identificador plus the last URL segment.
    /// </summary>
    public IEnumerator loadImageFromUrl(string url, Image img, string identificador)
    {


        string[] links = url.Split('/');

        Debug.Log(links[links.Length - 1]);

        string rutaImagen = RutaCache(identificador + "_" + links[links.Length - 1]);

        if (File.Exists(rutaImagen))
        {
            img.sprite = LoadSprite(rutaImagen);
        }
        else
        {
            WWW www = new WWW(url);
            yield return www;


            // With no response there is no status line, and the fallback sprite is used.
            if (www.bytes != null && www.responseHeaders.ContainsKey("STATUS"))
            {

                // A response with a status line other than 200 neither caches nor assigns a
                // sprite, so img keeps whatever it showed before.
                if (www.responseHeaders["STATUS"].Contains("200"))
                {
                    System.IO.File.WriteAllBytes(rutaImagen, www.bytes);

                    Debug.Log("Writing Success");





                    img.sprite = Sprite.Create(www.texture, new Rect(0.0f, 0.0f, www.texture.width, www.texture.height), new Vector2(0.0f, 0.0f));


                }


            }
            else
            {
                // Used only when there are no bytes or no status header.
                img.sprite = Resources.Load<Sprite>("lona/blanco");
            }
        }


        // Runs on every path, including when the sprite was not changed.
        img.color = Color.white;
    }

    /// <summary>
    /// Same file-to-texture decoding as LoadSprite, but it returns the texture for material use.
    /// </summary>
    Texture2D LoadTexture(string path)
    {
        if (string.IsNullOrEmpty(path)) return null;
        if (File.Exists(path))
        {
            var bytes = File.ReadAllBytes(path);
            var texture = new Texture2D(1, 1);
            texture.LoadImage(bytes);
            return texture;
        }
        return null;
    }

    /// <summary>
    /// Applies a material's image to the loaded model through changeTagMaterial, keyed by the
    /// material's tag. The image comes from the disk cache or from a download.
    /// </summary>
    IEnumerator loadTextureFromUrl(Material_Item mat, Model3DLiveController mcontroller, string identificador)
    {


        // The materials menu is hidden as soon as a material is chosen, before the texture is
        // ready.
        GameObject.Find("menu_online_materials").transform.localScale = new Vector3(0f, 0f, 0f);
        Debug.Log("load text");
        string[] links = mat.image_url.Split('/');
        Debug.Log(links[links.Length - 1]);

        Texture2D texture;
        string rutaTextura = RutaCache(identificador + "_" + links[links.Length - 1]);
        if (File.Exists(rutaTextura))
        {
            texture = LoadTexture(rutaTextura);
        }
        else
        {
            WWW www = new WWW(mat.image_url);
            yield return www;

            // Only a 200 response is cached, so a failed request is asked for again next time.
            if (www.bytes != null && www.responseHeaders.ContainsKey("STATUS") && www.responseHeaders["STATUS"].Contains("200"))
            {
                System.IO.File.WriteAllBytes(rutaTextura, www.bytes);

                Debug.Log("Writing Success");
            }
            // Even when the response is not 200, the texture is still taken from it; it is just
            // not cached.
            texture = www.texture;
        }


        
        if (texture != null)
        {
            mcontroller.changeTagMaterial(mat.tag, texture);
        }
    }

    /// <summary>
    /// Rebuilds the material buttons from the model's material list. It needs the
    /// Model3DLiveController that loadModelFromUrl attaches once the model's details arrive.
    /// </summary>
    public void loadMaterialModels(Model3DLiveController mcontroller, string filter = "")
    {
        foreach (GameObject obj in GameObject.FindGameObjectsWithTag("borrar"))
        {
            Destroy(obj);
        }

        foreach (Material_Item material in mcontroller.modelo.materiales)
        {
            // The filter excludes: only tags that do not contain it are shown, and an empty filter
            // shows all. Example: filter "vidrio" hides a tag "vidrio_mesa" but shows "madera".
            if (!material.tag.Contains(filter) || filter == "")
            {

                var item = Instantiate(menuMaterialButton, menuMaterialButton.transform.parent);
                item.name = material.id;
                item.SetActive(true);
                item.tag = "borrar";
                item.GetComponentInChildren<Text>().text = material.nombre.ToUpper();
                // Both texts get the same name: the first Text found among the children and the
                // second child's Text.
                item.transform.GetChild(1).GetComponent<Text>().text = material.nombre.ToUpper();
                item.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // material is the foreach variable, fresh on each iteration, so each button
                    // loads its own texture.
                    StartCoroutine(loadTextureFromUrl(material, mcontroller, material.id));
                });

                // The thumbnail key is "producto" + id, while the texture above is keyed by id
                // alone. A material's thumbnail and texture therefore get different cache files
                // even when their URLs end in the same name.
                StartCoroutine(loadImageFromUrl(material.miniatura_url, item.transform.GetChild(0).GetChild(0).GetComponent<Image>(), "producto" + material.id));

            }

        }
    }


    /// <summary>
    /// Sent as the bearer token on every request in this class.
    /// </summary>
    string token = "YOUR_API_TOKEN";
    /// <summary>
    /// False until the first loadAll call, so the first call always goes to the network even when
    /// navigation is cached.
    /// </summary>
    private bool loadedAll;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Dispatches a navigation button's action. The checks are separate ifs, but the actions are
    /// distinct strings, so at most one branch runs; unknown actions only hide the menu.
    /// </summary>
    public void accionMenuDinamico(string accion, string ref1, string ref2, string ref3)
    {
        GameObject.Find("menu_cat_online").transform.localScale = new Vector3(0f, 0f, 0f);

        Debug.Log("click:" + accion + " - ref1:" + ref1);

        if (accion == "menu_confoto")
        {
            GameObject.Find("cargando_pnl").transform.localScale = new Vector3(1f, 1f, 1f);
            // For photo menus, ref2 holds the category id.
            StartCoroutine(cargarMenuFotos(ref2));
        }

        if (accion == "menu_sub")
        {
            // ref1 must be a numeric parent id; int.Parse throws on anything else.
            loadMenu(int.Parse(ref1));
        }

        if (accion == "menu_texto")
        {
            // Re-shows the menu that was hidden at the top of this method before listing the
            // submenu.
            GameObject.Find("menu_cat_online").transform.localScale = new Vector3(1f, 1f, 1f);
            loadMenu(int.Parse(ref1));
        }
    }



    /// <summary>
    /// Shows the root navigation menu. Only on the second and later calls is the cached PlayerPrefs
    /// copy used directly; the first call fetches from the server.
    /// </summary>
    public void loadAll()
    {
        GameObject.Find("cargando_pnl").transform.localScale = new Vector3(1f, 1f, 1f);

        menu_online_load.transform.localScale = new Vector3(1f, 1f, 1f);

        string nav = PlayerPrefs.GetString("navegacion", "");

        if (nav != "" && loadedAll)
        {
            Debug.Log(nav);
            try
            {
                main_navigation_list = JsonUtility.FromJson<ListaNavegacion>(nav);
                loadMenu(0);
            }
            catch (Exception)
            {

                // Unreadable cached navigation is cleared, so the next call falls through to a
                // network request.
                PlayerPrefs.SetString("navegacion", "");
            }
            GameObject.Find("menu_cat_online").transform.localScale = new Vector3(1f, 1f, 1f);
            return;
        }

        //NAVEGACION

        loadedAll = true;
        // The stored API address is used whole here, while cargarMenuFotos keeps only its last
        // segment.
        RequestHelper currentRequest = new RequestHelper
        {
            Uri = PlayerPrefs.GetString("online_models_api", "https://models.example/api/app_data/1"),
            Method = "GET"
        };

        currentRequest.Headers = new Dictionary<string, string>() { { "Authorization", "Bearer " + token } };
        currentRequest.EnableDebug = false;

        RestClient
            .Request(currentRequest)
            .Then(response =>
            {

                Debug.Log(response.StatusCode);
                Debug.Log(response.Text);

                JSONNode N = JSON.Parse(response.Text);
                Debug.Log(N["data"]["navegacion"]);

                nav = N["data"].ToString();
                // Cached before parsing, so a later call or a network failure can reuse it.
                PlayerPrefs.SetString("navegacion", nav);
                main_navigation_list = JsonUtility.FromJson<ListaNavegacion>(nav);
                Debug.Log("tamaño nav" + main_navigation_list.navegacion.Count);

                loadMenu(0);

                GameObject.Find("menu_cat_online").transform.localScale = new Vector3(1f, 1f, 1f);
            }).Catch(err =>
            {
                // Fallback: sin red o API caida -> reutilizamos la ultima navegacion cacheada
                // en PlayerPrefs (guardada en la ultima carga correcta). Asi el menu sigue
                // apareciendo aunque no haya conexion.
                Debug.LogWarning("loader3DLive: fallo la navegacion online -> " + err);
                string cache = PlayerPrefs.GetString("navegacion", "");
                if (cache != "")
                {
                    try
                    {
                        main_navigation_list = JsonUtility.FromJson<ListaNavegacion>(cache);
                        // An empty navigation list counts as a failure and falls through to hiding
                        // the loading panel without showing the menu.
                        if (main_navigation_list != null && main_navigation_list.navegacion.Count > 0)
                        {
                            Debug.Log("loader3DLive: navegacion servida desde cache local (" + main_navigation_list.navegacion.Count + " entradas)");
                            loadMenu(0);
                            GameObject.Find("menu_cat_online").transform.localScale = new Vector3(1f, 1f, 1f);
                            return;
                        }
                    }
                    catch (Exception cerr)
                    {
                        Debug.LogWarning("loader3DLive: navegacion cacheada invalida -> " + cerr.Message);
                    }
                }
                // With neither network nor usable cache, only the loading panel is hidden and no
                // menu is shown.
                GameObject.Find("cargando_pnl").transform.localScale = new Vector3(0f, 0f, 0f);
            });
    }

    public void testLoad()
    {
        loadAll();
    }

    /// <summary>
    /// Removes accents by decomposing to FormD, dropping combining marks and recomposing. Example:
    /// "Sofá" becomes "Sofa".
    /// </summary>
    private static string RemoveDiacritics(string text)
    {
        string formD = text.Normalize(System.Text.NormalizationForm.FormD);
        int len = formD.Length;

        System.Text.StringBuilder sb = new System.Text.StringBuilder(len);

        for (int i = 0; i < len; i++)
        {
            char c = formD[i];
            if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark)
                sb.Append(c);
        }
        return (sb.ToString().Normalize(System.Text.NormalizationForm.FormC));
    }

    /// <summary>
    /// Downloads or reuses a cached .glb, imports it, and replaces the model on the active layer
    /// with it. It then fetches the model's details to attach a Model3DLiveController. The object
    /// named by the layer must not be a scene object other than a previous model, since it will be
    /// destroyed.
    /// </summary>
    public IEnumerator loadModelFromUrl(string url, string identificador)
    {
        GameObject.Find("menu_cat_online").transform.localScale = new Vector3(0f, 0f, 0f);
        menu_online_load.SetActive(false);
        GameObject.Find("cargando_pnl").transform.localScale = new Vector3(1f, 1f, 1f);
        // The model goes to the layer active when it was asked for, even if another is chosen
        // while it downloads.
        string capa = mainController.capaActiva;


        string[] links = url.Split('/');
        // The cache name is the identifier plus the unescaped, accent-free file name, so
        // "Sof%C3%A1.glb" becomes identificador + "_Sofa.glb".
        string filePath = RutaCache(identificador + "_" + RemoveDiacritics(UnityEngine.WWW.UnEscapeURL(links[links.Length - 1])));


        int fileLength = 0;
        if (System.IO.File.Exists(filePath))
        {
            fileLength = System.IO.File.ReadAllBytes(filePath).Length;
        }
        else
        {
            yield return null;
            WWW www = new WWW(url);

            yield return www;

            if (www.bytes != null)
            {

                if (www.responseHeaders.ContainsKey("STATUS") && www.responseHeaders["STATUS"].Contains("200"))
                {
                    // fileLength stays 0 on this path, so any non-empty 200 response is written.
                    if (www.bytes.Length != fileLength)
                    {
                        System.IO.File.WriteAllBytes(filePath, www.bytes);
                        Debug.Log("Writing Success");
                    }
                }
            }
            // A failed download writes no file, so there is nothing to import: the loading panel
            // is hidden and the current model stays.
            if (!System.IO.File.Exists(filePath))
            {
                Debug.LogWarning("loader3DLive: no se pudo descargar " + url);
                GameObject.Find("cargando_pnl").transform.localScale = new Vector3(0f, 0f, 0f);
                yield break;
            }
        }

        Debug.Log(filePath);
        // Import runs synchronously on the main thread, so large files stall the frame.
        GameObject result = Siccity.GLTFUtility.Importer.LoadFromFile(filePath);
        GameObject parent_realidad = new GameObject();
        result.transform.parent = parent_realidad.transform;

        Debug.Log("Finished importing " + result.name);
        GameObject punto_partida = GameObject.Find("punto_partida");

        // Switches the main controller to 3D move mode; the ButonColor call updates the matching
        // button, and this object must carry that component.
        mainController.cambiarEstado(CONTROLS.MOVER_3D);

        gameObject.GetComponent<ButonColor>().CambiarColor("MOVER 3D");
        // The previous model is looked up by the layer name here, while the new wrapper still
        // has its default name. It is renamed only after the old one is destroyed, so this lookup
        // can never return the new model.
        GameObject oldModel = GameObject.Find(capa);

        MeshRenderer[] renderers = result.GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer meshRenderer in renderers)
        {
            // Every renderer except those named with "aluminio" is made non-metallic.
            if (!meshRenderer.name.Contains("aluminio"))
            {
                meshRenderer.material.SetFloat("_Metallic", 0f);
            }
        }

        if (oldModel != null)
        {
            Destroy(oldModel);
        }

        // The wrapper survives scene loads; it is found again by its layer name on the next load.
        DontDestroyOnLoad(parent_realidad);

        parent_realidad.name = capa;

        parent_realidad.transform.position = new Vector3(punto_partida.transform.position.x,
                                                           punto_partida.transform.position.y,
                                                           punto_partida.transform.position.z);

        parent_realidad.transform.eulerAngles = new Vector3(punto_partida.transform.eulerAngles.x,
                                                          punto_partida.transform.eulerAngles.y,
                                                          punto_partida.transform.eulerAngles.z);






        // Scale is copied from punto_partida's fourth ancestor, so punto_partida must exist and
        // have at least four parent levels.
        parent_realidad.transform.localScale = new Vector3(punto_partida.transform.parent.parent.parent.parent.localScale.x,
                                                             punto_partida.transform.parent.parent.parent.parent.localScale.y,
                                                             punto_partida.transform.parent.parent.parent.parent.localScale.z);



        mainController.modeloObjeto = parent_realidad;
        // Tagged "Player", which other scripts may look up.
        parent_realidad.transform.tag = "Player";



        if (parent_realidad != null)
        {

            RequestHelper currentRequest = new RequestHelper
            {
                Uri = "https://models.example/api/app_data/1/" + identificador,
                Method = "GET"
            };

            currentRequest.Headers = new Dictionary<string, string>() { { "Authorization", "Bearer " + token } };
            currentRequest.EnableDebug = false;

            RestClient
                .Request(currentRequest)
                .Then(response =>
                {

                    Debug.Log(response.StatusCode);
                    Debug.Log(response.Text);

                    JSONNode N = JSON.Parse(response.Text);
                    Debug.Log(N["data"]);


                    Elemento3d modelo = JsonUtility.FromJson<Elemento3d>(N["data"].ToString());

                    Model3DLiveController controlador = parent_realidad.AddComponent<Model3DLiveController>();
                    // Attached only when the details request succeeds; until then
                    // loadMaterialModels has no controller for this model.
                    controlador.modelo = modelo;


                }).Catch(err =>
                {
                    Debug.Log(err.Message);
                });
        }
        // Runs right after the request is sent, so the loading panel hides before the details
        // arrive.
        GameObject.Find("cargando_pnl").transform.localScale = new Vector3(0f, 0f, 0f);
    }


}
