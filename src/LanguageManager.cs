using UnityEngine;

public class LanguageManager : MonoBehaviour {

    public static LanguageManager instance;
    
    public delegate void OnLanguageSwitch();
    /// <summary>
    /// Static, so subscribers register before any instance exists and stay attached across scenes.
    /// </summary>
    public static event OnLanguageSwitch OnChangeLanguage;

    private void Awake()
    {
        instance = this;
    }


    public void ChangeLanguage()
    {
        if (OnChangeLanguage != null)
        {
            OnChangeLanguage.Invoke();
        }
    }


    private void OnDestroy()
    {
        // Drops every subscriber at once when the manager goes, including items in other scenes;
        // a manager only disabled keeps them.
        OnChangeLanguage = null;
    }
}
