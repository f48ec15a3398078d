/*
 * Gives lazy access to the MapManager on the same GameObject, caching it after the first lookup.
 */
using UnityEngine;

public class Map_Setting_Manager : MonoBehaviour
{
    private MapManager _mgr;

    public MapManager manager
    {
        get
        {
            if (_mgr == null)
            {
                _mgr = GetComponent<MapManager>();
            }
            return _mgr;
        }
    }

    private void Start()
    {
    }
}
