/*
 * Binds the music and sound-effect toggles to the `SoundManager` flags, and shows an "ON" label
 * beside each toggle that is on.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class UIPopup_Option_BGM : MonoBehaviour
{
	public Toggle toggleBGM;
    public Text txtBGM_ON;
	public Toggle toggleSound;
	public Text txtSound_ON;

    void Start ()
    {
        // Initial values are set before listeners are added, so loading them does not write back
        // to `SoundManager`.
        toggleBGM.isOn = MonoSingleton<SoundManager>.i.isBGM;
        txtBGM_ON.gameObject.SetActive(toggleBGM.isOn);

        toggleSound.isOn = MonoSingleton<SoundManager>.i.isSound;
        txtSound_ON.gameObject.SetActive(toggleSound.isOn);
        toggleBGM.onValueChanged.AddListener((value) =>
        {
            MonoSingleton<SoundManager>.i.isBGM = value;
            txtBGM_ON.gameObject.SetActive(toggleBGM.isOn);
        });

        toggleSound.onValueChanged.AddListener((value) =>
        {
            MonoSingleton<SoundManager>.i.isSound = value;
            txtSound_ON.gameObject.SetActive(toggleSound.isOn);
        });
    }
}
