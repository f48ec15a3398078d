/*
 * Shows a ranking popup with a weekly tab and an accumulated tab, each with several rank types and
 * a search mode that toggles between two values. Each tab or rank change asks NetManager for the
 * list. On success, SetData rebuilds the rows from UserDataManager's rank_all_list, reusing row
 * objects, marking reward tiers, and adding the player's own row when their rank lies past the
 * list. On failure the popup closes and an error popup is shown. While the weekly tab is active,
 * Update refreshes the title countdown every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_All_Rank : MonoBehaviour
{
    public enum RANK_TAB : int
    {
        /// <summary>
        /// The tab values double as indices 0 and 1 into tabback, tabup and tabbtns; NONE lets the
        /// first Tab_Change(0) pass its same-tab check.
        /// </summary>
        NONE = -1,
        WEEK,
        ACCRUE,
    }

	public Button buttonBack;
	public Button buttonSearch;
	public Text textSearch;

	public Button buttonRank1;
	public Button buttonRank2;
	public Button buttonRank3;
	public Button buttonWeekRank1;
	public Button buttonWeekRank2;

	public Text textTitle;
	public GameObject popup;
	public GameObject[] tabback;
	public GameObject[] tabup;
	public GameObject[] tabbtns;
	public RectTransform rtfList;
	public GameObject[] prefabs;
	[SerializeField]
	private ScrollRect pScroll;

	/// <summary>
	/// Time of the last successful weekly fetch; the countdown subtracts the time elapsed since
	/// then from rankInitTime.
	/// </summary>
	private System.DateTime pDateTime = System.DateTime.UtcNow;
	private RANK_TAB eTab = RANK_TAB.NONE;
	private int rank_type = 0;
	private int search_type = 0;
	private bool bstart = false;

	void Awake()
	{
		// The content stays hidden until SetData receives data; Tab_Change(0) starts the weekly
		// request.
		popup.gameObject.SetActive(false);
		Tab_Change(0);
	}

	void Start()
	{
		buttonBack.onClick.AddListener(() =>
		{
			MonoSingleton<PopupManager>.i.BackPopup();
		});

		buttonSearch.onClick.AddListener(() =>
		{
            // Alternates between 0 and 1 and reloads the list with the current rank type.
            search_type = (search_type + 1) % 2;
			NetRank(rank_type);
		});

		buttonRank1.onClick.AddListener(() =>
		{
			// Pressing the rank type already shown does nothing.
			if (rank_type == 0) return;
			setRank(0);
		});
		buttonRank2.onClick.AddListener(() =>
		{
			if (rank_type == 1) return;
			setRank(1);
		});
		buttonRank3.onClick.AddListener(() =>
		{
			if (rank_type == 2) return;
			setRank(2);
		});

		buttonWeekRank1.onClick.AddListener(() =>
		{
			if (rank_type == 0) return;
			setRank(0);
		});
		buttonWeekRank2.onClick.AddListener(() =>
		{
			if (rank_type == 1) return;
			setRank(1);
		});

		// bstart keeps OnEnable from loading before the listeners exist; Awake did the first load.
		bstart = true;
	}

	void Update()
	{
		switch (eTab)
		{
			case RANK_TAB.WEEK:
				setTitle();
				break;
		}
	}

	void OnEnable()
	{
		if (!bstart) return;

		// The content stays hidden until the reload's SetData shows it again.
		popup.SetActive(false);

		// Re-enabling reloads the current tab with the current rank type.
		NetRank(rank_type);
	}

	private void NetRank(int type)
	{
        // Scrolls to the top and stores the type before the request, so setTitle and SetData read
        // the new type. With eTab NONE, no request is sent.
        pScroll.verticalNormalizedPosition = 1f;

		rank_type = type;
		switch (eTab)
		{
			case RANK_TAB.WEEK:
				MonoSingleton<NetManager>.i.Net_Week_rank_list(rank_type, search_type, (result) =>
				{
					if (result == NET_RESULT.SUCCESS)
					{
						pDateTime = System.DateTime.UtcNow;
						SetData();
					}
					else
					{
						MonoSingleton<PopupManager>.i.BackPopup();
						MonoSingleton<NetManager>.i.ErrorPopup(result);
					}
				});
				break;
			case RANK_TAB.ACCRUE:
				MonoSingleton<NetManager>.i.Net_rank_list(rank_type, search_type, (result) =>
				{
					if (result == NET_RESULT.SUCCESS)
					{
						SetData();
					}
					else
					{
						MonoSingleton<PopupManager>.i.BackPopup();
						MonoSingleton<NetManager>.i.ErrorPopup(result);
					}
				});
				break;
		}
	}

	private void setTitle()
	{
		string titlename = string.Empty;
		switch (eTab)
		{
			case RANK_TAB.WEEK:	//주간 이벤트 보상 랭킹(스테이지 카운트)
				System.TimeSpan diff = System.DateTime.UtcNow - pDateTime;

				// rankInitTime is treated as the milliseconds left at the last fetch; once that
				// time has passed, the title shows only the rank name.
				long time = MonoSingleton<UserDataManager>.i.rankInitTime - (long)diff.TotalMilliseconds;
				if (time <= 0)
				{
					titlename = string.Format ("<size=30>{0}</size>", StringManager.GetGUI(70035+rank_type));
				}
				else
				{
					// For example, 90061000 ms gives 90061 s, which is 1 day, 1 hour, 1 minute and
					// 1 second and shows as 01D 01H 01M 01S; leading zero units are left out.
					int tempTime = (int) (time / 1000);
					int day = tempTime / (60*60*24);
					int hour = (tempTime % (60*60*24)) / (60*60);
					int min = (tempTime % (60*60)) / 60;
					int sec = tempTime % 60;

					string strTemp = string.Empty;
					if( day > 0 ){
						strTemp = string.Format ("{0:D2}D {1:D2}H {2:D2}M {3:D2}S", day, hour, min, sec);
					}
					else if( hour > 0 ){
						strTemp = string.Format ("{0:D2}H {1:D2}M {2:D2}S", hour, min, sec);
					}
					else if( min > 0 ){
						strTemp = string.Format ("{0:D2}M {1:D2}S", min, sec);
					}
					else {
						strTemp = string.Format ("{0:D2}S", sec);
					}

					titlename = string.Format("<size=30>{0}</size>\n<size=20><color=#ffffff>{1} {2}</color></size>", StringManager.GetGUI(70035 + rank_type), StringManager.GetGUI(70019), strTemp);
				}
				break;
			case RANK_TAB.ACCRUE:	//누적 이벤트 보상 랭킹
				titlename = StringManager.GetGUI(8510+rank_type);
				break;
		}

		textTitle.text = titlename;
	}

    private void SetData()
    {
		if (!this.popup.activeInHierarchy) popup.SetActive(true);

		this.setTitle();
	this.textSearch.text = StringManager.GetGUI(search_type == 0 ? 8521 : 8520);

		int reward_max = 0;
		// Rows past the new list length are destroyed, rows within it are reused in order, and
		// missing rows are created from prefabs[0].
		if( rtfList.childCount > MonoSingleton<UserDataManager>.i.rank_all_list.Count ){
			for( int i = rtfList.childCount-1; i >= MonoSingleton<UserDataManager>.i.rank_all_list.Count; i-- ){
				Destroy (rtfList.GetChild (i).gameObject);
			}
		}

		int tmp = 0;

		for (int i = 0; i < MonoSingleton<UserDataManager>.i.rank_all_list.Count; i++)
		{
			NetManager.RANK_LIST_ALL_INFO_RESPONSE.RANK_LIST_ALL_INFO_DATA data = MonoSingleton<UserDataManager>.i.rank_all_list[i];
			
			UIRankItem item = null;
			if (i < rtfList.childCount)
			{
				item = rtfList.GetChild(i).GetComponent<UIRankItem>();
			}
			else
			{
				GameObject go = Instantiate(prefabs[0].gameObject, rtfList);
				go.transform.SetAsLastSibling();
				item = go.GetComponent<UIRankItem>();
			}

			if (item == null) continue;

			// A row whose nickname matches the account's updates rank_myinfo.RANK, and that rank
			// decides which row is highlighted.
			if (data.NICK == MonoSingleton<UserDataManager>.i.ACC_NICK) MonoSingleton<UserDataManager>.i.rank_myinfo.RANK = data.RANK;
			// Ends as the rank of the last listed row, which the player's rank is compared with
			// after the loop.
			reward_max = data.RANK;
			item.SetData(data.RANK, data.NICK, data.SCORE, rank_type == 0, MonoSingleton<UserDataManager>.i.rank_myinfo.RANK == data.RANK);
			if (MonoSingleton<UserDataManager>.i.rank_reward_list != null)
			{
				NetManager.RANK_LIST_ALL_INFO_RESPONSE.RANK_REWARD_LIST_INFO_DATA find = MonoSingleton<UserDataManager>.i.rank_reward_list.Find(I => { return (I.START_RANK <= data.RANK && I.END_RANK >= data.RANK); });
				if (find != null)
				{
					// tmp holds the end rank of the last tier shown, so a tier's reward goes only
					// on the first listed row inside it; tiers 1-3 and 4-10 mark rows 1 and 4.
					if( tmp < find.START_RANK ){
						tmp = find.END_RANK;
						item.SetReward(find);
					}
				}
			}
		}

		// A player ranked past the last listed row gets one extra highlighted row appended after
		// the list.
		if (MonoSingleton<UserDataManager>.i.rank_myinfo.RANK > reward_max)
		{
			GameObject go = Instantiate(prefabs[0].gameObject, rtfList);
			go.transform.SetAsLastSibling();
			UIRankItem item = go.GetComponent<UIRankItem>();
			if (item != null)
			{
				item.SetData(MonoSingleton<UserDataManager>.i.rank_myinfo.RANK, MonoSingleton<UserDataManager>.i.rank_myinfo.NICK, MonoSingleton<UserDataManager>.i.rank_myinfo.SCORE, rank_type == 0, true);
				if (MonoSingleton<UserDataManager>.i.rank_reward_list != null)
				{
					NetManager.RANK_LIST_ALL_INFO_RESPONSE.RANK_REWARD_LIST_INFO_DATA find = MonoSingleton<UserDataManager>.i.rank_reward_list.Find(I => { return (I.START_RANK <= MonoSingleton<UserDataManager>.i.rank_myinfo.RANK && I.END_RANK >= MonoSingleton<UserDataManager>.i.rank_myinfo.RANK); });
					if (find != null)
					{
						if( tmp < find.START_RANK ){
							tmp = find.END_RANK;
							item.SetReward(find);
						}
					}
				}
			}
		}
	}

    public void Tab_Change(int nIdx)
    {
        // Reselecting the current tab is ignored; otherwise the tab visuals switch and the rank
        // type resets to 0, which starts a fetch.
        if (eTab == (RANK_TAB)nIdx) return;

        // tabup and tabbtns are indexed over tabback's length, so they need at least as many
        // entries.
        for (int i = tabback.Length - 1; i >= 0; i--)
        {
            tabback[i].SetActive(i != nIdx);
            tabup[i].SetActive(i == nIdx);
            tabbtns[i].SetActive(i == nIdx);
        }

        pScroll.verticalNormalizedPosition = 1f;

        RANK_TAB eType = (RANK_TAB)nIdx;
        eTab = eType;
        setRank(0);
    }

	public void setRank(int nIdx)
	{
		this.NetRank(nIdx);
	}
}
