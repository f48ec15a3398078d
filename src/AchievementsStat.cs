/*
 * Serializable record pairing an achievement key with its reward flag.
 */
using System;

[Serializable]
public class AchievementsStat
{
    public int key;
    public bool reward;
}
