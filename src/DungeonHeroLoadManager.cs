/*
 * Loads heroes for a dungeon run: any hero whose tribe bits overlap the dungeon's tribe mask is
 * skipped, and the rest are copied at level 1 and created without buff updates.
 */
using UnityEngine;

public class DungeonHeroLoadManager : HeroLoadManager
{
    public override void Load()
    {
        DungeonData.Data data = DungeonData.i.GetData(DungeonManager.dungeon_ID);

        MonoSingleton<HeroManager>.i.BastDamage = 0;

        foreach (var _stat in MonoSingleton<HeroManager>.i.heroList)
        {
            if ((data.tribe & _stat.tribe) > 0)
                continue;
            HeroStat _new_stat = new HeroStat(_stat);
            _new_stat.ukey = _stat.ukey;
            _new_stat.LEVEL = 1;
            _new_stat.UpdateStatOnlyWing();
            this.Create(_new_stat, false);

            // BastDamage ends as the highest damage among the created copies.
            if (MonoSingleton<HeroManager>.i.BastDamage < _new_stat.damage)
                MonoSingleton<HeroManager>.i.BastDamage = _new_stat.damage;
        }

    }
}
