/*
 * Language selection button whose GameObject name serves as its language name. A click forwards
 * that name to the settings window, and a language switch writes it into both the active and
 * inactive texts. AddListener must be called explicitly to wire the click, and OnDestroy removes
 * every click listener from the button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UILanguageButton : MonoBehaviour, ILocalize
{ 
    public Image FlagImage;
    public TextMeshProUGUI TextAct;
    public TextMeshProUGUI TextNonAct;
    public Button ToggleBtn;
    /// <summary>
    /// Hidden from the Inspector, so code must assign it before the first click or
    /// OnThisButtonClick throws.
    /// </summary>
    [HideInInspector]
    public UISettingsWindow SettingsWindow;

    private string languageName;
    
    private void Start()
    {
        // Read in Start, so a click or language switch that arrives before Start passes or shows a
        // null name.
        languageName = this.gameObject.name;
    }
    
    public void AddListener()
    {
        ToggleBtn.onClick.AddListener(OnThisButtonClick);
    }

    public void OnDestroy()
    {
        ToggleBtn.onClick.RemoveAllListeners();
    }
    
    private void OnThisButtonClick()
    {
        SettingsWindow.OnSwitchLanguage(languageName);
    }
    
    void Update()
    {
        
    }

    #region ILocalize_region
    public void OnLanguageSwitch()
    {
        TextAct.text = languageName;
        TextNonAct.text = languageName;
    }
    #endregion
}
