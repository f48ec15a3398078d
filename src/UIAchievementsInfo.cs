/*
 * Draws one achievement row: icon, title, progress text, reward icon and amount, plus a gray
 * state. It also handles the reward button. SetData must run before the button is clicked, because
 * the click handler uses the stored group key and tier. After a successful claim, the handler
 * chooses the next tier using the same rules as UIAchievements.SetData. It then redraws the row
 * and raises the money event so that currency displays refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementsInfo : MonoBehaviour
{
    public Image imageIcon;

    public Text textTitle;

    public Text textStat;

    public Button buttonReward;

    public Image imageReward;
    public Text textReward;

    /// <summary>
    /// The group key in MissionData.achievements, kept so the row can be rebuilt after a claim.
    /// </summary>
    private int key;

    /// <summary>
    /// The tier currently shown; its key is sent to the server when the reward is claimed.
    /// </summary>
    private MissionData.Data data;

    private void Start()
    {
        buttonReward.onClick.AddListener(delegate
        {
            // The tier key is cast to ACHI_ID for the claim request. Nothing in the row changes
            // until the server answers.
            MissionData.i.Check_CompleTalk((ACHI_ID)data.key, (result) =>
            {
                if (result == NET_RESULT.SUCCESS)
                {
                    var value = MissionData.i.achievements[key];

                    var min = value[0].key;
                    var max = value[value.Count - 1].key;

                    MissionData.Data data = null;

                    // This is the same tier selection as in UIAchievements.SetData. It runs again
                    // because a successful claim changes the progress list, so the row may need to
                    // advance to the next tier or show the group as complete.
                    var stat = MonoSingleton<MissionManager>.i.achievementsList.FindLast(I => min <= I.key && I.key <= max);
                    var complete = false;
                    if (stat == null)
                    {
                        data = value[0];
                    }
                    else
                    {
                        complete = stat.reward;
                        if (stat.reward)
                        {
                            data = value.Find(I => I.key == stat.key + 1);
                            if (data == null)
                            {
                                data = value[value.Count - 1];
                            }
                            else
                            {
                                complete = false;
                            }
                        }
                        else
                        {
                            data = value.Find(I => I.key == stat.key);
                        }
                    }

                    MonoSingleton<SoundManager>.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "Special (1)", false));

                    SetData(key, data, complete);

                    MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
                }
                else
                {
                    // On failure the row stays as it was, and only the network error popup is
                    // shown.
                    MonoSingleton<NetManager>.i.ErrorPopup(result);
                }
            });
        });
    }

    public void SetData(int key,  MissionData.Data data, bool complete)
    {
        this.key = key;
        this.data = data;

        var Atlas = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");

        imageIcon.sprite = Atlas.GetSprite(data.ICON);

        textTitle.text = StringManager.GetGUI(data.text_key_string_1);

        var Count = GetCount(data.achievement_index);
        // check is true while the tier is either done or not yet reached, so it is false only when
        // the target is met but the reward is not claimed. Example: 5 of 10 gives true and plain
        // text; 10 of 10 and not complete gives false and yellow text.
        bool check = complete || Count < data.mission_count_max;

        if (check)
        {
            textStat.text = StringManager.GetGUI(data.text_key_string_2) + string.Format( "[{0}/{1}]", Count , data.mission_count_max );
        }
        else
        {
            textStat.text = string.Format("<color=#ffff00ff>" +StringManager.GetGUI(data.text_key_string_2)+ "</color>[{0}/{1}]", Count, data.mission_count_max);
        }

        // Reward icons are looked up by image id 200 plus the reward type, the same mapping the
        // cash receive popup uses.
        imageReward.sprite = Atlas.GetSprite(StringManager.GetImg((int)(200 + data.reward_type_1)));
        textReward.text = data.reward_value_1.ToString();

        // check decides the row's gray state, so only a claimable row is drawn differently from
        // the rest.
        PopupManager.SetGray(transform, check, true);
    }

    /// <summary>
    /// Maps an achievement index to the player's current value for that stat. Unknown indexes
    /// return 0.
    /// </summary>
    private double GetCount(int index)
    {
        double count = 0;
        switch (index)
        {
            case 1:         //스테이지 
                count = MonoSingleton<UserDataManager>.i.revive_stage;
                break;
            case 2:         //획득 영웅
                count = MonoSingleton<HeroManager>.i.heroList.Count;
                break;
            case 3:         //수집 영웅
                // Counts distinct hero IDs across the inventory keys and the owned hero list.
                // Example: inventory keys {1, 2} and owned IDs {2, 3} give 3.
                var invenList = new List<int>();

                foreach (var value in MonoSingleton<HeroManager>.i.invenCount)
                {
                    invenList.Add(value.Key);
                }

                foreach (var value in MonoSingleton<HeroManager>.i.heroList)
                {
                    if (invenList.Contains(value.ID))
                        continue;
                    invenList.Add(value.ID);
                }

                count = invenList.Count;
                break;
            case 4:         //획득 유물
                // Unlike case 3, this counts every entry of both relic lists and does not remove
                // repeats.
                var relicList = new List<int>();
                foreach(var value in MonoSingleton<RelicsManager>.i.RelicsList)
                {
                    relicList.Add(value.ID);
                }

                foreach (var value in MonoSingleton<RelicsManager>.i.RelicsInvenList)
                {
                    relicList.Add(value.ID);
                }

                count = relicList.Count;
                break;
            case 5:         //획득 명망
                // The medal total is held as a string, and CustomDouble converts it; a null or
                // empty string counts as 0.
                if (string.IsNullOrEmpty(MonoSingleton<UserDataManager>.i.use_deck_info.ACCRUE_MEDAL))
                {
                    count = 0;
                }
                else
                {
                    var num = new CustomDouble(MonoSingleton<UserDataManager>.i.use_deck_info.ACCRUE_MEDAL);
                    count = num.value;
                }
                break;
            case 6:         //패배/ 부활 횟수
                count = MonoSingleton<UserDataManager>.i.revive_num;
                break;
            case 7:         //PVP전투 횟수
                count = MonoSingleton<UserDataManager>.i.pvp_play_total;
                break;
            case 8:         //PVP승리 횟수
                count = MonoSingleton<UserDataManager>.i.pvp_win_total;
                break;
            case 9:         //생존 일수
                count = MonoSingleton<UserDataManager>.i.ACCRUE_DAY;
                break;
            default:
                break;
        }
        return count;
    }
}
