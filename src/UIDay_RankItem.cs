/*
 * Shows one row of the daily ranking and, when its button is pressed, a popup with that player's
 * deck. SetData fills the rank, nickname, tribe icon, point total and the rewards for that rank,
 * and it keeps the row so the button can ask the server for the deck by nickname. After the first
 * successful request the deck string is parsed into heroList and a closure is cached, so later
 * presses reopen the popup without another request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using System;
using System.Collections.Generic;
using DAY_RANK_LIST_INFO_DATA = NetManager.DAY_RANK_LIST_INFO_RESPONSE.DAY_RANK_LIST_INFO_DATA;

public class UIDay_RankItem : MonoBehaviour
{
	public Button buttonDeck;
	public Text textRank;
	public Image image;
	public Text textNickName;
	public Text textStage;
	public Text textCash;
	public Text textRuby;

	/// <summary>
	/// Set by SetData. The deck button reads its NICK, so SetData has to run before the button can
	/// be used.
	/// </summary>
	private DAY_RANK_LIST_INFO_DATA info;

    private List<HeroPvp> heroList = new List<HeroPvp>();

    /// <summary>
    /// This stays null until a deck request succeeds. It captures that request's nickname and
    /// medal.
    /// </summary>
    private Action showDeck;

	void Start()
	{
		buttonDeck.onClick.AddListener(() => {
            // Both checks are needed. A deck string that parses to no heroes leaves heroList
            // empty, so every press sends the request again.
            if (heroList.Count > 0 && showDeck != null)
            {
                showDeck();
            }
            else
            {
                NetManager.i.Net_User_Deck(info.NICK, (result) => {
                    if (result == NET_RESULT.SUCCESS)
                    {
                        SetDeck(UserDataManager.i.use_deck_info.HERO_EQUIP_ITEM_INFO);
                        // The nickname and medal are copied into locals so the cached closure
                        // keeps this row's values instead of reading use_deck_info, which another
                        // row's request can replace.
                        var nick = UserDataManager.i.use_deck_info.USER_NICK;
                        var medal = UserDataManager.i.use_deck_info.ACCRUE_MEDAL;
                        showDeck = () => {
                            UIPopupHeroDeckInfo ui = PopupManager.i.ShowPopup<UIPopupHeroDeckInfo>(POPUP_TYPE.POPUP_HERO_DEC_INFO);
                            ui.SetData(nick, medal, heroList);
                        };
                        showDeck();
                    }
                    else NetManager.i.ErrorPopup(result);
				});
            }
        });
	}

	public void SetData(DAY_RANK_LIST_INFO_DATA info)
	{
		this.info = info;

		textRank.text = info.RANK.ToString();
		textNickName.text = info.NICK;

		SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
		// REVIVE_HERO is a 1-based index that becomes a single-bit tribe flag. For example 3 gives
		// 1 << 2 = 4, and the sprite id becomes 300 + 4 = 304.
		CHARACTER_TRIBE tribe = (CHARACTER_TRIBE)(1 << (info.REVIVE_HERO - 1));
		image.sprite = atlas.GetSprite(StringManager.GetImg(300 + (int)tribe));
		// The "0,0" format adds group separators, so 1234567 shows as "1,234,567".
		textStage.text = info.POINT.ToString("0,0");

		DBData.DayRankData data = DBData.i.GetDayData(info.RANK);
		textCash.text = "+" + data.REWARD_GEM.ToString();
		textRuby.text = "+" + data.REWARD_RUBY.ToString();
	}

    /// <summary>
    /// The deck string holds '|'-separated entries, each "ID,LEVEL". For example "101,5|202,3"
    /// gives hero 101 at level 5 and hero 202 at level 3. Entries with fewer than two comma fields,
    /// such as an empty trailing one, are skipped, and extra fields are ignored.
    /// </summary>
    private void SetDeck(string deck)
    {
        heroList.Clear();
        string[] split = deck.Split('|');
        for (int i = 0; i < split.Length; ++i)
        {
            string[] heroData = split[i].Split(',');
            if (heroData.Length < 2)
                continue;

            int idx = 0;
            HeroPvp hero = new HeroPvp();
            hero.ID = int.Parse(heroData[idx++]);
            hero.LEVEL = int.Parse(heroData[idx++]);
            heroList.Add(hero);
        }
    }
}
