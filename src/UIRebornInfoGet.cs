/*
 * Fills the reborn result panel from the current user state and the given UIPopup_Reborn. It sets
 * a tribe-specific hero image and title, the tribe's buff lines, and a summary of level, revive
 * count, wing reward, accrued wing and gold buff. The wing reward is the popup's total plus event
 * wing, adjusted by the chosen payment option.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using System.Text;

public class UIRebornInfoGet : MonoBehaviour
{
    public Image imageHero;
    public Image imageText;
    public Text textStat1;
    public Text textStat2;
    public Text textStat3;
    public Text textLevel;

    public Text textName1;
    public Text textName2;

    public Text TextOk;

    private void Start()
    {
        
    }

    public void SetData(UIPopup_Reborn popup)
    {
        SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");

        // The image string id is 10200 plus the tribe's enum value.
        imageHero.sprite = atlas.GetSprite(StringManager.GetImg(10200 + (int)MonoSingleton<UserDataManager>.i.tribe));

        StringBuilder stringBuilder = new StringBuilder();

        // A tribe outside these four adds no name, leaving only the space and the 40041 text.
        if (MonoSingleton<UserDataManager>.i.tribe == CHARACTER_TRIBE.HUMAN)
        {
            stringBuilder.Append(StringManager.GetGUI(40032));
        }
        else if (MonoSingleton<UserDataManager>.i.tribe == CHARACTER_TRIBE.DEMON)
        {
            stringBuilder.Append(StringManager.GetGUI(40031));
        }
        else if (MonoSingleton<UserDataManager>.i.tribe == CHARACTER_TRIBE.UNDEAD)
        {
            stringBuilder.Append(StringManager.GetGUI(40029));
        }
        else if (MonoSingleton<UserDataManager>.i.tribe == CHARACTER_TRIBE.FURRY)
        {
            stringBuilder.Append(StringManager.GetGUI(40030));
        }

        stringBuilder.Append(" ");
        stringBuilder.Append(StringManager.GetGUI(40041));

        textName1.text = stringBuilder.ToString();
        textName2.text = StringManager.GetGUI(40033);

        TextOk.text = StringManager.GetGUI(100);

        var r = MonoSingleton<SystemManager>.i.rebornLevelStat.hero_attack_buff;

        // Each tribe index owns three consecutive GUI strings starting at 7019, e.g. tribe_index 2
        // uses 7022, 7023 and 7024.
        int guiId = 7019 + (MonoSingleton<UserDataManager>.i.tribe_index - 1) * 3;
        textStat1.text = string.Format(StringManager.GetGUI(guiId), r);
        textStat2.text = string.Format(StringManager.GetGUI(guiId + 1), MonoSingleton<SystemManager>.i.rebornLevelStat.hero_attack_buff);
        textStat2.text += "\n" + string.Format(StringManager.GetGUI(guiId + 2), MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff);
        
        string szTemp = string.Format(StringManager.GetGUI(7013), MonoSingleton<UserDataManager>.i.level);
        szTemp += "\n" + string.Format(StringManager.GetGUI(7014), MonoSingleton<UserDataManager>.i.revive_num);
        // cash is a local copy for display, so the popup's wing fields stay unchanged.
        double cash = (popup.total_wing + popup.event_wing);
        switch (popup.Select_Cash)
        {
            case UIPopup_Reborn.REBORN_CASH.BLUE_CASH:
                // Blue cash doubles the reward, e.g. 100 total plus 20 event wing shows 240.
                cash *= 2;
                break;
            case UIPopup_Reborn.REBORN_CASH.VIEW_ADS:
                cash *= 1.3;
                // Ads multiply by 1.3, and subtracting cash % 1 drops the fraction, e.g. 15
                // becomes 19.5 and then 19.
                cash -= (cash % 1);
                break;
        }
        szTemp += "\n" + string.Format(StringManager.GetGUI(7015), cash);
        szTemp += "\n" + string.Format(StringManager.GetGUI(7016), MonoSingleton<UserDataManager>.i.big_accrue_wing.ToString());
        szTemp += "\n" + string.Format(StringManager.GetGUI(7017), MonoSingleton<SystemManager>.i.rebornLevelStat.gold_buff);

        textStat3.text = szTemp;

        textLevel.text = MonoSingleton<UserDataManager>.i.level.ToString();
    }
}
