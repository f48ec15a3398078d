/*
 * Shows a titled notice whose body is downloaded from a URL, keeping the body hidden behind a wait
 * popup until the download finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Link_Notice : MonoBehaviour
{
    public Button buttonOK;
    public Text textTitle;
    public Text textNotice;

    public GameObject objPopup;

    string url;

    /// <summary>
    /// SetData must run before this coroutine starts, since the request uses url. OK simply closes
    /// the popup.
    /// </summary>
    IEnumerator Start()
    {
        buttonOK.onClick.AddListener( () => {
            PopupManager.i.BackPopup();
        } );

        objPopup.SetActive( false );
        PopupManager.i.ShowPopup( POPUP_TYPE.POPUP_WAIT );
        yield return new WaitForEndOfFrame();

        WWW www = new WWW( url );
        yield return www;

        PopupManager.i.BackPopup();
        objPopup.SetActive( true );

        if( www.isDone )
        {
            textNotice.text = www.text;
        }
    }

    public void SetData( string title, string url )
    {
        textTitle.text = title;
        this.url = url;
    }
}
