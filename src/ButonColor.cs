/*
 * Highlights whichever button in a group matches a given label or name. Each method finds its
 * group by tag or by name and gives every match a red Image background with white text or sprite.
 * All other members get a white background with gray, dark gray or red foreground. The methods
 * share no state, and each call recolors the whole group from the current scene, so calls can come
 * in any order.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButonColor : MonoBehaviour
{
    public Button button;
    public Color newColor;
    
    /// <summary>
    /// Only this first group compares labels without regard to case: both sides are lowercased, so
    /// "Zoom" matches "zoom". In the else branch the child SpriteRenderer is grayed only when one
    /// exists.
    /// </summary>
    public void CambiarColor(string Texto)
    {
        // FindGameObjectsWithTag returns only active objects, so hidden buttons keep whatever
        // colors they had.
        foreach (GameObject controles in GameObject.FindGameObjectsWithTag("Controles"))
        {
            if (controles.GetComponentInChildren<Text>().text.ToLower() == Texto.ToLower())
            {
                controles.GetComponent<Image>().color = Color.red;
                controles.GetComponentInChildren<SpriteRenderer>().color = Color.white;
            }
            else
            {
                controles.GetComponent<Image>().color = Color.white;
                if (controles.GetComponentInChildren<SpriteRenderer>() != null)
                {
                    controles.GetComponentInChildren<SpriteRenderer>().color = Color.gray;
                }
            }
        }
        // This group compares text exactly, case included. Each object runs inside its own try, so
        // an exception from one object, such as a missing Text, Image or SpriteRenderer, is
        // dropped and the loop moves on; colors already set on that object stay.
        foreach (GameObject controles2 in GameObject.FindGameObjectsWithTag("Controles2"))
        {
            try
            {
                if (controles2.GetComponentInChildren<Text>().text == Texto)
                {
                    controles2.GetComponent<Image>().color = Color.red;
                    controles2.GetComponentInChildren<SpriteRenderer>().color = Color.white;
                }
                else
                {
                    controles2.GetComponent<Image>().color = Color.white;
                    controles2.GetComponentInChildren<SpriteRenderer>().color = Color.gray;
                }
            }
            catch
            {

            }
        }
    }

    /// <summary>
    /// Every subproduct button whose text equals Texto turns red with white text; the others go
    /// white with text at 66/255 ≈ 0.26 on each channel, a dark gray.
    /// </summary>
    public void ColorSubproducto(string Texto)
    {
        foreach (GameObject controles in GameObject.FindGameObjectsWithTag("tipo_subproducto"))
        {
            if (controles.GetComponentInChildren<Text>().text == Texto)
            {
                controles.GetComponent<Image>().color = Color.red;
                controles.GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                controles.GetComponent<Image>().color = Color.white;
                controles.GetComponentInChildren<Text>().color = new Color(66 / 255.0f, 66 / 255.0f, 66 / 255.0f);
            }
        }
    }

    /// <summary>
    /// The label and the group both come from the name of the UI object currently selected in the
    /// EventSystem, split on underscores. For a name like a_b_c, part 1 (b) is the label and part 2
    /// (c) the group. Names with fewer than three parts change nothing.
    /// </summary>
    public void ColorSubGrupo()
    {
        Debug.Log(EventSystem.current.currentSelectedGameObject.name);
        string[] nombre = EventSystem.current.currentSelectedGameObject.name.Split('_');

        if (nombre.Length >= 3)
        {
            foreach (GameObject controles in GameObject.FindGameObjectsWithTag("bt_colorgrupo"))
            {
                // Contains is a substring test, so a group part of 1 also takes in buttons whose
                // names contain 10 or 21.
                if (controles.name.Contains(nombre[2]))
                {
                    // The label comparison ignores case, as in CambiarColor.
                    if (controles.GetComponentInChildren<Text>().text.ToLower() == nombre[1].ToLower())
                    {
                        controles.GetComponent<Image>().color = Color.red;
                        controles.GetComponentInChildren<Text>().color = Color.white;
                    }
                    else
                    {
                        controles.GetComponent<Image>().color = Color.white;
                        controles.GetComponentInChildren<Text>().color = new Color(66 / 255.0f, 66 / 255.0f, 66 / 255.0f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same exact-match scheme for the controles3 group; both branches recolor a child
    /// SpriteRenderer rather than the Text.
    /// </summary>
    public void ColorControles(string Texto)
    {
        foreach (GameObject controles in GameObject.FindGameObjectsWithTag("controles3"))
        {
            if (controles.GetComponentInChildren<Text>().text == Texto)
            {
                controles.GetComponent<Image>().color = Color.red;
                controles.GetComponentInChildren<SpriteRenderer>().color = Color.white;
            }
            else
            {
                controles.GetComponent<Image>().color = Color.white;
                controles.GetComponentInChildren<SpriteRenderer>().color = Color.gray;
            }
        }
    }

    /// <summary>
    /// Unselected flexiglass buttons show red text on white, so the two states swap background and
    /// text colors.
    /// </summary>
    public void ColorFlexiglass(string Texto)
    {
        foreach (GameObject controles in GameObject.FindGameObjectsWithTag("tipo_flexiglass"))
        {
            if (controles.GetComponentInChildren<Text>().text == Texto)
            {
                controles.GetComponent<Image>().color = Color.red;
                controles.GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                controles.GetComponent<Image>().color = Color.white;
                controles.GetComponentInChildren<Text>().color = Color.red;
            }
        }
    }

    /// <summary>
    /// GameObject.Find looks up one object by name and finds only active objects. Both blocks apply
    /// the same red background and white text, so an object with an Image and a Text child simply
    /// gets the colors set twice.
    /// </summary>
    public void ColorBotonROJO(string boton)
    {
        GameObject controles = GameObject.Find(boton);

        if (controles.GetComponent<Image>() != null)
        {
            controles.GetComponent<Image>().color = Color.red;
            controles.GetComponentInChildren<Text>().color = Color.white;
        }

        if (controles.GetComponentInChildren<Text>() != null)
        {
            controles.GetComponent<Image>().color = Color.red;
            controles.GetComponentInChildren<Text>().color = Color.white;
        }
    }

    /// <summary>
    /// The second block runs after the first, so when a Text child exists the text ends at dark
    /// gray (66/255 per channel) rather than black.
    /// </summary>
    public void ColorBotonBLANCO(string boton)
    {
        GameObject controles = GameObject.Find(boton);

        if (controles.GetComponent<Image>() != null)
        {
            controles.GetComponent<Image>().color = Color.white;
            controles.GetComponentInChildren<Text>().color = Color.black;
        }

        if (controles.GetComponentInChildren<Text>() != null)
        {
            controles.GetComponent<Image>().color = Color.white;
            controles.GetComponentInChildren<Text>().color = new Color(66 / 255.0f, 66 / 255.0f, 66 / 255.0f);
        }
    }

    /// <summary>
    /// Same exact-match scheme for btn_clr buttons, with red text on the unselected ones.
    /// </summary>
    public void ColorBoton(string Texto)
    {
        foreach (GameObject controles in GameObject.FindGameObjectsWithTag("btn_clr"))
        {
            if (controles.GetComponentInChildren<Text>().text == Texto)
            {
                controles.GetComponent<Image>().color = Color.red;
                controles.GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                controles.GetComponent<Image>().color = Color.white;
                controles.GetComponentInChildren<Text>().color = Color.red;
            }
        }
    }

    /// <summary>
    /// In both branches sprite recoloring is skipped for a button with no child SpriteRenderer; the
    /// Image and Text are still required.
    /// </summary>
    public void ColorZoom(string Texto)
    {
        foreach (GameObject controles in GameObject.FindGameObjectsWithTag("ControlesZoom"))
        {
            if (controles.GetComponentInChildren<Text>().text == Texto)
            {
                controles.GetComponent<Image>().color = Color.red;
                if (controles.GetComponentInChildren<SpriteRenderer>() != null)
                {
                    controles.GetComponentInChildren<SpriteRenderer>().color = Color.white;
                }
            }
            else
            {
                controles.GetComponent<Image>().color = Color.white;
                if (controles.GetComponentInChildren<SpriteRenderer>() != null)
                {
                    controles.GetComponentInChildren<SpriteRenderer>().color = Color.gray;
                }
            }
        }
    }

    /// <summary>
    /// Layer buttons use plain gray text when unselected.
    /// </summary>
    public void ColorCapa(string Texto)
    {
        foreach (GameObject controles in GameObject.FindGameObjectsWithTag("capa"))
        {
            if (controles.GetComponentInChildren<Text>().text == Texto)
            {
                controles.GetComponent<Image>().color = Color.red;
                controles.GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                controles.GetComponent<Image>().color = Color.white;
                controles.GetComponentInChildren<Text>().color = Color.gray;
            }
        }

        // This runs after the loop, so the object named capaGrilla ends with gray text even when
        // its label matched Texto. If no active object has that name, the exception is swallowed
        // and nothing else changes.
        try
        {
            GameObject.Find("capaGrilla").GetComponentInChildren<Text>().color = Color.gray;
        }
        catch
        {

        }
    }
}
