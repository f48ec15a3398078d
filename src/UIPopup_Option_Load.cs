/*
 * Restores a save from a code: the entered code is upper-cased and sent to the server, and on
 * success the returned Base64 text is decoded, written over the local save file, and the game
 * restarts at the Logo scene.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Option_Load : MonoBehaviour
{
	public Button buttonLoad;
	public InputField inputCode;
	
	// Use this for initialization
	void Start ()
    {
		
		buttonLoad.onClick.AddListener(()=>
		{
			if(string.IsNullOrEmpty(inputCode.text))
			{
				return;
			}

			MonoSingleton<NetManager>.i.Net_Load(inputCode.text.ToUpper(), (result, data) =>
			{
				if(result == NET_RESULT.SUCCESS)
				{
					LoadData(data);
				}
				else
				{
					MonoSingleton<NetManager>.i.ErrorPopup(result);
				}
			});
		});
	}
	
	void LoadData(string data)
	{
		string base64Decoded = CustomConvert.Base64Decode(data, Encoding.UTF8);

		File.WriteAllText(GSaveManager.pathFile, base64Decoded, Encoding.UTF8);

		GSceneManager.LoadScene(GSceneManager.SCENE_TYPE.Logo, false);
	}
}
