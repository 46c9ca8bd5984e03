/*
 * Shows a button's selection state on its own GameObject: true paints its Image red and child Text
 * white, false paints the Image white and text gray.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButonSelectionController : MonoBehaviour
{
    public void butonselected(bool enable)
    {
        if (enable)
        {
            GetComponent<Image>().color = Color.red;
            GetComponentInChildren <Text>().color = Color.white;
        }
        else
        {
            GetComponent<Image>().color = Color.white;
            GetComponentInChildren<Text>().color = Color.gray;
        }
    }
}
