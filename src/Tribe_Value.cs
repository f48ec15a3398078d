/*
 * Parses a tribe-by-tribe grid of integers from a text table into the static instance i and
 * returns the value for a pair of tribes. Call Load before using i. Clear empties the data and
 * sets i back to null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Tribe_Value : TableData {
	public static Tribe_Value i = null;

	public Dictionary<CHARACTER_TRIBE, Data> datas = new Dictionary<CHARACTER_TRIBE, Data>();

	public Tribe_Value() 
		: base() {
		LoadFile(GResourcePath.Table_Path, "Tribe_Value");
	}

	public static void Load() {
		i = new Tribe_Value();
	}

	public static void Clear() {
		if(i!=null && i.datas!=null) {
			IList<Data> vals = new List<Data>( i.datas.Values );
			for( int n = vals.Count - 1; n > -1; --n) {	
				vals[n].values.Clear();
			}

			i.datas.Clear();
		}
		i = null;
	}

	public override void Load(string text) {
		try {
			_load.LoadStringScript ss = new _load.LoadStringScript(text);

			if(ss.IsLoad()) {
				string[] strs = null;

				CHARACTER_TRIBE[] Tribes = null;

				// This local i hides the static field i for the rest of the method and is used as
				// the cell index.
				int i;

				i = 0;
				// The header's first cell is skipped and each later cell names a column tribe, so
				// header cells X, A, B give the columns A and B.
				if(ss.ReadLine(ref strs)) {
					Tribes = new CHARACTER_TRIBE[strs.Length - 1];

					i++;

					for(int n = 0;n <Tribes.Length; ++n) {
						Tribes[n] = (CHARACTER_TRIBE)Enum.Parse( typeof(CHARACTER_TRIBE), strs[i]);
						i++;
					}
				}

				if(Tribes!=null) {
					// A row with cells A, 100, 150 stores A → {A:100, B:150}. A duplicate or short
					// row throws, and loading stops at that row.
					while(ss.ReadLine(ref strs)){
						i = 0;
						Data data = new Data();

						string temp = strs[i++];
						CHARACTER_TRIBE ele = (CHARACTER_TRIBE)Enum.Parse(typeof(CHARACTER_TRIBE), temp);

						for(int n = 0; n < Tribes.Length; ++n) {
							data.values.Add(Tribes[n], int.Parse(strs[i++]));
						}

						datas.Add(ele, data);
					}
				}
			}
		} catch (Exception ex) {
			LogManager.Log("Tribe_Value.Load error = " + ex.Message);
		}
	}

	/// <summary>
	/// Returns 100 when att has no row or def has no column in that row.
	/// </summary>
	public int getValue(CHARACTER_TRIBE att, CHARACTER_TRIBE def ) {
		int result = 100;

		if(datas.ContainsKey(att)) {
			Data data = datas[att];

			if( data.values.ContainsKey(def)) {
				result = data.values[def];
			}
		}

		return result;
	}

	public class Data{
		public Dictionary<CHARACTER_TRIBE, int> values = new Dictionary<CHARACTER_TRIBE, int>();
	}
}
