/*
 * Holds the base character data on the prefab and finds the owning Character_Machine among its
 * parents on first access. Character_Machine reads data_info here to pick the machine type, set
 * the scale and reset the camp.
 */
using UnityEngine;

public class Character_Setting_Info : MonoBehaviour
{
    private Character_Machine _machine      = null;
    [HideInInspector]
    public  Character_Data_Info data_info   = new Character_Data_Info();
    public Character_Machine char_machine {
        get {
            if( _machine == null ) {
                _machine = GetComponentInParent<Character_Machine>();
            }
            return _machine;
        }
    }
    private void Start() {
    }

    private void Update() {
    }
}
