using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A block skill fired from the skill bar (UISkillManager): it takes its options from the effect's template and,
/// the frame after it is placed, applies them to every living enemy through Character_Skill.SetData.
/// </summary>
public class Skill_Active : MonoBehaviour
{
    [HideInInspector]
    public Skill_Setting_Info skill_setting;
    [HideInInspector]
    public double skill_value;      // combo bonus; 0 for none
    [HideInInspector]
    public int skill_ID;

    /// <summary>
    /// Gives the pooled copy fresh copies of the template's options, since applying a skill changes its options.
    /// The link count is already part of the effect's name (EFFECT_count), so count changes nothing here.
    /// </summary>
    public void SetSetting(Skill_Setting_Info org, Skill_Setting_Info target, int count)
    {
        if (target == null)
            target = gameObject.AddComponent<Skill_Setting_Info>();

        target.optionList = new List<Skill_Option_Data>();
        foreach (Skill_Option_Data option in org.optionList)
            target.optionList.Add(new Skill_Option_Data(option));

        skill_setting = target;

        if (gameObject.activeInHierarchy)
            StartCoroutine(coroutineHit());
    }

    IEnumerator coroutineHit()
    {
        yield return null;

        if (!MonoSingleton<CharacterManager>.IsInstance())
            yield break;

        foreach (Character_Machine machine in MonoSingleton<CharacterManager>.i.enemys.ToArray())
        {
            if (machine == null || machine.isDeath)
                continue;

            if (GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Dungeon))
                machine.char_skill.SetData(this, null, MonoSingleton<MapManager>.i.dungeonStage);
            else if (GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Main))
                machine.char_skill.SetData(this, null, MonoSingleton<MapManager>.i.worldData);
            else
                machine.char_skill.SetData(this, null);
        }
    }
}
