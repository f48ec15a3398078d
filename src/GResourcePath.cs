/*
 * Holds a static table of paths. The bundle folder for each asset kind starts as AssetData under
 * Application.persistentDataPath, and Resources-relative folder names sit beside them.
 * GResourceManager indexes the subfolder arrays by enum value. Every field is a mutable static, so
 * any code may point a folder elsewhere at runtime.
 */
using UnityEngine;
using UnityEngine.U2D;


public class GResourcePath
{
    //data path
    public static string Path = Application.persistentDataPath + "/";
    /// <summary>
    /// Static initializers run in textual order, so each path must be declared after the one it
    /// builds on.
    /// </summary>
    public static string AssetData_Path = Path + "AssetData/";
    public static string AnimationAlly_Path = AssetData_Path;
    public static string Character_Path = AssetData_Path;
    public static string CharacterAlly_Path = AssetData_Path;
    public static string CharacterEnemy_Path = AssetData_Path;
    public static string Effect_Path = AssetData_Path;
    /// <summary>
    /// Has four entries, one for each EFFECT_TYPE value. Empty entries leave effects directly in
    /// Effect_Path.
    /// </summary>
    public static string[] Effects_Path = new string[4] { string.Empty, string.Empty, string.Empty, string.Empty };
    public static string Map_Path = AssetData_Path;
    public static string Stage_Path = AssetData_Path;
    public static string Table_Path = AssetData_Path;
    public static string Skill_Path = AssetData_Path;
    public static string Sound_Path = AssetData_Path;
    /// <summary>
    /// Has five entries, indexed by a sound's sound_type in GResourceManager.Load_Sound.
    /// </summary>
    public static string[] Sounds_Path = new string[5] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
    public static string QuestIcon_Path = AssetData_Path;
    public static string HeroIcon_Path = AssetData_Path;
    public static string HeroSkillIcon_Path = AssetData_Path;
    public static string ItemIcon_Path = AssetData_Path;
    public static string DungeonIcon_Path = AssetData_Path;
    public static string Img_Path = AssetData_Path;
    /// <summary>
    /// Unlike its neighbours, this is a full file path rather than a folder.
    /// </summary>
    public static string CrcFile_Path = AssetData_Path + "crc.txt";

    //resources path
    public static string Resource_Popup_Path = "UI/Popup/";
    public static string Resource_Prefab_Path = "Prefab/";
    public static string Resource_Config_Path = "Config/";

    public static string Resource_Atlas_Path = "UI/Atlas/";

    public static void Init()
    {
       
    }

    public static string AnimatorDataInfo_Path = "Assets/04_GameTool/Animator/";
}
