using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lobby card for one server: shows its name, game ID and nickname, and a link icon chosen from the
/// stored login type.
/// </summary>
public class UIServerInfo : MonoBehaviour
{
    public Button buttonServer;
    public Text textInfo;

    public Sprite[] LinkedIcon;
    public GameObject LinkedObj;

    void Start()
    {
        // A GUEST LOGINTYPE hides the link icon; GOOGLE, FACEBOOK and IOS pick sprites 0, 2 and 1, so
        // LinkedIcon needs at least three entries. Any other value leaves the prefab's sprite as it is.
        if (PlayerPrefs.GetInt("LOGINTYPE") == (int)USERTYPE.GUEST)
        {
            LinkedObj.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("LOGINTYPE") == (int)USERTYPE.GOOGLE)
        {
            LinkedObj.GetComponent<Image>().sprite = LinkedIcon[0];
        }
        else if (PlayerPrefs.GetInt("LOGINTYPE") == (int)USERTYPE.FACEBOOK)
        {
            LinkedObj.GetComponent<Image>().sprite = LinkedIcon[2];
        }
        else if (PlayerPrefs.GetInt("LOGINTYPE") == (int)USERTYPE.IOS)
        {
            LinkedObj.GetComponent<Image>().sprite = LinkedIcon[1];
        }

        buttonServer.onClick.AddListener(() =>
        {
        });
    }

    public void SetData(int ServerID, string GameID, string NickName)
    {
        // The server name string is looked up at 24010 plus the server ID, so server 3 reads GUI
        // entry 24013.
        this.textInfo.text = string.Format(StringManager.GetGUI(24000), ServerID, StringManager.GetGUI(24010 + ServerID));
        this.textInfo.text += "\n" + string.Format(StringManager.GetGUI(24001), GameID);
        this.textInfo.text += "\n" + string.Format(StringManager.GetGUI(24002), NickName);

        // The server button is shown only for a server other than the one the user is on now.
        bool enable = (ServerID != MonoSingleton<UserDataManager>.i.SERVER_ID);
        buttonServer.gameObject.SetActive(enable);
    }
}
