/*
 * Pairs a SKILL_TYPE with an integer sub_type, both set by the constructor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SkillOptionData
{
    public SKILL_TYPE skill_type;
    public int sub_type;
    public SkillOptionData(SKILL_TYPE type, int sub)
    {
        skill_type = type;
        sub_type = sub;
    }
}
