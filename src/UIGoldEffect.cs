/*
 * Holds empty Start and Update methods, so the component does no work.
 */
using UnityEngine;
using DG.Tweening;

public class UIGoldEffect : MonoBehaviour {

    
    void Start () {
	}
	
	void Update () {
	}
}
