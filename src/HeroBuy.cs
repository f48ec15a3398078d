/*
 * Serializable record of one hero shop entry, created with the default values shown.
 */
using System;
[Serializable]
public class HeroBuy
{
	public int index = 1;

	public int ID = 10101;

	public int count = 3;

	public int max = 3;

	public MONEY_TYPE money_type;

	public int result;

	public int cash;

	public int wing;

	public int STAR = 1;

	public int ads = 1;
}
