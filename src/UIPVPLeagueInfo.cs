/*
 * One league row in the PVP lobby. It shows the league title and the user's stats for that league,
 * opens the reward popup for it, and starts entry into it. SetData sets league, which both button
 * handlers read at click time; before SetData is called it is 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPVPLeagueInfo : MonoBehaviour {
	public Button buttonInfo;
	public Button buttonEnter;
	public Text textTitle;
	public Text textContent;

	int league = 3;

	void Start()
	{
		buttonInfo.onClick.AddListener(() => {
			UIPopup_PVP_Reward popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_PVP_Reward>(POPUP_TYPE.POPUP_PVP_REWARD);
			popup.SetData(league);
		});
		buttonEnter.onClick.AddListener(() => {
			// With revive_num at 0, only a message popup is shown; otherwise the league is stored
			// in selectLeague before the entry popup opens.
			if(MonoSingleton<UserDataManager>.i.revive_num == 0)
			{
				UIPopup_Button.ShowButtonOk(StringManager.GetMsg(41000), (type) => {
					MonoSingleton<PopupManager>.i.BackPopup();
				});
			}
			else
			{
				MonoSingleton<UserDataManager>.i.selectLeague = league;
				MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_PVP_Enter>(POPUP_TYPE.POPUP_PVP_ENTER);
			}
		});
	}

	public void SetData(int league, int rank)
	{
		this.league = league;
		textTitle.text = string.Format(StringManager.GetGUI(6204), league);
		// Stats come from the pvpleague_list entry whose LEAGUE matches. Format 6207 takes rank,
		// nickname, points, total plays, wins and losses, in that order.
		UserDataManager.PVP_LEAGE_DATA data = MonoSingleton<UserDataManager>.i.pvpleague_list.Find(I => I.LEAGUE == league);

		textContent.text = string.Format(StringManager.GetGUI(6207), 
			rank, MonoSingleton<UserDataManager>.i.ACC_NICK, data.POINT, data.PLAY_TOTAL, data.WIN, data.LOSE);
	}
}
