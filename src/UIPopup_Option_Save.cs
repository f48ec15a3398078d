/*
 * Uploads the save: the button writes all game data to the save file, reads it back,
 * Base64-encodes it and sends it, and the returned key is shown and copied to the clipboard.
 */
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Option_Save : MonoBehaviour
{
	public Button buttonSave;
	public Text textSave;
	
	// Use this for initialization
	void Start ()
    {
		buttonSave.onClick.AddListener(()=>
		{
			GSaveManager.AllSave();
			string saveText = File.ReadAllText(GSaveManager.pathFile, Encoding.UTF8);
			string encodedSave = CustomConvert.Base64Encode(saveText, Encoding.UTF8);

			MonoSingleton<NetManager>.i.Net_Save(encodedSave, (result, save_key) =>
			{
				if(result == NET_RESULT.SUCCESS)
				{
					this.textSave.text =  save_key;
					UniClipboard.SetText(save_key);
				}
				else
				{
					MonoSingleton<NetManager>.i.ErrorPopup(result);
				}
			});
		});
	}

	private void SetData()
	{
		textSave.text = StringManager.GetGUI(20206);
	}
}
