/*
 * Serializable record pairing ukey and Key with a list of hero IDs, initially empty.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class HeroEvolutionStat
{
	public string ukey;

	public int Key;

	public List<int> heroID = new List<int>();
}
