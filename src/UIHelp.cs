/*
 * Keeps its GameObject hidden by deactivating it in both Awake and Start.
 */
using UnityEngine;

public class UIHelp : MonoBehaviour
{
	public int link_ID = 1;

    void Awake ()
    {
        gameObject.SetActive (false);
    }

    void Start()
    {
        gameObject.SetActive (false);
    }
}
