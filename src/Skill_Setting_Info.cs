using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The options of a skill object (a unit's skill file or a block-skill effect).
/// </summary>
public class Skill_Setting_Info : MonoBehaviour
{
    public List<Skill_Option_Data> optionList = new List<Skill_Option_Data>();
}
