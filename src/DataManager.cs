/*
 * Creates the singleton from a prefab when none exists, then keeps it alive across scene loads.
 */
using UnityEngine;

public class DataManager : MonoSingleton<DataManager>
{
	static public void InitData()
	{
		if( MonoSingleton<DataManager>.IsInstance()== false)
		{
			GResourceLoad.Create_Object( GResourcePath.Resource_Prefab_Path, "DataManager");
		}
	}

	public override void Init()
	{
		DontDestroyOnLoad(gameObject);
	}
}
