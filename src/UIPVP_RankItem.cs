/*
 * Fills one row of the PVP ranking list from a server record and keeps the parsed hero lineup. The
 * deck button passes that lineup, with the nickname and medal count, to a hero-deck popup.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPVP_RankItem : MonoBehaviour
{
    public Button buttonDeck = null;

    public Text textRank = null;
    public Text textNickName = null;
    public Text textPoint = null;
    public Text textWing = null;
    public Text textWin = null;

    NetManager.PVP_RANK_LIST_INFO_RESPONSE.PVP_RANK_LIST_INFO_DATA data = null;
    List<HeroPvp> heroList = new List<HeroPvp>();

    void Start()
    {
        buttonDeck.onClick.AddListener(() =>
        {
            var popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupHeroDeckInfo>(POPUP_TYPE.POPUP_HERO_DEC_INFO);
            popup.SetData(data.NICK, data.ACCRUE_MEDAL, heroList);
        });
    }

    public void SetData(NetManager.PVP_RANK_LIST_INFO_RESPONSE.PVP_RANK_LIST_INFO_DATA info)
    {
        data = info;

        textRank.text = info.RANK.ToString();
        textNickName.text = info.NICK;
        // The "0,0" format groups thousands and keeps at least two digits: 1234 shows as "1,234"
        // and 7 shows as "07".
        textPoint.text = info.POINT.ToString("0,0");
        CustomDouble medal = new CustomDouble(info.ACCRUE_MEDAL);
        textWing.text = medal.toString;
        // The first format argument is total games (wins plus losses) and the second is wins.
        textWin.text = String.Format(StringManager.GetGUI(6016), info.WIN + info.LOSE, info.WIN);

        // HERO_INFO holds heroes separated by '|', each written as comma-separated ukey, ID, LEVEL
        // and WING. For example, "k1,101,5,w|k2,102,3,w" yields two heroes.
        string[] ss = info.HERO_INFO.Split(new char[] { '|' });
        heroList.Clear();

        foreach (string s in ss)
        {
            string[] heros = s.Split(new char[] { ',' });
            // Entries with fewer than four fields, such as the empty piece after a trailing '|',
            // are skipped and extra fields are ignored. A non-numeric ID or LEVEL makes int.Parse
            // throw.
            if (heros.Length < 4) continue;

            int i = 0;
            var h = new HeroPvp();
            h.ukey = heros[i++];
            h.ID = int.Parse(heros[i++]);
            h.LEVEL = int.Parse(heros[i++]);
            h.WING = heros[i++];

            heroList.Add(h);
        }
    }
}
