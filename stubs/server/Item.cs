// Part of the stand-in for the game's server: the Item/ and payment/ calls (hero and relic shops, upgrades, equipping,
// enchanting, slots, coupons, shop purchases, block skills, in-app payments). Not enough gems answers 1009, not
// enough of another currency or a request that does not fit the account's state 102.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static readonly Dictionary<string, Func<Req, object>> ItemRoutes = new Dictionary<string, Func<Req, object>>
        {
            { "Item/Get_Item_Shop_Hero_Buy_Info.aspx", HeroBuy },
            { "Item/Get_Item_Shop_Hero_Refresh_Info.aspx", HeroShopRefresh },
            { "Item/Get_Item_Shop_Hero_Recharge_Info.aspx", TicketRecharge },
            { "Item/Get_Item_Upgrade_Info.aspx", HeroUpgrade },
            { "Item/Get_Item_Upgrade_Refresh_Info.aspx", HeroUpgradeRefresh },
            { "Item/Get_Item_Inapp_Init_Info.aspx", InappInit },
            { "Item/Get_Item_Inapp_Verify_Info.aspx", InappVerify },
            { "payment/mycard/Mycard_Auth.aspx", MyCardAuth },
            { "payment/mycard/Mycard_Certifying.aspx", r => Fail(DATA_ERROR) },            // no MyCard payment is ever completed
            { "Item/Get_Item_Equip_Buy_Info.aspx", Equip },
            { "Item/Get_Item_Equip_Sell_Info.aspx", Unequip },
            { "Item/Get_Item_Enchant_Info.aspx", Enchant },
            { "Item/Get_Item_Slot_Expand_Info.aspx", SlotExpand },
            { "item/Item_Coupon_Payment.aspx", Coupon },
            { "Item/Get_Item_Shop_Buy_Info.aspx", ShopBuy },
            { "Item/Get_Item_Shop_Attribute_Buy_Info.aspx", AttributeBuy },
            { "Item/Get_Item_Shop_Honor_Buy_Info.aspx", HonorBuy },
            { "Item/Get_Block_Skill_Upgrade_Info.aspx", SkillUpgrade },
            { "Item/Get_Block_Skill_Equip_Info.aspx", SkillEquip },
            { "Item/Get_Item_Shop_Relic_Buy_Info.aspx", RelicBuy },
            { "Item/Get_Item_Shop_Relic_Refresh_Info.aspx", RelicShopRefresh },
        };

        static int Star(Req r, Item i)
        {
            Tables.Hero h = i.CATEGORY == 1 ? r.T.GetHero(i.ID) : null;
            Tables.Relic x = i.CATEGORY == 2 ? r.T.GetRelic(i.ID) : null;
            return h != null ? h.Star : x != null ? x.Star : Math.Max(1, i.GRADE);
        }

        // Pays every (currency, amount) pair or none of them.
        static bool PayAll(Account a, IEnumerable<KeyValuePair<string, BigInteger>> costs)
        {
            var list = costs.Where(c => c.Key != null && c.Value > 0).ToList();
            if (list.GroupBy(c => c.Key).Any(g => a.Get(g.Key) < g.Aggregate(BigInteger.Zero, (s, c) => s + c.Value))) return false;
            foreach (var c in list) a.Pay(c.Key, c.Value);
            return true;
        }

        static KeyValuePair<string, BigInteger> Cost(string money, BigInteger n) { return new KeyValuePair<string, BigInteger>(money, n); }

        // The hero shop (BUY_NUM = offer 1..n): a medal offer (type 2) is bought for the hero's EQUIP_BUY_MEDAL; a contract
        // (type 1) is tried with the free try (BUY_TYPE 1) or an ad (3) and succeeds for heroes of up to three stars, or
        // is bought outright for its gem price (2). A failed try leaves the offer open while it has tries or ads left;
        // after the last one only the gem price remains.
        static object HeroBuy(Req r)
        {
            Account a = r.A;
            int n = r.Int("BUY_NUM"), type = r.Int("BUY_TYPE");
            if (n < 1 || n > a.HeroShop.Count) return Fail(DATA_ERROR);
            HeroOffer o = a.HeroShop[n - 1];
            Tables.Hero h = r.T.GetHero(o.ID);
            int star = h != null ? h.Star : 1;
            if (o.Result >= 2) return Fail(DATA_ERROR);
            bool success;
            if (o.Type == 2)
            {
                if (!a.Pay("MEDAL", h != null && h.EquipMedal >= 0 ? h.EquipMedal : 10 * star)) return Fail(DATA_ERROR);
                success = true;
            }
            else if (type == 2)
            {
                if (!a.Pay("GEM", o.Cash)) return Fail(GEM_LOW);
                success = true;
            }
            else if (type == 1 || type == 3)
            {
                if (o.Result != 0 || (type == 1 ? o.Count : o.Ads) <= 0) return Fail(DATA_ERROR);
                if (type == 1) o.Count--; else o.Ads--;
                success = star <= 3;
            }
            else return Fail(DATA_ERROR);
            o.Result = success ? 2 : o.Count > 0 || o.Ads > 0 ? 0 : 1;
            List<Item> added = new List<Item>();
            if (success) added.Add(r.S.AddItem(a, 1, o.ID, r.Int("BUY_POS") == 1 && a.Heroes(1).Count < a.InvenHero ? 1 : 0));
            return new
            {
                RETURN_V = 0,
                ITEM_SHOP_HERO_BUY_INFO = new[] { new { HERO_BUY_SUCC = success ? 1 : 0, BUY_NUM = n, BUY_TYPE = type, BUY_EQUIP_UPDATE_INFO = Store.OfferText(o), GEM = a.M("GEM"), MEDAL = a.M("MEDAL") } },
                ITEM_ADD_INFO = added.Select(AddInfo),
            };
        }

        // New offers for a recruit ticket, or HERO_REFRESH_GEM gems (the HERO_SHOP_CHANG_CASH event's price while it runs)
        // when the account has none.
        static object HeroShopRefresh(Req r)
        {
            Account a = r.A;
            r.S.Recharge(a);
            if (a.Get("RECRUIT_TICKET") > 0)
            {
                if (a.Get("RECRUIT_TICKET") >= Store.Game["HERO_REFRESH_RECRUIT_MAX"]) a.TicketTime = Store.Now.AddMinutes(Store.Game["HERO_REFRESH_RECRUIT"]);
                a.Pay("RECRUIT_TICKET", 1);
            }
            else if (!a.Pay("GEM", r.S.Event(2)?.CONDITION_VALUE ?? Store.Game["HERO_REFRESH_GEM"])) return Fail(GEM_LOW);
            r.S.NewHeroShop(a);
            return new { RETURN_V = 0, ITEM_SHOP_HERO_REFRESH_INFO = new[] { new { GEM = a.M("GEM"), RECRUIT_TICKET = a.M("RECRUIT_TICKET"),
                SHOP_BUY_EQUIP_INFO = Join("|", a.HeroShop.Select(Store.OfferText)), SHOP_BUY_REFRESH_TIME = Store.Stamp(a.TicketTime) } } };
        }

        static object TicketRecharge(Req r)
        {
            r.S.Recharge(r.A);
            return new { RETURN_V = 0, ITEM_SHOP_HERO_RECHARGE_INFO = new[] { new { RECRUIT_TICKET = r.A.M("RECRUIT_TICKET"), SHOP_BUY_REFRESH_TIME = Store.Stamp(r.A.TicketTime) } } };
        }

        // Promotion: the hero becomes the hero of the same base one star higher (HeroData), for the rubies of
        // HeroUpgradeDB; the material heroes (UPGRADE_ITEM_INFO, from the inventory) go.
        static object HeroUpgrade(Req r)
        {
            Account a = r.A;
            Item hero = a.Items.Find(i => i.UKEY == r.Str("ITEM_UKEY") && i.CATEGORY == 1 && i.ID == r.Int("ITEM_ID"));
            if (hero == null) return Fail(DATA_ERROR);
            string[] keys = r.Str("UPGRADE_ITEM_INFO").Split(',').Where(k => k.Length > 0).Distinct().ToArray();
            List<Item> materials = keys.Select(k => a.Items.Find(i => i.UKEY == k && i.CATEGORY == 1 && i.EQUIP == 0 && i != hero)).ToList();
            int star = Star(r, hero);
            if (materials.Contains(null) || star >= 5) return Fail(DATA_ERROR);
            int[] price;
            if (!a.Pay("RUBY", r.T.HeroUpgrade.TryGetValue(star, out price) ? price[0] : 10 * star)) return Fail(DATA_ERROR);
            Tables.Hero from = r.T.GetHero(hero.ID);
            Tables.Hero to = from == null ? null : r.T.Heroes.Where(h => h.Star == star + 1).OrderBy(h => h.Base == from.Base ? 0 : h.Tribe == from.Tribe ? 1 : 2).ThenBy(h => h.ID).FirstOrDefault();
            a.Items.RemoveAll(i => materials.Contains(i) || i == hero);
            Item made = r.S.AddItem(a, 1, to != null ? to.ID : hero.ID, hero.EQUIP);
            if (to == null) made.GRADE = star + 1;
            return new { RETURN_V = 0, ITEM_UPGRADE_INFO = new[] { new { RUBY = a.M("RUBY"), MEDAL = a.M("MEDAL"), DEL_ITEM_UKEY_INFO = Join(",", keys) } }, ITEM_ADD_INFO = new[] { AddInfo(made) } };
        }

        static object HeroUpgradeRefresh(Req r)
        {
            Account a = r.A;
            Item hero = a.Items.Find(i => i.UKEY == r.Str("ITEM_UKEY") && i.CATEGORY == 1);
            if (hero == null) return Fail(DATA_ERROR);
            int[] price;
            if (!a.Pay("GEM", r.T.HeroUpgrade.TryGetValue(Star(r, hero), out price) ? price[1] : 50)) return Fail(GEM_LOW);
            return new { RETURN_V = 0, ITEM_UPGRADE_REFRESH_INFO = new[] { new { GEM = a.M("GEM") } } };
        }

        // A trade can be opened; MyCard certification answers 102 (no MyCard payment here).
        static object InappInit(Req r)
        {
            if (r.Str("ORDER_ID").Length == 0) return Fail(DATA_ERROR);
            string trade = r.S.NextKey();
            r.A.Trades.Add(trade);
            return new { RETURN_V = 0, ITEM_INAPP_INIT_INFO = new[] { new { TRADE_UKEY = trade } } };
        }

        // A store receipt (PURCHASEDATA, the store's purchase json naming the product and, as developer payload, a trade
        // this account opened), once per trade: a block bundle's skill, or the product's AMOUNT gems by mail; a monthly
        // product also runs 30 days, and neither it while running nor a product past its BUY_NUM_LIMIT is sold again.
        // Billing here is unpaid, so only the billing stand-in's test store (set by a test) ever issues a receipt.
        static object InappVerify(Req r)
        {
            Account a = r.A;
            string trade = r.Str("TRADE_UKEY");
            JObject receipt;
            try { receipt = JObject.Parse(r.Str("PURCHASEDATA")); } catch (Exception) { return Fail(DATA_ERROR); }
            Tables.Product p = r.T.Products.Find(x => x.ProductId == (string)receipt["productId"]);
            if (p == null || !a.Trades.Contains(trade) || (string)receipt["developerPayload"] != trade) return Fail(DATA_ERROR);
            if ((p.Limit > 0 && a.Bought.GetValueOrDefault(p.OrderId) >= p.Limit) || (p.Type == 3 && a.MonthOrder == p.OrderId && a.MonthEnd > Store.Now))
                return Fail(DATA_ERROR);
            a.Trades.Remove(trade);
            a.Bought[p.OrderId] = a.Bought.GetValueOrDefault(p.OrderId) + 1;
            Tables.ShopRow row = r.T.Shop.Find(s => s.OrderId == p.OrderId);
            var skills = new List<object>();
            if (row != null && row.Category == 4)
            {
                if (!a.Skills.ContainsKey(row.ItemIndex)) a.Skills[row.ItemIndex] = new[] { 0, 1 };
                skills.Add(new { SLOT = a.Skills[row.ItemIndex][0], ID = row.ItemIndex, LEVEL_NOW = a.Skills[row.ItemIndex][1], LIFE_TYPE = 0, LIFE_TIME = "" });
            }
            else r.S.SendMail(a, "Purchase", "Thank you for your purchase", "1,1," + p.Amount);
            if (p.Type == 3) { a.MonthOrder = p.OrderId; a.MonthStart = Store.Now; a.MonthEnd = Store.Now.AddDays(30); }
            bool month = a.MonthOrder.Length > 0;
            return new
            {
                RETURN_V = 0,
                ITEM_INAPP_VERIFY_INFO = new[] { new { PAYMENT_STATE = "1", TRADE_UKEY = trade, PRODUCT_ID = p.ProductId, INAPP_MONTH_TYPE = month ? 1 : 0,
                    INAPP_MONTH_ORDER_ID = a.MonthOrder, INAPP_MONTH_START_TIME = month ? Store.Stamp(a.MonthStart) : "",
                    INAPP_MONTH_END_TIME = month ? Store.Stamp(a.MonthEnd) : "", NEW_POST_NUM = a.Unread } },
                USER_BLOCK_SKILL_ADD_INFO = skills,
            };
        }

        static object MyCardAuth(Req r)
        {
            if (r.Str("ORDER_ID").Length == 0) return Fail(DATA_ERROR);
            string trade = r.S.NextKey();
            r.A.Trades.Add(trade);
            return new { RETURN_V = 0, TRADE_UKEY = trade, TELNENEX_MYCARD_AUTH_RESP = new { InGameSaveType = "1", ReturnCode = "1", ReturnMsg = "", AuthCode = r.S.RandomText(16, "0123456789ABCDEF") } };
        }

        // The price of putting an item from the inventory in a slot: a hero's EQUIP_BUY_MEDAL medals, a relic's two
        // material prices from RelicsDB (10 cloth a star without the table).
        static IEnumerable<KeyValuePair<string, BigInteger>> EquipCost(Req r, Item i)
        {
            if (i.CATEGORY == 1)
            {
                Tables.Hero h = r.T.GetHero(i.ID);
                yield return Cost("MEDAL", h != null && h.EquipMedal >= 0 ? h.EquipMedal : 10 * Star(r, i));
                yield break;
            }
            Tables.Relic x = r.T.GetRelic(i.ID);
            if (x == null || x.Equip.Length == 0) { yield return Cost("RELIC_CLOTH", 10 * Star(r, i)); yield break; }
            foreach (string pair in x.Equip)
                yield return Cost(Store.MaterialName(pair.Split(',')[0]), Store.Big(pair.Split(',')[1]));
        }

        static object Equip(Req r)
        {
            Account a = r.A;
            Item i = a.Items.Find(x => x.UKEY == r.Str("ITEM_UKEY") && x.EQUIP == 0);
            if (i == null) return Fail(DATA_ERROR);
            if (i.CATEGORY == 1 ? a.Heroes(1).Count >= a.InvenHero : a.Relics(1).Count >= a.InvenRelic) return Fail(DATA_ERROR);
            if (!PayAll(a, EquipCost(r, i))) return Fail(DATA_ERROR);
            i.EQUIP = 1;
            return new { RETURN_V = 0, ITEM_EQUIP_BUY_INFO = new[] { Row(a, new { ITEM_UKEY = i.UKEY }, new[] { "MEDAL" }.Concat(RelicMoney).ToArray()) } };
        }

        // Back to the inventory, losing its enchantment, for what its slot and its enchantment cost, as the sell popups
        // show them (a hero's EQUIP_BUY_MEDAL and the medals of its wings, a relic's equip and enchant materials): a hero
        // enchanted HERO_EQUIP_SELL_ENCHANT times or more costs HERO_EQUIP_SELL_GEM gems, an enchanted relic
        // RELIC_EQUIP_SELL_GEM; the last hero in a slot stays.
        static object Unequip(Req r)
        {
            Account a = r.A;
            Item i = a.Items.Find(x => x.UKEY == r.Str("ITEM_UKEY") && x.EQUIP == 1);
            if (i == null || (i.CATEGORY == 1 && a.Heroes(1).Count <= 1)) return Fail(DATA_ERROR);
            int gem = i.CATEGORY == 1 ? (i.ENCHANT >= Store.Game["HERO_EQUIP_SELL_ENCHANT"] ? Store.Game["HERO_EQUIP_SELL_GEM"] : 0)
                                      : (i.ENCHANT > 0 ? Store.Game["RELIC_EQUIP_SELL_GEM"] : 0);
            if (!a.Pay("GEM", gem)) return Fail(GEM_LOW);
            string[] m = EnchantMoney(r, i);
            foreach (var c in EquipCost(r, i).Concat(new[] { Cost(m[0], Store.Big(i.CASH1)), Cost(m[1], Store.Big(i.CASH2)) }))
                if (c.Key != null) a.Add(c.Key, c.Value);
            i.EQUIP = 0;
            i.ENCHANT = 0;
            i.CASH1 = i.CASH2 = "0";
            return new { RETURN_V = 0, ITEM_EQUIP_SELL_INFO = new[] { Row(a, new { ITEM_UKEY = i.UKEY }, new[] { "GEM", "MEDAL" }.Concat(RelicMoney).ToArray()) } };
        }

        // ENCHANT_NUM levels on an item in a slot for the prices the client sends: a hero pays ENCHANT_USE_CASH_1 medals,
        // a relic ENCHANT_USE_CASH_1 and _2 of its RelicsDB enchant materials (cloth and leather without the table).
        static object Enchant(Req r)
        {
            Account a = r.A;
            Item i = a.Items.Find(x => x.UKEY == r.Str("ITEM_UKEY") && x.EQUIP == 1);
            int n = r.Int("ENCHANT_NUM");
            if (i == null || n < 1) return Fail(DATA_ERROR);
            BigInteger c1 = Store.Big(r.Str("ENCHANT_USE_CASH_1")), c2 = Store.Big(r.Str("ENCHANT_USE_CASH_2"));
            string[] m = EnchantMoney(r, i);
            if (!PayAll(a, new[] { Cost(m[0], c1), Cost(m[1], c2) })) return Fail(DATA_ERROR);
            i.ENCHANT += n;
            i.CASH1 = (Store.Big(i.CASH1) + c1).ToString();
            i.CASH2 = (Store.Big(i.CASH2) + c2).ToString();
            return new { RETURN_V = 0, ITEM_ENCHANT_INFO = new[] { Row(a, new { ITEM_UKEY = i.UKEY, ENCHANT_NUM = n, ENCHANT_USE_CASH_1 = c1.ToString(), ENCHANT_USE_CASH_2 = c2.ToString() },
                new[] { "MEDAL" }.Concat(RelicMoney).ToArray()) } };
        }

        // What an item's enchantment is paid in: a hero's medals, a relic's two RelicsDB enchant materials (cloth and
        // leather without the table).
        static string[] EnchantMoney(Req r, Item i)
        {
            Tables.Relic x = i.CATEGORY == 2 ? r.T.GetRelic(i.ID) : null;
            if (i.CATEGORY == 1) return new[] { "MEDAL", null };
            if (x == null || x.Enchant.Length == 0) return new[] { "RELIC_CLOTH", "RELIC_LEATHER" };
            return x.Enchant.Select(pair => Store.MaterialName(pair.Split(',')[0])).ToArray();
        }

        // One more hero slot (TYPE 1) or relic slot (2), priced by Store.SlotPrices, up to HERO_SLOT_MAX / RELIC_SLOT_MAX.
        static object SlotExpand(Req r)
        {
            Account a = r.A;
            int type = r.Int("TYPE");
            if (type != 1 && type != 2) return Fail(DATA_ERROR);
            int next = (type == 1 ? a.InvenHero : a.InvenRelic) + 1;
            if (next > Store.Game[type == 1 ? "HERO_SLOT_MAX" : "RELIC_SLOT_MAX"]) return Fail(DATA_ERROR);
            int price = Store.SlotPrices.Split('|').Select(p => p.Split(',').Select(int.Parse).ToArray())
                             .Where(p => p[0] == type && p[1] <= next).Select(p => p[2]).LastOrDefault();
            if (!a.Pay("GEM", price)) return Fail(GEM_LOW);
            if (type == 1) a.InvenHero = next; else a.InvenRelic = next;
            return new { RETURN_V = 0, ITEM_SLOT_EXPAND_INFO = new[] { new { GEM = a.M("GEM"), INVEN_HERO = a.InvenHero, INVEN_RELIC = a.InvenRelic } } };
        }

        // A coupon of the setting, once per account: 100 gems and 10 rubies by mail. Unknown 1010, used before 105.
        static object Coupon(Req r)
        {
            string code = r.S.CouponCodes.Find(c => c.Equals(r.Str("CAMPAIGN_NAME").Trim(), StringComparison.OrdinalIgnoreCase));
            if (code == null) return Fail(NO_COUPON);
            if (!r.A.Coupons.Add(code)) return Fail(DB_ERROR);
            r.S.SendMail(r.A, "Coupon " + code, "Coupon reward", "1,1,100|1,3,10");
            return Fail(0);
        }

        static Tables.ShopRow ShopRow(Req r, int category) { return r.T.Shop.Find(s => s.Export == r.Int("BUY_ID") && s.Category == category); }

        // Item shop (category 1): the row's gem price (BUY_ID is the row's exprt_type).
        static object ShopBuy(Req r)
        {
            Tables.ShopRow row = ShopRow(r, 1);
            if (row == null || row.CashType != 1) return Fail(DATA_ERROR);
            if (!r.A.Pay("GEM", row.Cash)) return Fail(GEM_LOW);
            return new { RETURN_V = 0, ITEM_SHOP_BUY_INFO = new[] { new { GEM = r.A.M("GEM") } } };
        }

        // Premium shop (category 0): one level more, up to level_max, for cash_value + buy_grow_gem per level owned.
        static object AttributeBuy(Req r)
        {
            Account a = r.A;
            Tables.ShopRow row = ShopRow(r, 0);
            if (row == null) return Fail(DATA_ERROR);
            int level = a.Attributes.GetValueOrDefault(row.Export);
            if (row.LevelMax > 0 && level >= row.LevelMax) return Fail(DATA_ERROR);
            if (!a.Pay("GEM", row.Cash + row.Grow * level)) return Fail(GEM_LOW);
            a.Attributes[row.Export] = level + 1;
            return new { RETURN_V = 0, ITEM_SHOP_ATTRIBUTE_BUY_INFO = new[] { new { GEM = a.M("GEM"), BUY_ID = row.Export, LEVEL_NOW = level + 1 } } };
        }

        // Honor shop (category 3, rubies): item_type 3 the relic item_index, 4 the hero item_index, 1 and 2 a relic or
        // hero of item_index stars, taken in turn from the table.
        static object HonorBuy(Req r)
        {
            Account a = r.A;
            Tables.ShopRow row = ShopRow(r, 3);
            if (row == null) return Fail(DATA_ERROR);
            int category = row.ItemType == 1 || row.ItemType == 3 ? 2 : 1, id = row.ItemIndex;
            if (row.ItemType == 1 || row.ItemType == 2)
            {
                List<int> pool = category == 2 ? r.T.Relics.Where(x => x.Star == row.ItemIndex).Select(x => x.ID).ToList()
                                               : r.T.Heroes.Where(h => h.Star == row.ItemIndex).Select(h => h.ID).ToList();
                if (pool.Count == 0) pool = category == 2 ? r.T.Relics.Select(x => x.ID).ToList() : r.T.Heroes.Select(h => h.ID).ToList();
                id = pool[a.GachaCount++ % pool.Count];
            }
            if (category == 1 ? r.T.GetHero(id) == null : r.T.GetRelic(id) == null) return Fail(DATA_ERROR);
            if (!a.Pay("RUBY", row.Cash)) return Fail(DATA_ERROR);
            Item added = r.S.AddItem(a, category, id, 0);
            return new { RETURN_V = 0, ITEM_SHOP_HONOR_BUY_INFO = new[] { Row(a, new { BUY_ID = row.Export }, new[] { "RUBY", "MEDAL" }.Concat(RelicMoney).ToArray()) },
                         ITEM_ADD_INFO = new[] { AddInfo(added) } };
        }

        // Block skills: a level costs CASHS[level - 1] gems of SkillLevelDB up to LEVEL_MAX, a slot change EQUIP_CASH.
        static object SkillUpgrade(Req r)
        {
            Account a = r.A;
            int id = r.Int("ID");
            int[] skill, cash;
            if (!a.Skills.TryGetValue(id, out skill)) return Fail(DATA_ERROR);
            bool table = r.T.SkillCash.TryGetValue(id, out cash);
            int max = table ? cash.Length - 1 : 10;
            if (skill[1] >= max) return Fail(DATA_ERROR);
            if (!a.Pay("GEM", table ? cash[Math.Max(0, skill[1] - 1)] : 10 * Math.Max(1, skill[1]))) return Fail(GEM_LOW);
            skill[1]++;
            return new { RETURN_V = 0, BLOCK_SKILL_UPGRADE_INFO = new[] { new { GEM = a.M("GEM"), ID = id, LEVEL_NOW = skill[1] } } };
        }

        static object SkillEquip(Req r)
        {
            Account a = r.A;
            int id = r.Int("ID"), slot = r.Int("SLOT");
            int[] cash;
            if (!a.Skills.ContainsKey(id) || slot < 1 || slot > 5) return Fail(DATA_ERROR);
            if (!a.Pay("GEM", r.T.SkillCash.TryGetValue(id, out cash) ? cash[cash.Length - 1] : 10)) return Fail(GEM_LOW);
            foreach (int[] s in a.Skills.Values) if (s[0] == slot) s[0] = 0;
            a.Skills[id][0] = slot;
            return new { RETURN_V = 0, BLOCK_SKILL_EQUIP_INFO = new[] { new { GEM = a.M("GEM"), SLOT = slot, ID = id } } };
        }

        // A relic of the relic shop for its RelicsDB price (BUY_TYPE 1 into a free slot, 2 into the inventory).
        static object RelicBuy(Req r)
        {
            Account a = r.A;
            int id = r.Int("ITEM_ID");
            if (!a.RelicShop.Contains(id) || r.T.GetRelic(id) == null) return Fail(DATA_ERROR);
            Item probe = new Item { ID = id, CATEGORY = 2, GRADE = r.T.GetRelic(id).Star };
            if (!PayAll(a, EquipCost(r, probe))) return Fail(DATA_ERROR);
            a.RelicShop.Remove(id);
            Item added = r.S.AddItem(a, 2, id, r.Int("BUY_TYPE") == 1 && a.Relics(1).Count < a.InvenRelic ? 1 : 0);
            return new { RETURN_V = 0, ITEM_SHOP_RELIC_BUY_INFO = new[] { Row(a, new { ITEM_ID = id }, RelicMoney) }, ITEM_ADD_INFO = new[] { AddInfo(added) } };
        }

        // New relic offers, free once the refresh time has come (the RELICS_SHOP_CHANG_TIME event's minutes earlier while
        // it runs) and for RELIC_REFRESH_GEM gems before (the RELICS_SHOP_CHANG_CASH event's price while it runs), leaving
        // out the relics the client says it has (EXIST_ITEM_INFO).
        static object RelicShopRefresh(Req r)
        {
            Account a = r.A;
            OpenEvent early = r.S.Event(5), price = r.S.Event(4);
            if (Store.Now < a.RelicShopTime.AddMinutes(early == null ? 0 : -early.CONDITION_VALUE)
                && !a.Pay("GEM", price != null ? price.CONDITION_VALUE : Store.Game["RELIC_REFRESH_GEM"])) return Fail(GEM_LOW);
            a.ShopRound++;
            r.S.NewRelicShop(a, r.Str("EXIST_ITEM_INFO").Split(',').Where(x => x.Length > 0).Select(x => int.TryParse(x, out int v) ? v : 0).ToList());
            return new { RETURN_V = 0, ITEM_SHOP_RELIC_REFRESH_INFO = new[] { new { GEM = a.M("GEM"), SHOP_BUY_EQUIP_INFO = Join(",", a.RelicShop), SHOP_BUY_REFRESH_TIME = Store.Stamp(a.RelicShopTime) } } };
        }
    }
}
