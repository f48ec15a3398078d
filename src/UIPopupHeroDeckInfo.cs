/*
 * Shows another player's deck: nickname, a wing value rendered through CustomDouble, and one icon
 * per hero in the given order, hiding the icons left over.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class UIPopupHeroDeckInfo : MonoBehaviour
{
    public UnityEngine.UI.Text textNick;
    public UnityEngine.UI.Text textWing;

    private UIHeroIconInfo[] infos;

    void Awake()
    {
        // Icons are collected once here, so their order in the hierarchy decides which slot each
        // list entry fills.
        infos = GetComponentsInChildren<UIHeroIconInfo>();
    }


    void Start()
    {
    }


    public void SetData(string nick, string wing, List<HeroPvp> list)
    {


        textNick.text = nick;

        // The wing value arrives as a string and is formatted through CustomDouble before display.
        CustomDouble v = new CustomDouble(wing);
        textWing.text = v.toString;

        int i = 0;
        // Entries fill icons by position, so the list must not hold more heroes than there are
        // icons.
        foreach (HeroPvp data in list)
        {
            if (infos[i].gameObject.activeInHierarchy == false)
                infos[i].gameObject.SetActive(true);

            infos[i].SetData(data.ID, data.LEVEL);

            i++;
        }

        // Icons beyond the list are hidden so heroes from a previous SetData call do not stay
        // visible.
        for (; i < infos.Length; i++)
            infos[i].gameObject.SetActive(false);

    }
}
