/*
 * Displays one ranking row. SetData fills rank, nickname and points, colouring them yellow for the
 * user's own row, hides the reward block and resizes the row. SetReward shows the reward block and
 * resizes again, so the row grows only when SetReward follows SetData. The deck button requests
 * the stored nickname's deck, parses it into heroList and opens a deck info popup, or shows an
 * error popup on failure.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using CodeStage.AntiCheat.ObscuredTypes;
using Stores;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class UIRankItem : MonoBehaviour
{
    public Button buttonDeck;
    public Text textRank;
    public Text textName;
    public Text textPoint;
    public GameObject objWing;

    [SerializeField]
    private UIRank_Reward reward;

    [SerializeField]
    private LayoutElement element;

    private string nickName;

    private List<HeroPvp> heroList = new List<HeroPvp>();

    private void Start()
    {
        buttonDeck.onClick.AddListener
        (
            () =>
            {
                MonoSingleton<NetManager>.i.Net_User_Deck(nickName
                    , (NET_RESULT result) =>
                      {
                          if (result == NET_RESULT.SUCCESS)
                          {
                              // The deck is parsed before the popup opens, so heroList is already
                              // filled when it is passed to the popup's SetData.
                              SetDeck(MonoSingleton<UserDataManager>.i.use_deck_info.HERO_EQUIP_ITEM_INFO);

                              UIPopupHeroDeckInfo popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupHeroDeckInfo>(POPUP_TYPE.POPUP_HERO_DEC_INFO);
                              popup.SetData(MonoSingleton<UserDataManager>.i.use_deck_info.USER_NICK, MonoSingleton<UserDataManager>.i.use_deck_info.ACCRUE_MEDAL, heroList);
                          }
                          else
                          {
                              MonoSingleton<NetManager>.i.ErrorPopup(result);
                          }
                      }
                );
            }
        );
    }

    private void setSize()
    {
        // Rows are 92 high, or 142 with the reward block shown, and the height goes to both the
        // LayoutElement and the RectTransform.
        float height = 92;
        if (reward.gameObject.activeSelf)
            height += 50;
        element.preferredHeight = height;

        RectTransform rect = GetComponent<RectTransform>();
        rect.sizeDelta = new UnityEngine.Vector2(rect.sizeDelta.x, height);
    }

    public void SetReward(NetManager.RANK_LIST_ALL_INFO_RESPONSE.RANK_REWARD_LIST_INFO_DATA pData)
    {
        // Activated before setSize, which reads activeSelf to pick the height.
        reward.gameObject.SetActive(true);
        reward.setReward(pData.START_RANK, pData.END_RANK, pData.ITEM_LIST);

        setSize();
    }

    public void SetData(int rank, string nick, string point, bool wing, bool my)
    {
        reward.gameObject.SetActive(false);

        nickName = nick;

        if (my)
        {
            textRank.text = "<color=#ffff00ff>" + rank + "</color>";
            textName.text = "<color=#ffff00ff>" + nick + "</color>";
            // With the wing flag the point string is parsed as a double and shown through
            // CustomDouble; otherwise it is parsed as a long.
            if (wing)
            {
                CustomDouble customDouble = new CustomDouble(double.Parse(point));
                textPoint.text = "<color=#ffff00ff>" + customDouble.toString + "</color>";
            }
            else
            {
                long p = long.Parse(point);
                // "0,0" groups thousands and keeps at least two digits, e.g. 1234567 gives
                // "1,234,567" and 5 gives "05".
                textPoint.text = String.Format("<color=#ffff00ff>{0:0,0}</color>", p);
            }
        }
        else
        {
            textRank.text = rank.ToString();
            textName.text = nick;
            if (wing)
            {
                CustomDouble customDouble = new CustomDouble(double.Parse(point));
                textPoint.text = customDouble.toString;
            }
            else
            {
                long p = long.Parse(point);
                textPoint.text = String.Format("{0:0,0}", p);
            }
        }
        objWing.SetActive(wing);

        setSize();
    }

    private void SetDeck(string deck)
    {
        heroList.Clear();

        // The deck string holds '|'-separated heroes with comma-separated fields, ID first and
        // level second, e.g. "101,5|102,7" gives two heroes; any extra fields are ignored.
        string[] item_split = deck.Split('|');

        foreach (var item in item_split)
        {
            string[] info_split = item.Split(',');

            // Entries with fewer than two fields, such as an empty one after a trailing '|', are
            // skipped.
            if (info_split.Length < 2)
                continue;

            int base_idx = 0;

            var info = new HeroPvp();

            info.ID = int.Parse(info_split[base_idx++]);
            info.LEVEL = int.Parse(info_split[base_idx++]);

            heroList.Add(info);
        }
    }
}
