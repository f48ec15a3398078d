/*
 * Shows material counts and the gem count, refreshing them once started and again on each MONEY
 * event while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMaterialInfo : MonoBehaviour {

    public Text[] textMaterials;
    public Text textCase;
    
    void Start () {

        // On first activation OnEnable runs before Start, while bstart is still false, so Start
        // sets the flag and calls it itself; later enables register directly.
        bstart = true;
        OnEnable();
    }
	
    bool bstart;
    void OnEnable()
    {
        if (bstart == false)
            return;

        EventManager.i.AddEvent(EventManager.EVENT_ACTION.MONEY, UpdateStat);
        UpdateStat();
    }

    void OnDisable()
    {
        if (EventManager.IsInstance())
            EventManager.i.RemoveEvent(EventManager.EVENT_ACTION.MONEY, UpdateStat);
    }

    CustomDouble ct = new CustomDouble();
    public void UpdateStat()
    {
        for(int i = 0;i < textMaterials.Length;i++)
        {
            // Label index i shows material type i + 4, so the first label reads MATERIAL_TYPE
            // value 4; amounts under 10000 use thousands separators, e.g. 1234 shows as 1,234.
            double medal = MaterialManager.i.GetMaterial((MATERIAL_TYPE)(i + 4));

            ct.Set(medal);

            textMaterials[i].text = ct.value < 10000d ? string.Format("{0:#,##0}", ct.value) : ct.toString;
        }
        
        ct.Set(MoneyManager.i.GetDouble(MONEY_TYPE.GEM));
        textCase.text = ct.toString;
    }
}
