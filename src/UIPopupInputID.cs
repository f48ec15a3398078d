using UnityEngine.UI;

/// <summary>
/// Name input popup (nickname on the first run): the typed name is read from inputID in the OK callback.
/// </summary>
public class UIPopupInputID : UIPopup_Button
{
    public InputField inputID;

    public void set_OK_Label(string s)
    {
        if (buttonOK == null)
            return;

        Text label = buttonOK.GetComponentInChildren<Text>();
        if (label != null)
            label.text = s;
    }
}
