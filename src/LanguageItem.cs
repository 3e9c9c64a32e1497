/*
 * Keeps a TextMeshPro label in the current language: it looks up the key's enum name with
 * Language.Get at Start and again on each OnChangeLanguage event.
 */
using UnityEngine;
using TMPro;

public class LanguageItem : MonoBehaviour
{
    public LanguageItemKeys mKey;

    // Use this for initialization
    void Start()
    {
        //Register to event
        LanguageManager.OnChangeLanguage += LanguageManager_OnChangeLanguage;

        GetComponent<TextMeshProUGUI>().text = Language.Get(mKey.ToString());
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the static event from calling back into a destroyed item.
        LanguageManager.OnChangeLanguage -= LanguageManager_OnChangeLanguage;
    }

    private void LanguageManager_OnChangeLanguage()
    {
        GetComponent<TextMeshProUGUI>().text = Language.Get(mKey.ToString());
    }
}
