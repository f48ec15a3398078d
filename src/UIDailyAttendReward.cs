/*
 * Renders one day slot of the attendance reward grid and claims its reward. SetData stores the
 * day's RewardData and finds the RewardStat with the same date in RewardManager.statList. It then
 * picks the icon by reward type, greys it once claimed, and toggles the complete, fail, get and
 * highlight markers. The button handler sends the claim for stat.date. On success it raises a
 * SELECT event and redraws the slot with no last stat.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.Events;

public class UIDailyAttendReward : MonoBehaviour
{
	public Image		imageIcon;
    public GameObject   objComplete;
    public GameObject   objFail;
	public GameObject	objGet;
	public Text			textDate;
	public Button		buttonGet;

	public GameObject	objGlove;
    
    private RewardManager.RewardStat stat;
    private RewardManager.RewardData data;

    // Start is called before the first frame update
    void Start()
    {
		buttonGet.onClick.AddListener(() => {

            // Taps are ignored when no stat matches the date, when the day was not attended, or
            // when the reward was already claimed.
            if (stat == null || stat.type == RewardManager.ATTEND_TYPE.NONE || stat.result == RewardManager.REWARD_RESULT.COMPLETE)
                return;

            MonoSingleton<NetManager>.i.Net_Attend_Reward(stat.date, (result) =>
            {
                if (result == NET_RESULT.SUCCESS)
                {
                    MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.SELECT);

                    // Passing null as laststat means the highlight branch cannot match a found
                    // stat, so the slot shows its normal result markers.
                    SetData(data, null);
                }
                else
                    MonoSingleton<NetManager>.i.ErrorPopup(result);
            });
        });
    }
    
    public void SetData(RewardManager.RewardData data, RewardManager.RewardStat laststat)
    {
        this.data = data;

        // Stats are matched by date only. With no match, stat stays null and every marker is
        // hidden below.
        stat = MonoSingleton<RewardManager>.i.statList.Find(delegate (RewardManager.RewardStat I) { return I.date == data.date; });

        SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");

		bool bComplete = false;
		if (stat != null)
			bComplete = stat.result == RewardManager.REWARD_RESULT.COMPLETE;

		// The label is the date value followed by a GUI text suffix.
		textDate.text = data.date + StringManager.GetGUI(2200);

		if (data.type == RewardManager.REWARD_TYPE.GEM)
			imageIcon.sprite = atlas.GetSprite(StringManager.GetImg((int)IMG_ID.ICON_GEM));
		else if (data.type == RewardManager.REWARD_TYPE.RUBY)
			imageIcon.sprite = atlas.GetSprite(StringManager.GetImg((int)IMG_ID.ICON_RUBY));
		else if (data.type == RewardManager.REWARD_TYPE.HERO)
			imageIcon.sprite = atlas.GetSprite(string.Format(StringManager.GetImg((int)IMG_ID.HERO_ICON), data.value));
		else if (data.type == RewardManager.REWARD_TYPE.RELLICS)
			imageIcon.sprite = atlas.GetSprite(string.Format(StringManager.GetImg((int)IMG_ID.RELLICS_ICON), data.value));
		else if (data.type == RewardManager.REWARD_TYPE.RECRUIT_TICKET)
			imageIcon.sprite = atlas.GetSprite(StringManager.GetImg((int)IMG_ID.RECRUIT_TICKET));

		PopupManager.SetGray(imageIcon, bComplete);

        // Branch order matters. A stat equal to laststat only turns the highlight on and leaves
        // the other markers as they were, before any result is checked. An OK attendance whose
        // result is neither COMPLETE nor GET also keeps the previous complete, fail and get
        // states.
        if(stat == null)
        {
	        objComplete.gameObject.SetActive(false);
            objFail.gameObject.SetActive(false);
            objGet.gameObject.SetActive(false);
            objGlove.gameObject.SetActive(false);
        }
        else if(stat == laststat)
        {
            objGlove.gameObject.SetActive(true);
        }
        else if(stat.type == RewardManager.ATTEND_TYPE.OK)
        {
            if (stat.result == RewardManager.REWARD_RESULT.COMPLETE)
            {
                objComplete.gameObject.SetActive(true);
                objFail.gameObject.SetActive(false);
                objGet.gameObject.SetActive(false);
            }
            else if (stat.result == RewardManager.REWARD_RESULT.GET)
            {
                objComplete.gameObject.SetActive(false);
                objFail.gameObject.SetActive(false);
                objGet.gameObject.SetActive(true);
            }
            objGlove.gameObject.SetActive(false);
        }
        else if(stat.type == RewardManager.ATTEND_TYPE.NONE)
        {
	        objComplete.gameObject.SetActive(false);
            objFail.gameObject.SetActive(true);
            objGet.gameObject.SetActive(false);
            objGlove.gameObject.SetActive(false);
        }
        else
        {
            objComplete.gameObject.SetActive(false);
            objFail.gameObject.SetActive(false);
            objGet.gameObject.SetActive(false);
            objGlove.gameObject.SetActive(false);
        }
    }
}
