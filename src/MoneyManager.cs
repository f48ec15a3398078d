/*
 * Keeps the balance of each money type as a CustomBigInteger, with a parallel double cache for
 * quick comparisons. Init creates zero balances and then loads them from a per-account JSON save
 * through GSaveManager. A first run with no save gets starting balances, which are saved at once.
 * Every change schedules a Save through EventManager, and the balances are also saved when the app
 * quits or loses focus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
class MoneyStat
{
	public MONEY_TYPE type;
	/// <summary>
	/// The amount is stored as text so values beyond the double range survive JsonUtility.
	/// </summary>
	public string money;
}

class MoneyData
{
	public List<MoneyStat> moneyList = new List<MoneyStat>();
}

public class MoneyManager : MonoSingleton<MoneyManager> {
	// 돈
	CustomBigInteger[] moneys = new CustomBigInteger[(int)MONEY_TYPE.MAX];
	double[] doubles = new double[(int)MONEY_TYPE.MAX];

	
	public override void Init() {
		for (int i = 0; i < moneys.Length; i++)
		{
			// Zero balances come first, so money types missing from the save still have an object
			// to work on.
			moneys[i] = new CustomBigInteger(0);
		}

		Load();
	}

	// Use this for initialization
	void Start () {
	}

	void OnApplicationQuit()
	{
		Save();
		GSaveManager.Sync();
	}

	void OnApplicationFocus(bool hasFocus)
	{
		if (!hasFocus)
		{
			Save();
			GSaveManager.Sync();
		}
	}

	string saveTag
	{
		get
		{
			return "MoneyData_" + MonoSingleton<UserDataManager>.i.ACC_UKEY;
		}
	}
	void Load()
	{
		Debug.Log("MoneyManager.Load()");
		if (GSaveManager.HasKey(saveTag))
		{
			string jsonData = GSaveManager.GetString(saveTag);
			MoneyData load = JsonUtility.FromJson<MoneyData>(jsonData);
			if (load != null && load.moneyList != null)
			{
				foreach (MoneyStat stat in load.moneyList)
				{
					moneys[(int)stat.type] = new CustomBigInteger(stat.money);
					// Negative loaded balances are clamped to zero before the double cache is
					// filled.
					if (moneys[(int)stat.type] < 0)
					{
						moneys[(int)stat.type].SetDouble(0);
					}
					doubles[(int)stat.type] = moneys[(int)stat.type].DoubleValue();
				}
			}
		}
		else
		{
			// With no save key, the starting balances are set and written at once, so the next
			// launch takes the load path.
			SetMoney(MONEY_TYPE.GOLD, 10);
			SetMoney(MONEY_TYPE.GEM, 5000);
			SetMoney(MONEY_TYPE.MEDAL, 20000);
			Save();
		}
	}

	public void Save()
	{
		MoneyData save = new MoneyData();

		for (int i = 0; i < moneys.Length; i++)
		{
			// Null entries are skipped, so that type is missing from the save.
			if (moneys[i] == null)
			{
				continue;
			}
			
			MoneyStat stat = new MoneyStat();
			stat.type = (MONEY_TYPE)i;
			stat.money = moneys[i].ToString();

			save.moneyList.Add(stat);
		}
		
		string jsonData = JsonUtility.ToJson(save);
		GSaveManager.SetString(saveTag, jsonData);
	}

	// Money
	public bool Check_Money( MONEY_TYPE type, double value, bool bPopup = false )
	{
		bool result = IsMoneyValue( type, value );
		if ( bPopup && result == false ) {
			int msg = 0 ;
			switch (type) {
				case MONEY_TYPE.GEM:
				case MONEY_TYPE.RUBY:
				case MONEY_TYPE.MEDAL:
					// The message id is a fixed base plus the money type's value; types other than
					// GEM, RUBY and MEDAL show no popup and only return false.
					msg = 20010 + (int)type ;
					break ;
			}
			if ( msg != 0 ) {
				bool useCash = false ;
				switch (type) {
					case MONEY_TYPE.GEM:
					case MONEY_TYPE.RUBY:
						useCash = true ;
						break ;
				}

				if ( useCash ) {
					UIPopup_Button_Low_Cash.ShowButtonLowCash( StringManager.GetMsg(msg), type, ( UIPopup_Button.BUTTON_TYPE bt ) => {
						MonoSingleton<PopupManager>.i.AllClose() ;
						// Only the left A button on the cash popup opens the cash shop; all
						// buttons close every popup.
						if ( bt == UIPopup_Button.BUTTON_TYPE.BUTTON_LEFT_A ) {
							MonoSingleton<UIPopupMain>.i.MoveShop(UIShop.ShopMenu.cash) ;
						}
					}) ;
				} else {
					UIPopup_Button.ShowButtonOk( StringManager.GetMsg( msg ), ( UIPopup_Button.BUTTON_TYPE msg0 ) => {
						MonoSingleton<PopupManager>.i.BackPopup() ;
					}) ;
				}
			}
		}
		return result ;
	}
	public bool IsMoneyValue( MONEY_TYPE type, double value )
	{
		// The comparison uses the double cache, so it has double precision, not the exact
		// big-integer value.
		return GetDouble(type) >= value;
	}
	public double GetDouble( MONEY_TYPE type )
	{
		return doubles[(int)type];
	}

	public void SetMoney( MONEY_TYPE type, double value )
	{
		doubles[(int)type] = value;
		moneys[(int)type].SetDouble(value);

		if (MonoSingleton<EventManager>.IsInstance())
		{
			// Passes Save as the callback to EventManager.OnEventTimer instead of writing now;
			// with no EventManager instance nothing is scheduled, and the change is only written
			// by a later Save.
			MonoSingleton<EventManager>.i.OnEventTimer(0, 1.0f, Save);
		}
	}
	
	public void SetMoney(MONEY_TYPE type, string value)
	{
		// Replaces the stored object instead of changing it, then rebuilds the cache from the
		// parsed value.
		moneys[(int)type] = new CustomBigInteger(value);
		doubles[(int)type] = moneys[(int)type].DoubleValue();

		if (MonoSingleton<EventManager>.IsInstance())
		{
			MonoSingleton<EventManager>.i.OnEventTimer(0, 1.0f, Save);
		}
	}

	public void PluseMoney( MONEY_TYPE type, double value )
	{
		moneys[(int)type].Pluses(value);
		doubles[(int)type] = moneys[(int)type].DoubleValue();

		if (MonoSingleton<EventManager>.IsInstance())
		{
			MonoSingleton<EventManager>.i.OnEventTimer(0, 1.0f, Save);
		}
	}
	
	public void MinusMoney(MONEY_TYPE type, double value)
	{
		moneys[(int)type].Minus(value);
		doubles[(int)type] = moneys[(int)type].DoubleValue();

		if (MonoSingleton<EventManager>.IsInstance())
		{
			MonoSingleton<EventManager>.i.OnEventTimer(0, 1.0f, Save);
		}
	}
	
	public string GetStringA( MONEY_TYPE type )
	{
		// Formats via the double value through CustomDouble, whereas GetStringBig returns the full
		// big-integer text.
		CustomDouble d = new CustomDouble(moneys[(int)type].DoubleValue() );
		return d.toString;
	}
	
	public string GetStringBig( MONEY_TYPE type )
	{
		return moneys[(int)type].ToString();
	}
}
