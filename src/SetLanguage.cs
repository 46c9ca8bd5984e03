/*
 * Picks the UI language once, in Awake: it starts from the device's system language, lets the
 * stored "lang" preference override it, and hands the result to LanguageDictionary.SetLanguage.
 */
using UnityEngine;

public class SetLanguage : MonoBehaviour
{
    private void Awake()
    {
        SystemLanguage deviceLanguageValue = Application.systemLanguage;
        var lang = PlayerPrefs.GetString("lang");

        // An empty or unrecognized preference matches none of these five labels, so the device
        // language is kept.
        if (lang == "Español") deviceLanguageValue = SystemLanguage.Spanish;
        if (lang == "English") deviceLanguageValue = SystemLanguage.English;
        if (lang == "Français") deviceLanguageValue = SystemLanguage.French;
        if (lang == "官话") deviceLanguageValue = SystemLanguage.Chinese;
        if (lang == "Português") deviceLanguageValue = SystemLanguage.Portuguese;

        LanguageDictionary.SetLanguage(deviceLanguageValue);
        Debug.Log("Language set: " + deviceLanguageValue);
    }
}
