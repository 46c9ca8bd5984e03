/*
 * Renders the attached camera into a resWidth × resHeight texture and saves it as PNG on the
 * desktop, with UI and helper objects hidden for that one frame. The public Take methods only set
 * flags. LateUpdate, which the K key also starts, does the work: it zeroes the scale of named and
 * tagged objects, renders, writes the file, then gives them back their scales. The object Legal
 * works the other way and is shown only during the shot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class HiResScreenShoots : MonoBehaviour
{
    public int resWidth = 2048; 
    public int resHeight = 1152;
    bool share = true;
 
    private string shareText = "Demo Viewer";
    private string subject = "Demo Viewer";

    private string nombreArchivo = "";

     private bool isProcessing = false;
    private bool takeHiResShot = false;
    private bool borrarTodo = false;
    /// <summary>
    /// Names the file after the local time to the second, so two shots in the same second get the
    /// same path and the later write replaces the earlier file.
    /// </summary>
    public static string ScreenShotName(int width, int height)
    {
        string strPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        return string.Format("{0}/{1}.png",strPath,System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }
 
    public void TakeHiResShot()
    {
        takeHiResShot = true;
        nombreArchivo = "";
        share = false;
    }

    public void TakeHiResShotNoShare(string nom)
    {
        takeHiResShot = true;
        share = false;
        nombreArchivo = nom;
    }

    /// <summary>
    /// Also hides the logo for the shot; unlike the other two methods it leaves nombreArchivo and
    /// share as they are.
    /// </summary>
    public void TakeHiResShot2()
    {
        takeHiResShot = true;
        borrarTodo = true;
    }
 
    void LateUpdate()
    {
        // Pressing K starts a shot as well, and flags set by a Take call still apply to it.
        takeHiResShot |= Input.GetKeyDown("k");
        if (takeHiResShot)
        {
        GameObject logo = GameObject.Find("logo");
        GameObject aldelixAnim = GameObject.Find("aldelix_animado");
        GameObject Legal = GameObject.Find("Legal");

        // Legal is the reverse of the rest: it is shown at scale 1 here and hidden again after the
        // shot.
        Legal.transform.localScale = new Vector3(1f, 1f, 1f);

        if (borrarTodo == true) {
          logo.transform.localScale = new Vector3(0f, 0f, 0f);
        }
        
        GameObject sistemaReferencia = GameObject.Find("sistema_referencia");
        sistemaReferencia.transform.localScale = new Vector3(0f, 0f, 0f);


        GameObject[] capas = GameObject.FindGameObjectsWithTag ("capa");
        foreach (GameObject capa in capas) {
          capa.transform.localScale = new Vector3(0f, 0f, 0f);
        }

        GameObject[] botonescontroles = GameObject.FindGameObjectsWithTag ("Controles");
      
        foreach (GameObject boton in botonescontroles) {
          boton.transform.localScale = new Vector3(0f, 0f, 0f);
        }

        GameObject[] botonesmenu = GameObject.FindGameObjectsWithTag ("menu");
        // A menu closed by zero scale stays closed after the shot, so each one gets its own scale back.
        Vector3[] escalasmenu = Array.ConvertAll(botonesmenu, b => b.transform.localScale);
        foreach (GameObject boton in botonesmenu) {
          boton.transform.localScale = new Vector3(0f, 0f, 0f);
        }

        GameObject[] controles4 = GameObject.FindGameObjectsWithTag ("controles4");
        foreach (GameObject boton in controles4) {
          boton.transform.localScale = new Vector3(0f, 0f, 0f);

        }
        
        
        GameObject[] botonescontroles2 = GameObject.FindGameObjectsWithTag ("Controles2");
      
        foreach (GameObject boton in botonescontroles2) {
          boton.transform.localScale = new Vector3(0f, 0f, 0f);
        }
      


          // The camera draws into rt, which is then made the active render texture because
          // ReadPixels copies from the active one. Both links are cleared before rt is destroyed,
          // so the camera renders to the screen again.
          RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
          GetComponent<Camera>().targetTexture = rt;
          Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
          GetComponent<Camera>().Render();
          RenderTexture.active = rt;
          screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
          GetComponent<Camera>().targetTexture = null;
          RenderTexture.active = null; 
          Destroy(rt);
          byte[] bytes = screenShot.EncodeToPNG();
          Destroy(screenShot);


          string filename = ScreenShotName(resWidth, resHeight);


          // A name given through TakeHiResShotNoShare replaces the time-based one: "plan" is saved
          // as Desktop/plan.png.
          if (nombreArchivo != "") {
            filename = Environment.GetFolderPath (Environment.SpecialFolder.Desktop)+"/"+nombreArchivo+".png";
          }
          
        
          System.IO.File.WriteAllBytes(filename, bytes);
          Debug.Log(string.Format("Took screenshot to: {0}", filename));
          takeHiResShot = false;
          nombreArchivo = "";
      
          // The saved message is shown only in a built player, not in the editor.
          if (Application.isEditor==false) {
          GameObject mensajeTexto = GameObject.Find("mensaje_text");
          mensajeTexto.GetComponent<Text>().text = "Imagen guardada en la carpeta!";
          GameObject mensaje = GameObject.Find("mensaje");
          mensaje.transform.localScale = new Vector3(1f, 1f, 1f);
          
          }

          
        GameObject Legal2 = GameObject.Find("Legal");
        Legal2.transform.localScale = new Vector3(0f, 0f, 0f);

        GameObject sistemaReferencia2 = GameObject.Find("sistema_referencia");
        sistemaReferencia2.transform.localScale = new Vector3(1f, 1f, 1f);


        // Controles, Controles2 and capa objects are restored to scale 1, whatever scale they had
        // before the shot.
        foreach (GameObject boton in botonescontroles) {
          boton.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        foreach (GameObject boton in botonescontroles2) {
          boton.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        

        foreach (GameObject capa in capas) {
          capa.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        for (int i = 0; i < botonesmenu.Length; i++) {
          botonesmenu[i].transform.localScale = escalasmenu[i];
        }

        // controles4 objects are found again by tag rather than reused from the list taken before
        // the shot.
        foreach (GameObject boton in GameObject.FindGameObjectsWithTag ("controles4")) {
          boton.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        // The logo comes back only if it was hidden for this shot, and clearing the flag lets the
        // next shot keep it.
        if (borrarTodo == true) {
          logo.transform.localScale = new Vector3(1f, 1f, 1f);
          borrarTodo = false;
        }

       
        // btn_fleco is shown only when an object named fleco_1 exists, and is otherwise kept
        // hidden.
        if (GameObject.Find("fleco_1") != null) {
          GameObject fleco_id = GameObject.Find("btn_fleco");
          fleco_id.transform.localScale = new Vector3(1f, 1f, 1f);

        } else {
          GameObject fleco_id = GameObject.Find("btn_fleco");
          fleco_id.transform.localScale = new Vector3(0f, 0f, 0f);
        }
        }
    }
}
