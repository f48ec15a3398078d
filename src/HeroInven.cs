/*
 * Serializable inventory record; ID and BASE_ID default to 10101, STAR to 1.
 */
using System;
[Serializable]
public class HeroInven
{
	public string ukey = string.Empty;

	public int ID = 10101;

	public int BASE_ID = 10101;

	public int STAR = 1;
}
