/*
 * Fills the user info popup once, from Start. It shows a portrait for the user's tribe, a
 * tribe-specific title, the level, and stat lines built from UserDataManager and SystemManager's
 * rebornLevelStat. Every text is a StringManager entry looked up by numeric key and formatted with
 * current values. Nothing refreshes after Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.EventSystems;
using System.Text;

public class UIPopupUserInfo : MonoBehaviour
{
	public Image imageHero;
	public Text textLevel;

	public Text textStat1;
	public Text textStat2;
	public Text textStat3;

    public Text textName1;
    public Text textName2;

    public Text TextOk;
	// Use this for initialization
	void Start ()
	{
		SetData ();
	}

	void SetData ()
	{
		SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas> (GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
		TextOk.text = StringManager.GetGUI (100);
		// The portrait key is 10200 plus the integer value of the tribe enum.
		imageHero.sprite = atlas.GetSprite (StringManager.GetImg (10200 + (int)MonoSingleton<UserDataManager>.i.tribe));

        StringBuilder msg = new StringBuilder();

        // Each of the four tribes has its own title key. Any other tribe leaves the prefix empty,
        // so only the space and text 40041 remain.
        if (MonoSingleton<UserDataManager>.i.tribe == CHARACTER_TRIBE.HUMAN) {
            msg.Append(StringManager.GetGUI(40032));
        } else if (MonoSingleton<UserDataManager>.i.tribe == CHARACTER_TRIBE.DEMON) {
            msg.Append(StringManager.GetGUI(40031));
        } else if (MonoSingleton<UserDataManager>.i.tribe == CHARACTER_TRIBE.UNDEAD) {
            msg.Append(StringManager.GetGUI(40029));
        } else if (MonoSingleton<UserDataManager>.i.tribe == CHARACTER_TRIBE.FURRY) {
            msg.Append(StringManager.GetGUI(40030));
        }
        msg.Append(" ");
        msg.Append(StringManager.GetGUI(40041));

        textName1.text = msg.ToString();
        textName2.text = StringManager.GetGUI(40033);

        TextOk.text = StringManager.GetGUI(100);

		textLevel.text = MonoSingleton<UserDataManager>.i.level.ToString ();

        double buff = MonoSingleton<SystemManager>.i.rebornLevelStat.hero_attack_buff;

        // Each tribe uses three consecutive GUI keys starting at 7019. tribe_index 1 gives
        // 7019–7021 and index 2 gives 7022–7024. The pre-increments below step through the three
        // keys in order.
        int str_id = 7019 + (MonoSingleton<UserDataManager>.i.tribe_index - 1) * 3;

        textStat1.text = string.Format (StringManager.GetGUI (str_id), buff);
		textStat2.text = string.Format (StringManager.GetGUI (++str_id), MonoSingleton<SystemManager>.i.rebornLevelStat.hero_attack_buff);
		textStat2.text += "\n" + string.Format (StringManager.GetGUI (++str_id), MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff);
		
		// textStat3 stacks level, revive count, big_accrue_wing and gold buff, one per line.
		string msg1 = string.Format (StringManager.GetGUI (7013), MonoSingleton<UserDataManager>.i.level);
		msg1 += "\n" + string.Format (StringManager.GetGUI (7014), MonoSingleton<UserDataManager>.i.revive_num);
        msg1 += "\n" + string.Format(StringManager.GetGUI(7016), MonoSingleton<UserDataManager>.i.big_accrue_wing.ToString());
        msg1 += "\n" + string.Format(StringManager.GetGUI(7017), MonoSingleton<SystemManager>.i.rebornLevelStat.gold_buff);

        textStat3.text = msg1;
        textLevel.text = MonoSingleton<UserDataManager>.i.level.ToString();
	}
}
