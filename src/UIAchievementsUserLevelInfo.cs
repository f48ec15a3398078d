/*
 * Draws one user-level reward row and lets the player claim it. SetData shows the level progress
 * and up to two reward amounts. It then puts the row in one of three states: completed, claimable,
 * or still in progress. A successful claim redraws the same row as completed and raises the money
 * event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementsUserLevelInfo : MonoBehaviour
{
    public Image imageIcon;
    public Text textTitle;
    public Text textStat;
    public Text textValue1;
    public Text textValue2;
    public Button buttonReward;

    public GameObject objPlay;
    public GameObject objComplete;

    private MissionData.Data data;

    void Start()
    {
        buttonReward.onClick.AddListener(delegate
        {
            // The first argument 1 is passed as-is with the mission key. The row only changes
            // after a success result.
            MonoSingleton<NetManager>.i.Net_Achieve_Reward(1, data.key, (result) =>
            {
                if (result == NET_RESULT.SUCCESS)
                {
                    MonoSingleton<SoundManager>.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "Special (1)", false));

                    SetData(data, true);

                    MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
                }
                else
                {
                    MonoSingleton<NetManager>.i.ErrorPopup(result);
                }
            });
        });
    }

    public void SetData(MissionData.Data data, bool complete)
    {
        this.data = data;

        var Atlas = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");

        imageIcon.sprite = Atlas.GetSprite(data.ICON);

        textTitle.text = StringManager.GetGUI(data.text_key_string_1);

        if (complete)
        {
            // The progress is the player's level against mission_count_max. It is yellow while the
            // reward is unclaimed and plain once claimed.
            textStat.text = StringManager.GetGUI(7302) + string.Format("[{0}/{1}]", MonoSingleton<UserDataManager>.i.level, data.mission_count_max);
        }
        else
        {
            textStat.text = string.Format("<color=#ffff00ff>" + StringManager.GetGUI(7302) + "</color>[{0}/{1}]", MonoSingleton<UserDataManager>.i.level , data.mission_count_max);
        }

        // A reward type of MAX marks an unused slot, and its whole parent group is hidden. SetData
        // never switches that group back on.
        if (data.reward_type_1 == MONEY_TYPE.MAX)
        {
            textValue1.transform.parent.gameObject.SetActive(false);
        }
        else
        { 
            textValue1.text = data.reward_value_1.ToString();
        }

        if (data.reward_type_2 == MONEY_TYPE.MAX)
        {
            textValue2.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            textValue2.text = data.reward_value_2.ToString();
        }

        // A completed row grays the icon group, hides the claim button and shows the completed
        // marker. Otherwise the button appears only once the level reaches the target. Example:
        // level 9 with target 10 shows objPlay; level 10 shows the button.
        if (complete)
        {
            PopupManager.SetGray(imageIcon.transform.parent, true, true);
            buttonReward.gameObject.SetActive(false);
            objPlay.SetActive(false);
            objComplete.SetActive(true);
        }
        else
        {
            var check = MonoSingleton<UserDataManager>.i.level >= data.mission_count_max;
            buttonReward.gameObject.SetActive(check);
            objPlay.SetActive(!check);
            objComplete.SetActive(false);
        }
    }
}
