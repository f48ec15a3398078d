/*
 * Stores material amounts as money entries: each material type is cast to the MONEY_TYPE with the
 * same numeric value and then read or changed through MoneyManager.
 */
using System;
using System.Collections.Generic;

[Serializable]
class MaterialSave
{
    public List<string> MaterialList = new List<string>();
}

public class MaterialManager : MonoSingleton<MaterialManager>
{
    public override void Init()
    {
    }

    void Start()
    {
    }

    public double GetMaterial(MATERIAL_TYPE type)
    {
        // Material types at or above MAX have no matching money slot and read as 0.
        if (type >= MATERIAL_TYPE.MAX)
        {
            return 0d;
        }

        // Depends on MATERIAL_TYPE values below MAX lining up with MONEY_TYPE values.
        return MoneyManager.i.GetDouble((MONEY_TYPE)type);
    }


    public void SetMaterial(MATERIAL_TYPE type, double value)
    {
        MoneyManager.i.SetMoney((MONEY_TYPE)type, value);
    }

    public void SetMaterial(MATERIAL_TYPE type, string value)
    {
        MoneyManager.i.SetMoney((MONEY_TYPE)type, value);
    }

    public void PluseMaterial(MATERIAL_TYPE type, double value)
    {
        MoneyManager.i.PluseMoney((MONEY_TYPE)type, value);
    }
    public void MinusMaterial(MATERIAL_TYPE type, double value)
    {
        MoneyManager.i.MinusMoney((MONEY_TYPE)type, value);
    }
}
