using UnityEngine;

/// <summary>
/// Holds a callback run when the fade finishes; it defaults to a no-op.
/// </summary>
public class UIPopup_Fade : MonoBehaviour
{

	private System.Action actionComplete = () => { return; };

#pragma warning disable 414

	void Awake()
	{
		
	}

	// Start is called before the first frame update
	void Start()
	{
		
	}

	public void ActionComplete(System.Action action)
	{
		actionComplete = action;
	}

	public void OnComplete()
	{
		actionComplete();
	}
}
