using UnityEngine;
using UnityEngine.UI;

public class TranslateText : MonoBehaviour
{
    private Text textComponent;
    private string text;

    // Start is called before the first frame update
    void Start()
    {
        textComponent = GetComponent<Text>();
        text = textComponent.text.ToUpper();
        Debug.Log(text);
        // The key is the authored text upper-cased. A missing key throws KeyNotFoundException.
        textComponent.text = LanguageDictionary.stringList[text];
    }
}
