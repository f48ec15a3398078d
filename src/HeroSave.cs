/*
 * Serializable container for hero save data: a change time, a slot count defaulting to 4, and
 * lists of the hero record types, each empty when created.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class HeroSave
{
	public long changTime;

	public int HERO_SLOT_NUM = 4;

	public List<HeroStat> heroList = new List<HeroStat>();

	public List<HeroInven> heroInvenList = new List<HeroInven>();

	public List<HeroBuy> heroShopList = new List<HeroBuy>();

	public List<HeroEvolutionStat> heroEvolution = new List<HeroEvolutionStat>();

	public List<HeroPvp> heroPvpList = new List<HeroPvp>();

	/// <summary>
	/// Uses the same HeroPvp record type as heroPvpList.
	/// </summary>
	public List<HeroPvp> towerList = new List<HeroPvp>();
}
