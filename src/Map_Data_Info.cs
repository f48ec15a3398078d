/*
 * Serializable map settings. The defaults are a 15 by 7.2 rect at (-7.5, 3.6), ground pair (3, 1)
 * and sky pair (6, 4).
 */
using UnityEngine;

[System.Serializable]
public class Map_Data_Info
{
    public string fileName = string.Empty;

    public string mapName = string.Empty;

    public Rect rect = new Rect(-7.5f, 3.6f, 15f, 7.2f);

    public Vector2 ground_topdown = new Vector2(3, 1);

    public Vector2 sky_topdown = new Vector2(6, 4);

    public Vector2 potal_offset_ally = new Vector2(0, 0);

    public Vector2 potal_offset_enemy = new Vector2(0, 0);

    public string bossName = "portal";
}
