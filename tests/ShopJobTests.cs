// Relics: buy to a slot or the inventory, refresh the relic shop, enchant, equip from the inventory,
// sell with the gem fee, expand the slots. Shop: timed boosts, the ad boost, premium upgrades, the ruby
// shop and real-money purchases (unpaid here; the paid path only with the test store, in process).
extern alias server;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Relic tests: each test clicks through the shop on screen and checks the server requests and
    /// the slot count.
    /// </summary>
    public class RelicJobTests
    {
        /// <summary>
        /// Opens the relics tab, steps past its talk, then opens the relic shop.
        /// </summary>
        static readonly string[] Shop = { "click RelicsTab", "click Next", "click buttonShop" };

        /// <summary>
        /// Puts the relic shop's opening clicks before each test's own commands.
        /// </summary>
        static string[] With(params string[] commands) { return Shop.Concat(commands).ToArray(); }

        // The last screen the run printed.
        static string Last(string run)
        {
            // Takes the screen before the text that follows the final "--" separator.
            string[] looks = run.Split("\n--");
            return looks[looks.Length - 2];
        }

        [Fact]
        public void BuyARelicIntoASlotAndOneIntoTheInventory()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain(With("click buttonBuy", "click Buy", "click buttonBuy", "click BuyToInventory",
                    "click buttonBack", "click buttonInven", "look"));
                // The relic going into a slot and the relic going into the inventory each send one
                // buy request.
                Assert.Equal(2, Regex.Matches(run, @"Item/Get_Item_Shop_Relic_Buy_Info\.aspx -> 0").Count);
                string screen = Last(run);
                // Only the relic bought into a slot counts toward the slots, so 1 of 10 is used.
                Assert.Contains("textState \"Relics 1/10\"", screen);
                Assert.Contains("Label \"Equip\"", screen);         // the second relic waits in the inventory
            }
        }

        [Fact]
        public void RefreshTheRelicShopForGemsThenFreeOnceItsTimeHasCome()
        {
            using (var game = new GameRun())
            {
                // The first look is the gem-priced confirmation. OK performs the refresh.
                string run = game.PlayInMain(With("click buttonChang", "look", "click OK", "look"));
                Assert.Contains("Price \"30\"", run);
                Assert.Contains("Item/Get_Item_Shop_Relic_Refresh_Info.aspx -> 0", run);
                Assert.Contains("TextName \"Crusader Ring\"", Last(run));          // a new offer in place of the first
                Assert.DoesNotContain("TextName \"Traveler Helm\"", Last(run));

                // Moving the refresh time a minute into the past makes the next refresh due
                // without paying.
                game.EditServer(json => ((JObject)json["ByUKey"]).Properties().First().Value["RelicShopTime"] = DateTime.Now.AddMinutes(-1));
                // A new Play starts at Main, so the attendance popup is closed before the shop is
                // reopened.
                string free = game.Play(new[] { "click buttonOk" }.Concat(With("click buttonChang", "look")).ToArray());
                Assert.Contains("Item/Get_Item_Shop_Relic_Refresh_Info.aspx -> 0", free);
                // A free refresh is sent without asking for confirmation.
                Assert.DoesNotContain("Message \"Refresh the relic shop?\"", free);
            }
        }

        [Fact]
        public void EnchantARelicInASlot()
        {
            using (var game = new GameRun())
            {
                // The relic is bought into a slot first, so the enchant button acts on a slot.
                string run = game.PlayInMain(With("click buttonBuy", "click Buy", "click buttonBack", "click buttonUp", "look"));
                Assert.Contains("Item/Get_Item_Enchant_Info.aspx -> 0", run);
                Assert.Contains("textLevel \"+1\"", Last(run));
            }
        }

        [Fact]
        public void EquipARelicFromTheInventory()
        {
            using (var game = new GameRun())
            {
                // The relic goes to the inventory first. The inventory's buy button then equips
                // it, which uses the equip request rather than a new purchase.
                string run = game.PlayInMain(With("click buttonBuy", "click BuyToInventory", "click buttonBack", "click buttonInven",
                    "click buttonBuy", "click Buy", "click buttonBack", "look"));
                Assert.Contains("Item/Get_Item_Equip_Buy_Info.aspx -> 0", run);
                Assert.Contains("textState \"Relics 1/10\"", Last(run));
            }
        }

        [Fact]
        public void ARelicShortOfItsFirstMaterialIsNotBought()
        {
            using (var game = new GameRun())
            {
                game.PlayInMain();
                // Only cloth is set to zero, so the refusal comes from the first material alone.
                game.EditServer(json => ((JObject)json["ByUKey"]).Properties().First().Value["Money"]["RELIC_CLOTH"] = 0);   // its leather is enough
                string run = game.Play(new[] { "click buttonOk" }.Concat(With("click buttonBuy#1", "look")).ToArray());   // Traveler Helm: 10 cloth, 5 leather
                Assert.Contains("Message \"Not enough materials.\"", Last(run));
                // The check is made before any request, so the server never sees the purchase.
                Assert.DoesNotContain("Relic_Buy_Info", run);
            }
        }

        [Fact]
        public void SellAnEnchantedRelicForTheGemFee()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain(With("click buttonBuy", "click Buy", "click buttonBack", "click buttonUp", "click buttonRelic",
                    "click Sell", "look", "click Sell", "look"));
                Assert.Contains("Label \"Gem fee (enchanted relic):\"", run);
                Assert.Contains("Item/Get_Item_Equip_Sell_Info.aspx -> 0", run);
                Assert.Contains("textState \"Relics 0/10\"", Last(run));
            }
        }

        [Fact]
        public void ExpandTheRelicSlots()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain("click RelicsTab", "click Next", "click buttonSlot", "click OK", "look");
                Assert.Contains("Item/Get_Item_Slot_Expand_Info.aspx -> 0", run);
                // One expansion raises the limit from 10 to 11 with no relic in place.
                Assert.Contains("textState \"Relics 0/11\"", Last(run));
            }
        }
    }

    /// <summary>
    /// Shop tests: each purchase path is checked by its server request and by what the screen shows
    /// afterwards.
    /// </summary>
    public class ShopJobTests
    {
        static string Last(string run)
        {
            string[] looks = run.Split("\n--");
            return looks[looks.Length - 2];
        }

        [Fact]
        public void ABoostBoughtWithGemsRunsDown()
        {
            using (var game = new GameRun())
            {
                // buttonBuy#2 is the gem-paid boost. The wait lets its timer run for 90 seconds of
                // game time.
                string run = game.PlayInMain("click ShopTab", "click Next", "click buttonBuy#2", "click OK", "look", "wait 90", "look");
                Assert.Contains("Item/Get_Item_Shop_Buy_Info.aspx -> 0", run);
                Assert.Contains("textSpeed \"59 m\"", run);
                // Either minute is accepted, so the result does not depend on how the 90 seconds
                // fall against the display's minute boundaries.
                Assert.Matches("textSpeed \"5[78] m\"", Last(run));
            }
        }

        [Fact]
        public void TheAdBoostIsFreeAndThenCoolsDown()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain("click ShopTab", "click Next", "click buttonBuy#1", "look", "click buttonBuy#1", "look");
                // The ad boost sends no shop purchase request.
                Assert.DoesNotContain("Get_Item_Shop_Buy_Info", run);
                Assert.Contains("textSpeed \"29 m\"", run);
                // The cooldown timer is read just after it starts, so it shows either 30:00 or a
                // value within the 29th minute.
                Assert.Matches("textCash \"(30:00|29:[0-5][0-9])\"", run);
                Assert.Contains("Message \"Buy Speed x2 for 30 min?\"", Last(run));     // no second ad while it cools down
            }
        }

        [Fact]
        public void APremiumUpgradeStaysAndRaisesTheQuestGold()
        {
            using (var game = new GameRun())
            {
                // buttonBuy#1 on the premium tab is the quest gold upgrade.
                string run = game.PlayInMain("click ShopTab", "click Next", "click ItemTab", "click PremiumTab", "click buttonBuy#1",
                    "click OK", "look");
                Assert.Contains("Item/Get_Item_Shop_Attribute_Buy_Info.aspx -> 0", run);
                Assert.Contains("textName \"Quest gold Lv.1 (+10%)\"", Last(run));

                // A fresh run must show the upgrade still in effect.
                string again = game.Play("look");
                // 39 plus 10% is 42.9, shown as 42, so the amount is cut down, not rounded.
                Assert.Contains("textGetGold \"42\"", again);                       // Bake Bread: 39 and 10%
            }
        }

        [Fact]
        public void AHeroContractBoughtWithRubies()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain("click ShopTab", "click Next", "click ItemTab", "click RubyTab", "click buttonBuy#1",
                    "click OK", "wait 6", "look");
                Assert.Contains("Item/Get_Item_Shop_Honor_Buy_Info.aspx -> 0", run);
                string screen = Last(run);
                Assert.Contains("textRuby \"50\"", screen);
                Assert.Contains("Name \"Recruit Knight\"", screen);                 // the hero it brought
            }
        }

        [Fact]
        public void RealMoneyIsRefusedAndTheSubscriptionAndLimitsHold()
        {
            using (var game = new GameRun())
            {
                // The first purchase goes through the store and fails without verification. The
                // second takes the other payment route, whose authorization succeeds, and it also
                // fails with the same error code.
                string run = game.PlayInMain("click ShopTab", "click Next", "click ItemTab", "click CashTab", "click buttonBuy#1",
                    "click OK", "click Buy", "look", "click OK", "click buttonBuy#1", "click OK", "click MyCard", "wait 1", "look");
                Assert.Contains("Item/Get_Item_Inapp_Init_Info.aspx -> 0", run);
                Assert.DoesNotContain("Get_Item_Inapp_Verify_Info", run);
                // The first look holds the store's error, and the last look holds the error from
                // the second route.
                Assert.Contains("Message \"error code : -1\"", run.Split("\n--")[0]);
                Assert.Contains("payment/mycard/Mycard_Auth.aspx -> 0", run);            // the gem packs have a MyCard price
                Assert.Contains("Message \"error code : -1\"", Last(run));
                Assert.DoesNotContain("Mycard_Certifying", run);

                // Between runs, the starter pack is marked as bought once and a monthly pass is
                // set to end ten days from now.
                game.EditServer(json =>
                {
                    JToken account = ((JObject)json["ByUKey"]).Properties().First().Value;
                    account["Bought"] = new JObject { ["starter_pack"] = 1 };
                    account["MonthOrder"] = "monthly_gems";
                    account["MonthStart"] = DateTime.Now;
                    account["MonthEnd"] = DateTime.Now.AddDays(10);
                });
                // buttonBuy#4 is expected to be the pack already bought, and buttonBuy#5 the
                // running monthly pass.
                string again = game.Play("click buttonOk", "click ShopTab", "click ItemTab", "click CashTab", "click buttonBuy#4", "look", "click OK",
                    "click buttonBuy#5", "look");
                Assert.Contains("Message \"This item is sold out.\"", again);
                // For an end set ten days ahead, the message reports 9 days.
                Assert.Contains("Message \"Your monthly pass runs until 9 day.\"", Last(again));
                // Neither refusal reaches the purchase start request.
                Assert.DoesNotContain("Get_Item_Inapp_Init_Info", again);
            }
        }

        [Fact]
        public void AnItemForRealMoneyIsRefusedAndItsLimitHolds()
        {
            using (var game = new GameRun())
            {
                // Cancel on the confirmation closes it, and the second attempt goes on with Buy.
                string run = game.PlayInMain("click ShopTab", "click Next", "click buttonBuy2", "look", "click Cancel", "click buttonBuy2",
                    "click Buy", "look");
                // The name shows the purchase limit as bought out of allowed, here 0 of 1.
                Assert.Contains("textName \"Gem pouch  <color=#a0f0ffff>0/1</color>\"", run);
                Assert.Contains("textTitle \"Gem pouch\"", run.Split("\n--")[0]);          // the confirmation; Cancel sends nothing
                // Only the attempt confirmed with Buy sends an init request.
                Assert.Single(Regex.Matches(run, "Item/Get_Item_Inapp_Init_Info.aspx -> 0"));
                Assert.Contains("Message \"error code : -1\"", Last(run));

                // With the pouch marked as bought once, the limit of 1 is reached.
                game.EditServer(json => ((JObject)json["ByUKey"]).Properties().First().Value["Bought"] = new JObject { ["gem_pouch"] = 1 });
                string again = game.Play("click buttonOk", "click ShopTab", "click buttonBuy2", "look");
                Assert.Contains("textCash2 \"Sold out\"", again);
                Assert.DoesNotContain("Get_Item_Inapp_Init_Info", again);
            }
        }

        // The paid path, in process: the test store pays, the server verifies the receipt and mails the gems.
        [Fact]
        public void APaidPackIsVerifiedAndItsGemsComeByMail()
        {
            using (var game = new GameRun())
            {
                game.PlayInMain();
                // The server runs inside the test process, reading and writing the same state file
                // the earlier run used.
                string root = GameRun.root;
                var host = new server::GameServer.Server { StateFile = Path.Combine(game.DataPath, "server-state.json") };
                // Port 0 lets the host pick a free port, and Start returns the port it chose.
                int port = host.Start(0, Path.Combine(root, "AssetData"));
                string res = Path.Combine(game.DataPath, "..", "inproc");
                Directory.CreateDirectory(Path.Combine(res, "Config"));
                File.WriteAllText(Path.Combine(res, "Config", "Config.json"),
                    File.ReadAllText(Path.Combine(root, "Resources", "Config", "Config.json")).Replace("127.0.0.1:5080", "127.0.0.1:" + port));
                Application.persistentDataPath = game.DataPath;
                // The directory holding the copied config is listed before the shared resources,
                // so its Config.json takes precedence.
                Resources.RootPath = res + Path.PathSeparator + Path.Combine(root, "Resources");
                SceneManager.buildScenes = Enum.GetNames(typeof(GSceneManager.SCENE_TYPE));
                // Each scene is built from its prefab under example/Scenes, by the scene name the
                // game asks for.
                SceneManager.sceneBuilder = name => UnityEngine.Object.Instantiate(Prefab.Load(Path.Combine(root, "example", "Scenes", name + ".prefab")));
                UnityPurchasing.TestStoreSucceeds = true;
                try
                {
                    SceneManager.LoadScene("Logo");
                    // The logo scene runs for up to 15 seconds of game time, long enough to log in
                    // and reach Main.
                    Run(() => false, 15);
                    int result = int.MinValue;
                    // The callback stores the purchase result. int.MinValue marks that no result
                    // has arrived yet.
                    MonoSingleton<InAppManager>.i.Buy(ShopData.i.dataList.Find(d => d.order_id == "gem_100"), r => result = r);
                    // A few frames let the buy popup appear before its OK button is pressed.
                    Run(() => false, 0.1f);
                    MonoSingleton<PopupManager>.i.GetPopupObject(POPUP_TYPE.POPUP_SHOP_BUY_MYCARD).GetComponent<UIPopup_Shop_Buy_MyCard>().buttonOK.onClick.Invoke();
                    Run(() => result != int.MinValue, 15);
                    // Result 0 means the receipt was verified, and the gems arrive as a single
                    // mail.
                    Assert.Equal(0, result);
                    Assert.Equal(1, MonoSingleton<UserDataManager>.i.CountMail);
                }
                finally
                {
                    UnityPurchasing.TestStoreSucceeds = false;
                    host.Stop();
                }
            }
        }

        // Frames of 1/30 s until done or the game time is up; no game time passes while a request is open.
        static void Run(Func<bool> done, float seconds)
        {
            // Each frame first waits, without advancing game time, for open requests to finish.
            // seconds therefore counts game time only. For example, 0.1 gives three or four
            // frames, depending on float rounding of t.
            for (float t = 0; t < seconds && !done(); t += 1f / 30)
            {
                while (WWW.AnyOpen) System.Threading.Thread.Sleep(2);
                EngineLoop.Tick(1f / 30);
            }
        }
    }
}
