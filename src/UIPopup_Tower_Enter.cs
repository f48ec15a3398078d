/*
 * Shows the tower entry popup: the current floor's title, remaining tickets, reward, the saved
 * tower team and the enemy lineup. It also starts the run. SetData fills every view from
 * UserDataManager's current tower and HeroManager.towerList. It runs in Start and again on each
 * SELECT event, which the team popup raises after saving a team. The enter button first checks
 * that at least one team hero is allowed on this floor. It then enters directly while tickets
 * remain, offers an ad when they are out, or only shows a notice when ads are off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.U2D;

public class UIPopup_Tower_Enter : MonoBehaviour
{
    public Text                 textTitle;
    public Text                 textEnemyTitle;
    public Text                 textTiket;
    public Image                imageReward;
    public Text                 textReward;
    public Button               buttonTeam;
    public Button               buttonEnter;
    public UITowerUserInfo      owerInfo;
    public UITowerUserInfo      enemyInfo;

    TowerData.Data              towerData;
    /// <summary>
    /// Holds only the hero IDs of the saved tower team, at most admitted_soldier_number of them;
    /// rebuilt by SetData and read by the enter button.
    /// </summary>
    List<HeroStat>              allylist = new List<HeroStat>();

    void Start()
    {
        buttonTeam.onClick.AddListener(() =>
        {
            OpenTeam();
        });

        buttonEnter.onClick.AddListener(() =>
        {
            // Counts team heroes the current floor accepts through isUseHero; when the own info
            // reports no selectable icons the count stays 0 and entry is refused with message
            // 42002.
            int value = 0;
            if (owerInfo.selectCount != 0)
            {
                for (int i = allylist.Count - 1; i > -1; i--)
                {
                    HeroData.Data           data    = HeroData.i.GetData(allylist[i].ID);
                    TowerData.Data          tdata   = TowerData.i.GetTower(MonoSingleton<UserDataManager>.i.TOWER_NOW_ID, MonoSingleton<UserDataManager>.i.tower_idx);
                    if (tdata.isUseHero(data))
                    {
                        value++;
                    }
                }
            }

            if (value == 0)
            {
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(42002), (type) =>
                {
                    MonoSingleton<PopupManager>.i.BackPopup();
                });
                return;
            }

            // With no tickets left, entry needs an ad; when ads are disabled there is no way in
            // and only a notice is shown.
            if (MonoSingleton<UserDataManager>.i.TOWER_ENTER_NUM <= 0)
            {
                if (MonoSingleton<ConfigManager>.i.NO_ADS)
                {
                    UIPopup_Button.ShowButtonOk(StringManager.GetMsg(46203), (type) =>
                    {
                        MonoSingleton<PopupManager>.i.BackPopup();
                    });
                    return;
                }
                else
                {
                    UIPopup_Button_Ads.ShowButtonAds(StringManager.GetMsg(42004), (type) =>
                    {
                        // Pops the ad prompt first; the ad is only played if the player answered
                        // OK.
                        MonoSingleton<PopupManager>.i.BackPopup();

                        if (type == UIPopup_Button.BUTTON_TYPE.OK)
                        {
                            // 광고 준비 성공
                            MonoSingleton<UnityAdsManager>.i.ShowAd(result =>
                            {
                                // Once the ad was watched to the end, the popup closes and the run
                                // starts; the true passed on marks this entry as paid by an ad.
                                if (result != ShowResult.Finished) return;
                                MonoSingleton<PopupManager>.i.BackPopup();
                                MonoSingleton<UserDataManager>.i.OnTowerComplete(true);

                                GSceneManager.LoadScene(GSceneManager.SCENE_TYPE.Tower, true);
                            });
                        }
                    });
                    return;
                }
            }

            // Normal entry closes this popup, calls OnTowerComplete with false, the counterpart of
            // the ad path's true, and loads the Tower scene.
            MonoSingleton<PopupManager>.i.BackPopup();
            MonoSingleton<UserDataManager>.i.OnTowerComplete(false);

            GSceneManager.LoadScene(GSceneManager.SCENE_TYPE.Tower, true);
        });

        SetData();
    }

    void OnEnable()
    {
        // OnEnable runs before Start, so a team saved in the team popup while this one is open
        // refreshes it through SetData.
        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.SELECT, SetData);
    }

    void OnDisable()
    {
        // IsInstance avoids reaching the EventManager singleton when no instance exists any more.
        if (MonoSingleton<EventManager>.IsInstance())
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.SELECT, SetData);
    }

    void SetData()
    {
        towerData           = TowerData.i.GetTower(MonoSingleton<UserDataManager>.i.TOWER_NOW_ID, MonoSingleton<UserDataManager>.i.tower_idx);
        TowerData.TowerDB tData = TowerData.i.GetTowerDB(MonoSingleton<UserDataManager>.i.TOWER_NOW_ID);

        //행성타입
        string typeStr     = towerData.GetAdmittedType();

        textTitle.text      = string.Format(StringManager.GetGUI(6600), MonoSingleton<UserDataManager>.i.TOWER_NOW_ID, typeStr);
        textEnemyTitle.text = string.Format(StringManager.GetGUI(6603), MonoSingleton<UserDataManager>.i.TOWER_NOW_ID);
        textTiket.text      = string.Format(StringManager.GetGUI(6602), MonoSingleton<UserDataManager>.i.TOWER_ENTER_NUM, Local_Info.TOWER_ENTER_MAX);

        SpriteAtlas atlas   = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        // The reward icon name is looked up by string id 200 plus the reward type, e.g.
        // REWARD_TYPE 3 uses GetImg(203).
        imageReward.sprite  = atlas.GetSprite(StringManager.GetImg(200 + tData.REWARD_TYPE));
        textReward.text     = tData.REWARD_VALUE.ToString();

        // Copies the saved team in order and stops once admitted_soldier_number heroes are taken,
        // e.g. with 5 saved and 3 admitted only the first 3 appear.
        allylist.Clear();
        foreach (var item in MonoSingleton<HeroManager>.i.towerList)
        {
            HeroStat hStat  = new HeroStat();
            hStat.ID        = item.ID;
            allylist.Add(hStat);

            if (allylist.Count >= towerData.admitted_soldier_number)
                break;
        }

        // Clicking any own hero icon opens the team popup.
        owerInfo.SetDate(allylist, towerData.admitted_soldier_number, towerData.admitted_ban_type, () => { OpenTeam(); });

        List<HeroStat> elist = new List<HeroStat>();

        StageData.DeployData deploy = StageData.i.GetDeployData(towerData.reference_deploy);
        if (deploy != null)
        {
            foreach (int id in deploy.monsters_ID)
            {
                HeroStat hStat  = new HeroStat();
                hStat.ID        = id;
                elist.Add(hStat);
            }
        }
        // Without deploy data the enemy view gets an empty list and a count of 0.
        enemyInfo.SetDate(elist, (deploy != null) ? deploy.monsters_ID.Length : 0);
    }

    void OpenTeam()
    {
        MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_TOWER_TEAM);
    }
}
