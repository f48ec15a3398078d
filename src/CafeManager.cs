/// <summary>
/// A singleton with no state or behaviour; Init does nothing.
/// </summary>
public class CafeManager : MonoSingleton<CafeManager> {
	// Use this for initialization
	void Start () {

    }

    public override void Init()
    {
   
    }


}
