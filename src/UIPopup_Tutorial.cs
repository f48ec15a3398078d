/*
 * Fills each tutorial text with GUI string 999999 minus its index and shows it. Next calls
 * whatever completion callback SetActionComplete last stored, which is a no-op by default.
 */
using Ez;
using Ez.Pooly;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Tutorial : MonoBehaviour {
    public Button buttonNext;
    public Text[] TutorialText2;
    System.Action actionComplete = () => { };
	// Use this for initialization
	void Start () {

        buttonNext.onClick.AddListener(() => { actionComplete(); });
        for(int i = 0; i < TutorialText2.Length; i++)
        {
            TutorialText2[i].text = StringManager.GetGUI(999999 - i);
            TutorialText2[i].gameObject.SetActive(true);

        }
    }

    public void SetActionComplete(System.Action action)
    {
        this.actionComplete = action;
    }
}
