/// <summary>
/// An effect a skill option shows: shown once when count is 0, otherwise count times, delay seconds apart.
/// </summary>
[System.Serializable]
public class Skill_Effect_Data
{
    public Effect_Info effect = new Effect_Info();
    public float delay;
    public int count;
}
