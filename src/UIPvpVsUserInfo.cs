/*
 * One side of the PVP versus panel. SetData draws the player from UserDataManager and the league's
 * PVP hero list; SetPVPDate draws the opponent from rank_info and HeroManager.enemyPvpList. Both
 * fill the child hero icons in order, hide the unused ones, and build a three-line stat text from
 * the same GUI formats.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIPvpVsUserInfo : MonoBehaviour
{
    public Image imageIcon = null;

    public Text textName = null;
    public Text textStat = null;
    public Text textWing = null;

    UIHeroIcon[] heros = new UIHeroIcon[0];

    void Awake()
    {
        // Without includeInactive, icons that are inactive at Awake are not collected and are
        // never used.
        heros = GetComponentsInChildren<UIHeroIcon>();
    }

    void Start()
    {

    }

    public void SetData(int league)
    {
        var info = MonoSingleton<UserDataManager>.i.rank_info;

        var list = MonoSingleton<HeroManager>.i.GetHeroPVPList(league);
        int idx = 0;
        foreach (var hero in list)
        {
            // Heroes beyond the number of icons are dropped.
            if (idx >= heros.Length) break;

            if (heros[idx].gameObject.activeInHierarchy == false)
                heros[idx].gameObject.SetActive(true);

            heros[idx].SetData(hero.ID, hero.LEVEL);
            idx++;
        }

        for (; idx < heros.Length; ++idx)
        {
            heros[idx].gameObject.SetActive(false);
        }

        var atlas_main = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");

        // The sprite key is 300 plus the tribe's integer value.
        imageIcon.sprite = atlas_main.GetSprite(StringManager.GetImg(300 + (int)MonoSingleton<UserDataManager>.i.tribe));
        textName.text = MonoSingleton<UserDataManager>.i.ACC_NICK;

        string stat = string.Format(StringManager.GetGUI(6005), info.USER_RANK, info.USER_RANK_PER);

        // The newline is prepended to the format string, so each stat starts on its own line.
        stat += (string.Format("\n" + StringManager.GetGUI(6006), info.USER_POINT));
        // Format arguments are games played, wins and losses.
        stat += (string.Format("\n" + StringManager.GetGUI(6007), info.USER_PLAY_TOTAL, info.USER_WIN, info.USER_LOSE));

        textStat.text = stat;
        textWing.text = MonoSingleton<UserDataManager>.i.big_accrue_wing.ToString();
    }

    public void SetPVPDate()
    {
        var info = MonoSingleton<UserDataManager>.i.rank_info;

        int idx = 0;

        foreach (var enemy in MonoSingleton<HeroManager>.i.enemyPvpList)
        {
            if (idx >= heros.Length) break;

            if (heros[idx].gameObject.activeInHierarchy == false)
                heros[idx].gameObject.SetActive(true);

            heros[idx].SetData(enemy.ID, enemy.LEVEL);
            idx++;
        }

        for (; idx < heros.Length; ++idx)
        {
            heros[idx].gameObject.SetActive(false);
        }

        var atlas_main = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");

        // Subtraction binds tighter than shift, so this is 1 << (PVP_REVIVE_HERO - 1). For
        // example, 3 gives 4 and the sprite key 304.
        CHARACTER_TRIBE revive = (CHARACTER_TRIBE)((int)1 << info.PVP_REVIVE_HERO - 1);

        imageIcon.sprite = atlas_main.GetSprite(StringManager.GetImg(300 + (int)revive));
        textName.text = info.PVP_USER_NICK;

        string stat = string.Format(StringManager.GetGUI(6005), info.PVP_USER_RANK, info.PVP_USER_RANK_PER);

        stat += (string.Format("\n" + StringManager.GetGUI(6006), info.PVP_USER_POINT));
        // For the opponent, games played is computed as wins plus losses.
        stat += (string.Format("\n" + StringManager.GetGUI(6007), info.PVP_USER_WIN + info.PVP_USER_LOSE, info.PVP_USER_WIN, info.PVP_USER_LOSE));

        textStat.text = stat;
        // The medal count is shown exactly as the server sent it, with no number formatting.
        textWing.text = info.PVP_USER_ACCRUE_MEDAL;
    }
}
