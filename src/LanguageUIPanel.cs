/*
 * Language picker panel: opening it marks the button of the current language. Each of the four
 * buttons clears every highlight, marks itself, switches the language and then calls
 * LanguageManager.ChangeLanguage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LanguageUIPanel : UIPanel
{
	public Sprite chosenLanguageSprite;
	public Sprite unchosenLanguageSprite;
	public Button englishButton;
	public Button malayButton;
	public Button italianButton;
	public Button deutchButton;

	/// <summary>
	/// Images reset by TurnOffAllLanguage. Only buttons whose Image is listed here lose their
	/// highlight, so it should hold the four language buttons' images.
	/// </summary>
	public List<Image> buttonImages = new List<Image>();

	public override void OpenPanel()
	{
		base.OpenPanel();

		// All highlights are cleared first, so if the current language is none of the four codes,
		// no button stays marked.
		TurnOffAllLanguage();
		LanguageCode curLang = Language.CurrentLanguage();

		if(curLang == LanguageCode.EN){					
			englishButton.GetComponent<Image>().sprite = chosenLanguageSprite;
		}else if(curLang == LanguageCode.ID){					
			// The ID code is marked on the malayButton.
			malayButton.GetComponent<Image>().sprite = chosenLanguageSprite;
		}else if(curLang == LanguageCode.DE){					
			deutchButton.GetComponent<Image>().sprite = chosenLanguageSprite;
		}else if(curLang == LanguageCode.IT){					
			italianButton.GetComponent<Image>().sprite = chosenLanguageSprite;
		}
	}

	void Start()
	{		
		englishButton.onClick.AddListener(()=> { ChangeLanguageToEnglish(); });
		malayButton.onClick.AddListener(()=> { ChangeLanguageToMalay(); });
		italianButton.onClick.AddListener(()=> { ChangeLanguageToItalian(); });
		deutchButton.onClick.AddListener(()=> { ChangeLanguageToGerman(); });
	}

	#region action methods
	void ChangeLanguageToEnglish()
	{
		Debug.Log("Change to [ENGLISH]");

		TurnOffAllLanguage();
		englishButton.GetComponent<Image>().sprite = chosenLanguageSprite;

		// The language is switched before LanguageManager is notified, and the other three
		// handlers keep this same order.
		Language.SwitchLanguage(LanguageCode.EN);
		LanguageManager.instance.ChangeLanguage();
	}

	void ChangeLanguageToMalay()
	{
		Debug.Log("Change to [MALAY]");

		TurnOffAllLanguage();
		malayButton.GetComponent<Image>().sprite = chosenLanguageSprite;

		Language.SwitchLanguage(LanguageCode.ID);
		LanguageManager.instance.ChangeLanguage();
	}

	void ChangeLanguageToItalian()
	{
		Debug.Log("Change to [ITALIAN]");

		TurnOffAllLanguage();
		italianButton.GetComponent<Image>().sprite = chosenLanguageSprite;

		Language.SwitchLanguage(LanguageCode.IT);
		LanguageManager.instance.ChangeLanguage();		
	}

	void ChangeLanguageToGerman()
	{
		Debug.Log("Change to [GERMAN]");

		TurnOffAllLanguage();
		deutchButton.GetComponent<Image>().sprite = chosenLanguageSprite;

		Language.SwitchLanguage(LanguageCode.DE);
		LanguageManager.instance.ChangeLanguage();
	}
	#endregion
		

	void TurnOffAllLanguage()
	{
		foreach (var item in buttonImages) {
			item.sprite = unchosenLanguageSprite;
		}
	}
}
