// Part of the stand-in for the game's server: what it reads from the game's tables in AssetData/table
// (tab-separated, header rows first, the same files the client loads). Missing tables fall back to small id ranges.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GameServer
{
    public class Tables
    {
        public class Hero { public int ID, Base, Tribe, Star, EquipMedal = -1, BuyGem = -1; }
        public class Relic { public int ID, Star; public string[] Equip = { }, Enchant = { }; } // "MATERIAL,count" pairs
        public class Mission { public int Key, Index, Type; public int[] RewardType = new int[2], RewardValue = new int[2]; }
        public class ShopRow { public int Key, Export, Category, ItemType, ItemIndex, LevelMax, CashType, Cash, Grow; public string OrderId = ""; }
        public class Product { public string OrderId, ProductId; public int Type, Amount, Limit; }    // ShopDB: TYPE 3 monthly

        public List<Hero> Heroes = new List<Hero>();
        public List<Relic> Relics = new List<Relic>();
        public List<int> SkillIds;                                                 // block skills (SkillData, SkillLevelDB)
        public Dictionary<int, int[]> SkillCash = new Dictionary<int, int[]>();   // skill id -> level prices, last = equip price
        public List<Mission> Missions = new List<Mission>();
        public List<ShopRow> Shop = new List<ShopRow>();
        public List<Product> Products = new List<Product>();
        public Dictionary<int, int[]> HeroUpgrade = new Dictionary<int, int[]>(); // star -> ruby, refresh gem
        public Dictionary<int, int> DungeonMaterial = new Dictionary<int, int>(); // dungeon id -> MATERIAL_TYPE
        public List<int[]> TowerReward = new List<int[]>();                     // min, max, money type, value
        public List<int> TowerKeys = new List<int>();
        public List<int> Leagues;                                                 // the PVP leagues (PVPRewardDB)
        public List<int[]> GuildLevels = new List<int[]>();                     // max exp, attend money type, attend count
        public Dictionary<int, int[]> QuestAuto = new Dictionary<int, int[]>();    // quest id -> money type, price

        public Tables(string assetData)
        {
            string dir = assetData == null ? null : Path.Combine(assetData, "table");
            foreach (string[] r in Rows(dir, "HeroData", 1, 60))
                Heroes.Add(new Hero { ID = I(r[0]), Base = I(r[4]), Tribe = I(r[13]), Star = I(r[14]) });
            Heroes.RemoveAll(h => h.Tribe == 0 || h.ID >= 100000);     // monsters are rows of the same table
            foreach (string[] r in Rows(dir, "HeroDB", 1, 6))
            {
                Hero h = Heroes.Find(x => x.ID == I(r[0]));
                if (h != null) { h.BuyGem = I(r[2]); h.EquipMedal = I(r[3]); }
            }
            if (Heroes.Count == 0)
                for (int star = 1; star <= 5; star++)
                    for (int tribe = 1; tribe <= 4; tribe++)
                        Heroes.Add(new Hero { ID = 10000 + star * 100 + tribe, Base = 10000 + tribe, Tribe = tribe, Star = star });

            foreach (string[] r in Rows(dir, "relic_data", 2, 15))
                Relics.Add(new Relic { ID = I(r[0]), Star = I(r[6]) });
            foreach (string[] r in Rows(dir, "RelicsDB", 1, 9))
            {
                Relic x = Relics.Find(y => y.ID == I(r[0]));
                if (x != null) { x.Equip = new[] { r[1] + "," + r[2], r[3] + "," + r[4] }; x.Enchant = new[] { r[5] + "," + r[6], r[7] + "," + r[8] }; }
            }
            if (Relics.Count == 0)
                for (int id = 1; id <= 20; id++) Relics.Add(new Relic { ID = id, Star = (id - 1) / 4 + 1 });

            foreach (string[] r in Rows(dir, "SkillLevelDB", 1, 4))
                SkillCash[I(r[0])] = r[2].Split('|').Select(I).Concat(new[] { I(r[3]) }).ToArray();
            SkillIds = Rows(dir, "SkillData", 1, 5).Select(r => I(r[0])).Concat(SkillCash.Keys).Distinct().OrderBy(i => i).ToList();
            if (SkillIds.Count == 0) SkillIds = Enumerable.Range(1, 6).ToList();
            foreach (string[] r in Rows(dir, "mission", 2, 11))
                Missions.Add(new Mission { Key = I(r[0]), Index = I(r[3]), Type = I(r[5]), RewardType = new[] { I(r[7]), I(r[9]) }, RewardValue = new[] { I(r[8]), I(r[10]) } });
            foreach (string[] r in Rows(dir, "shop", 2, 17))
                Shop.Add(new ShopRow { Key = I(r[0]), Export = I(r[3]), Category = I(r[7]), ItemType = I(r[8]), ItemIndex = I(r[9]), LevelMax = I(r[13]), CashType = I(r[14]), Cash = I(r[15]), Grow = I(r[16]), OrderId = r.Length > 17 ? r[17] : "" });
            foreach (string[] r in Rows(dir, "ShopDB", 1, 7))
                Products.Add(new Product { OrderId = r[1], ProductId = r[2], Type = I(r[4]), Amount = I(r[5]), Limit = I(r[6]) });
            foreach (string[] r in Rows(dir, "HeroUpgradeDB", 1, 4))
            {
                int star = Array.FindIndex(new[] { "ONE", "TWO", "THREE", "FOUR", "FIVE" }, s => r[0].ToUpperInvariant().Contains(s)) + 1;
                if (star > 0) HeroUpgrade[star] = new[] { I(r[1]), I(r[3]) };
            }
            foreach (string[] r in Rows(dir, "DungeonData", 1, 7))
                DungeonMaterial[I(r[0])] = I(r[4]);
            foreach (string[] r in Rows(dir, "towerDB", 1, 5))
                TowerReward.Add(new[] { I(r[1]), I(r[2]), r[3].Contains("다이아") ? 1 : r[3].Contains("루비") ? 3 : 0, I(r[4]) });
            foreach (string[] r in Rows(dir, "challenge_tower", 2, 8))
                if (!TowerKeys.Contains(I(r[1]))) TowerKeys.Add(I(r[1]));
            if (TowerKeys.Count == 0) TowerKeys.AddRange(Enumerable.Range(1, 10));
            Leagues = Rows(dir, "PVPRewardDB", 1, 5).Select(r => I(r[0])).Distinct().OrderBy(i => i).ToList();
            if (Leagues.Count == 0) Leagues = new List<int> { 1, 2, 3 };
            foreach (string[] r in Rows(dir, "QuestData", 1, 14))
                QuestAuto[I(r[0])] = new[] { I(r[12]), I(r[13]) };
            foreach (string[] r in Rows(dir, "Guild_level_up_data", 2, 5))
                GuildLevels.Add(new[] { I(r[1]), I(r[3]), I(r[4]) });
        }

        public Hero GetHero(int id) { return Heroes.Find(h => h.ID == id); }
        public Relic GetRelic(int id) { return Relics.Find(r => r.ID == id); }

        static int I(string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
        }

        // The data rows of a table, tab-separated as the client's LoadStringScript reads them; rows with fewer than
        // min cells or an empty first cell are left out. A file is found by its name with or without extension.
        static IEnumerable<string[]> Rows(string dir, string name, int headers, int min)
        {
            if (dir == null || !Directory.Exists(dir)) yield break;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase)
                                                                   || string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
            if (file == null) yield break;
            string[] lines = File.ReadAllText(file).TrimStart('\uFEFF').Replace("\r", "").Split('\n');
            foreach (string line in lines.Skip(headers))
            {
                string[] cells = line.Split('\t');
                if (cells.Length >= min && cells[0].Length > 0) yield return cells;
            }
        }
    }
}
