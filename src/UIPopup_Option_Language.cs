/*
 * Language picker: each language button asks for confirmation with a shared prompt, and on OK
 * stores the choice in PlayerPrefs, saves the game and restarts from the Logo scene so the new
 * language is loaded from the start. The choice is written under the "Language" key as the
 * LANGUAGE enum's integer in decimal text, and the exit button just closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Option_Language : MonoBehaviour
{
	/// <summary>
	/// Buttons wired in the inspector; Start dereferences the ones it uses without null checks, so
	/// one of those left unassigned throws a NullReferenceException.
	/// </summary>
	public Button China_chBtn;
	public Button China_twBtn;
	public Button EngBtn;
	public Button FrenchBtn;
	public Button GermanBtn;
	public Button JapaneseBtn;
	public Button KorBtn;
	public Button PortugueseBtn;
	public Button RussianBtn;
	public Button SpanishBtn;
	public Button ThiaBtn;
	public Button TurkishBtn;
	public Button VietnameseBtn;
	public Button ExitBtn;

	// Use this for initialization
	void Start ()
    {
		// Simplified Chinese and Vietnamese buttons are hidden when the popup starts.
		China_chBtn.gameObject.SetActive(false);
		VietnameseBtn.gameObject.SetActive(false);
		// Every language handler repeats this shape: fetch GUI string 108 as the prompt, show an
		// OK/Cancel popup, and act only on OK.
		China_twBtn.onClick.AddListener(() => {
			string str = StringManager.GetGUI(108);
			UIPopup_Button.ShowButtonOkCancel(str, (type) => {
				// BackPopup runs before the button check, so the confirmation closes on both OK
				// and Cancel.
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
                {
					// Concatenating with an empty string turns the enum's integer into its decimal
					// text, so anything reading the key must parse it back to an int.
					PlayerPrefs.SetString("Language", "" + (int)StringManager.LANGUAGE.zh_TW);
					// PlayerPrefs.Save flushes the new key to disk before the scene change, and
					// GSaveManager.AllSave then persists the game data.
					PlayerPrefs.Save();
					GSaveManager.AllSave();
					// The traditional Chinese branch passes true as the second OnLoadScene
					// argument, while every other language here passes false.
					MonoSingleton<GSceneManager>.i.OnLoadScene(GSceneManager.SCENE_TYPE.Logo, true);
				}
			});				
		});	
		// Same flow with the Korean value; from here on the handlers differ only in the enum
		// member written.
		KorBtn.onClick.AddListener(() => {
			string str = StringManager.GetGUI(108);
			UIPopup_Button.ShowButtonOkCancel(str, (type) => {
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
                {
					PlayerPrefs.SetString("Language", "" + (int)StringManager.LANGUAGE.KR);
					PlayerPrefs.Save();
					GSaveManager.AllSave();
					MonoSingleton<GSceneManager>.i.OnLoadScene(GSceneManager.SCENE_TYPE.Logo, false);
				}
			});				
		});
		ThiaBtn.onClick.AddListener(() => {
			string str = StringManager.GetGUI(108);
			UIPopup_Button.ShowButtonOkCancel(str, (type) => {
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
                {
					PlayerPrefs.SetString("Language", "" + (int)StringManager.LANGUAGE.TH);
					PlayerPrefs.Save();
					GSaveManager.AllSave();
					MonoSingleton<GSceneManager>.i.OnLoadScene(GSceneManager.SCENE_TYPE.Logo, false);
				}
			});				
		});	
		EngBtn.onClick.AddListener(() => {
			string str = StringManager.GetGUI(108);
			UIPopup_Button.ShowButtonOkCancel(str, (type) => {
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
                {
					PlayerPrefs.SetString("Language", "" + (int)StringManager.LANGUAGE.EN);
					PlayerPrefs.Save();
					GSaveManager.AllSave();
					MonoSingleton<GSceneManager>.i.OnLoadScene(GSceneManager.SCENE_TYPE.Logo, false);
				}
			});				
		});
		// This handler is registered although the button was deactivated above, so it runs only if
		// something reactivates the button.
		China_chBtn.onClick.AddListener(() => {
			string str = StringManager.GetGUI(108);
			UIPopup_Button.ShowButtonOkCancel(str, (type) => {
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
                {
					PlayerPrefs.SetString("Language", "" + (int)StringManager.LANGUAGE.cn);
					PlayerPrefs.Save();
					GSaveManager.AllSave();
					MonoSingleton<GSceneManager>.i.OnLoadScene(GSceneManager.SCENE_TYPE.Logo, false);
				}
			});				
		});	
		FrenchBtn.onClick.AddListener(() => {
			string str = StringManager.GetGUI(108);
			UIPopup_Button.ShowButtonOkCancel(str, (type) => {
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
                {
					PlayerPrefs.SetString("Language", "" + (int)StringManager.LANGUAGE.FR);
					PlayerPrefs.Save();
					GSaveManager.AllSave();
					MonoSingleton<GSceneManager>.i.OnLoadScene(GSceneManager.SCENE_TYPE.Logo, false);
				}
			});				
		});		
		GermanBtn.onClick.AddListener(() => {
			string str = StringManager.GetGUI(108);
			UIPopup_Button.ShowButtonOkCancel(str, (type) => {
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
                {
					PlayerPrefs.SetString("Language", "" + (int)StringManager.LANGUAGE.DE);
					PlayerPrefs.Save();
					GSaveManager.AllSave();
					MonoSingleton<GSceneManager>.i.OnLoadScene(GSceneManager.SCENE_TYPE.Logo, false);
				}
			});				
		});				
		JapaneseBtn.onClick.AddListener(() => {
			string str = StringManager.GetGUI(108);
			UIPopup_Button.ShowButtonOkCancel(str, (type) => {
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
                {
					PlayerPrefs.SetString("Language", "" + (int)StringManager.LANGUAGE.JP);
					PlayerPrefs.Save();
					GSaveManager.AllSave();
					MonoSingleton<GSceneManager>.i.OnLoadScene(GSceneManager.SCENE_TYPE.Logo, false);
				}
			});				
		});		
		PortugueseBtn.onClick.AddListener(() => {
			string str = StringManager.GetGUI(108);
			UIPopup_Button.ShowButtonOkCancel(str, (type) => {
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
                {
					PlayerPrefs.SetString("Language", "" + (int)StringManager.LANGUAGE.PT);
					PlayerPrefs.Save();
					GSaveManager.AllSave();
					MonoSingleton<GSceneManager>.i.OnLoadScene(GSceneManager.SCENE_TYPE.Logo, false);
				}
			});				
		});		
		RussianBtn.onClick.AddListener(() => {
			string str = StringManager.GetGUI(108);
			UIPopup_Button.ShowButtonOkCancel(str, (type) => {
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
                {
					PlayerPrefs.SetString("Language", "" + (int)StringManager.LANGUAGE.RU);
					PlayerPrefs.Save();
					GSaveManager.AllSave();
					MonoSingleton<GSceneManager>.i.OnLoadScene(GSceneManager.SCENE_TYPE.Logo, false);
				}
			});				
		});		
		SpanishBtn.onClick.AddListener(() => {
			string str = StringManager.GetGUI(108);
			UIPopup_Button.ShowButtonOkCancel(str, (type) => {
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
                {
					PlayerPrefs.SetString("Language", "" + (int)StringManager.LANGUAGE.SP);
					PlayerPrefs.Save();
					GSaveManager.AllSave();
					MonoSingleton<GSceneManager>.i.OnLoadScene(GSceneManager.SCENE_TYPE.Logo, false);
				}
			});				
		});		
		// Exit closes this popup without changing the language.
		ExitBtn.onClick.AddListener(() => {
			MonoSingleton<PopupManager>.i.BackPopup();
		});			
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

	public void PopupOk()
    {
		
    }
}
