/*
 * Review prompt: the button opens the configured REVIEW_URL and closes this popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Option_Review : MonoBehaviour
{
	public Button buttonReview;
	
	// Use this for initialization
	void Start ()
    {
		
		buttonReview.onClick.AddListener(()=>
		{
			Application.OpenURL(MonoSingleton<ConfigManager>.i.config.REVIEW_URL);
			MonoSingleton<PopupManager>.i.BackPopup();
		});
	}
}
