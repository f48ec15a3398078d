/*
 * Serializable hero record with league, ukey, ID, LEVEL, and a string WING.
 */
using System;
[Serializable]
public class HeroPvp
{
	public int league;

	public string ukey;

	public int ID;

	public int LEVEL;

	public string WING;
}
