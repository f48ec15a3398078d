/*
 * Invokes actionTouch when the object is clicked, unless PopupManager.mouseOn is set.
 */
using UnityEngine;


public class Character_Touch : MonoBehaviour
{
	public System.Action actionTouch = () => { };

	void Start()
	{
		
	}

	void OnMouseDown()
	{
		if (PopupManager.mouseOn)
			return;

		actionTouch?.Invoke();
    }
}
