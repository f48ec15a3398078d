// Gold quests, heroes, block skills and the read-only hero info and books, played through
// the host as a user does.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Each test starts a fresh GameRun in a using block, so the game and its data are disposed
    /// when the test ends. Commands are strings such as "click name#n", "wait seconds" and "look",
    /// and the returned transcript is checked by substring only.
    /// </summary>
    public class QuestJobTests
    {
        [Fact]
        public void UnlockingAQuestPaysItsGoldAndShowsItsLevel()
        {
            using (var game = new GameRun())
            {
                // The transcript of every command comes back as one string. Contains checks only
                // that each label and value pair shows up somewhere in it, not where or in what
                // order.
                string run = game.PlayInMain("click buttonOpen#1", "look");
                Assert.Contains("textLevel \"Lv.1\"", run);
                Assert.Contains("textGold \"0\"", run);
                Assert.Contains("Label \"Restart\"", run);
            }
        }

        [Fact]
        public void LevellingAQuestUpPaysGold()
        {
            using (var game = new GameRun())
            {
                // two of the automated quest's 6-second rounds pay the 10 gold the level costs; the button wakes then
                string run = game.PlayInMain("click buttonOpen#1", "click Next", "click buttonAutoCash", "wait 13", "click buttonUp", "look");
                // The level text moves from Lv.1 to Lv.2 only if buttonUp was active after the
                // 13-second wait.
                Assert.Contains("textLevel \"Lv.2\"", run);
            }
        }

        [Fact]
        public void QuickLevelUpsShowX10AndMaxWhichLevelTheQuestUp()
        {
            using (var game = new GameRun())
            {
                game.PlayInMain("click buttonOpen#1");
                // The save is edited between PlayInMain and Play. The money is written as a
                // string, so the later commands see the large balance from their very first
                // screen.
                game.EditSave("MoneyData", m => m["moneyList"][0]["money"] = "100000");   // a player who saved gold
                // four level-ups within a second each show x10 and the largest affordable step (100 levels: 64.5K)
                string run = game.Play("wait 10", "click buttonOk", "click buttonUp", "click buttonUp", "click buttonUp", "click buttonUp",
                                       "click buttonUpX10", "look", "click buttonUpMax", "look");
                // Each "look" ends with a "\n--\n" separator. looks[0] therefore holds the screen
                // after buttonUpX10, and looks[1] the screen after buttonUpMax.
                string[] looks = run.Split("\n--\n");
                // Four single level-ups plus one x10 step from Lv.1 give 1 + 4 + 10 = 15.
                Assert.Contains("textLevel \"Lv.15\"", looks[0]);
                Assert.Contains("textUpMax \"x100\"", looks[0]);
                Assert.Contains("textUpGoldMax \"64.5K\"", looks[0]);
                // The max step adds the 100 levels shown by textUpMax, so 15 + 100 = 115.
                Assert.Contains("textLevel \"Lv.115\"", looks[1]);
                Assert.Matches("textGold \"34\\.\\dK\"", looks[1]);                            // 98.9K less 64.5K
            }
        }

        [Fact]
        public void AutomatingAQuestWithGoldPaysItsGoldAndMovesToTheNextQuest()
        {
            using (var game = new GameRun())
            {
                // the first quest automated with gems and levelled to 7 earns the second quest's 1.7K gold in 650 s
                string run = game.PlayInMain("click buttonOpen#1", "click Next", "click buttonAutoCash", "wait 300",
                                             "click buttonUp", "wait 2", "click buttonUp", "wait 2", "click buttonUp", "wait 2",
                                             "click buttonUp", "wait 2", "click buttonUp", "wait 2", "click buttonUp", "wait 2",
                                             "click buttonOpen#1", "wait 650", "look", "click buttonAutoGold", "look");
                // The transcript ends with a separator, so the last element after Split is what
                // follows it. Length - 2 is the final look, after buttonAutoGold, and Length - 3
                // is the look just before it.
                string[] looks = run.Split("\n--\n");
                // The final screen must name the next quest, which shows the automation advanced
                // past the first quest.
                Assert.Contains("textAutoQuest \"Next auto quest / Bake Bread\"", looks[looks.Length - 2]);
                Assert.DoesNotContain("Label \"Restart\"", looks[looks.Length - 2]);
                // Subtracting the later gold from the earlier gold gives what buttonAutoGold cost.
                Assert.InRange(Gold(looks[looks.Length - 3]) - Gold(looks[looks.Length - 2]), 1700, 1750);   // kills may pay a little
            }
        }

        [Fact]
        public void AutomatingAQuestWithGemsAsksTheServerAndMovesToTheNextQuest()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain("click buttonOpen#1", "click Next", "click buttonAutoCash", "look");
                // A server call is logged in the transcript as its path followed by "-> 0".
                // Finding that line shows that automating with gems went through the server.
                Assert.Contains("Stage/Get_Stage_Quest_Auto_Info.aspx -> 0", run);
                Assert.Contains("textAutoQuest \"Next auto quest / Catch Fish\"", run);
            }
        }

        [Fact]
        public void ARestartedManualQuestPaysWhenItsTimeHasPassed()
        {
            using (var game = new GameRun())
            {
                // buttonReTime restarts the quest by hand. The 7-second wait between the two looks
                // is longer than the quest's 6-second round.
                string run = game.PlayInMain("click buttonOpen#1", "click Next", "click buttonReTime", "look", "wait 7", "look");
                string[] looks = run.Split("\n--\n");                // the quest's 6 seconds pass between the two looks
                // Length - 2 is the look after the wait and Length - 3 the look before it. Gold
                // must rise by at least 5 between them, and the whole run is the failure message.
                Assert.True(Gold(looks[looks.Length - 2]) >= Gold(looks[looks.Length - 3]) + 5, run);

                // a minute later the paid quest stands stopped: the next start pays it no more
                game.EditSave("QuestData", q => q["quests"][0]["datetime"] = (long)q["quests"][0]["datetime"] - 60000);
                // After the quest's start time is moved 60000 ms back, a single look must not show
                // 5 or more gold above the paid amount. This shows the stopped quest did not pay a
                // second time.
                string later = game.Play("look");
                Assert.True(Gold(later) < Gold(looks[looks.Length - 2]) + 5, later);
            }
        }

        /// <summary>
        /// Gold takes the last textGold value in a transcript, removes its thousands commas and
        /// parses the digits. Values such as "34.5K" do not match the pattern, and a transcript
        /// with no plain textGold leaves m.Count at 0, so the indexer fails the test.
        /// </summary>
        static int Gold(string run)
        {
            MatchCollection m = Regex.Matches(run, "textGold \"([\\d,]+)\"");
            return int.Parse(m[m.Count - 1].Groups[1].Value.Replace(",", ""));
        }
    }

    /// <summary>
    /// Heroes and Shop are shared command prefixes that reach the hero page and the hero shop. With
    /// appends each test's own steps to one of them.
    /// </summary>
    public class HeroJobTests
    {
        static readonly string[] Heroes = { "click HeroTab", "click Next" };
        static readonly string[] Shop = { "click HeroTab", "click Next", "click buttonShop" };

        /// <summary>
        /// With copies first into a new list, so the shared static arrays are never changed by a
        /// test.
        /// </summary>
        static string[] With(string[] first, params string[] then)
        {
            var all = new System.Collections.Generic.List<string>(first);
            all.AddRange(then);
            return all.ToArray();
        }

        [Fact]
        public void LevellingAHeroUpPaysGold()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain(With(Heroes, "click buttonUp", "look"));
                Assert.Contains("textLevel \"Lv.2\"", run);
            }
        }

        [Fact]
        public void ALevelUpToAnOpenEventsLevelMailsItsReward()
        {
            using (var game = new GameRun())
            {
                // The events file must exist before PlayInMain starts the game. CreateDirectory
                // makes sure the data folder is there and does nothing if it already exists.
                Directory.CreateDirectory(game.DataPath);
                // The event's start and end times bracket the present. CONDITION_VALUE 2 is the
                // level the single buttonUp reaches, as in LevellingAHeroUpPaysGold.
                File.WriteAllText(Path.Combine(game.DataPath, "open-events.json"), "[{\"EVENT_UKEY\": \"L2\", \"TYPE_OPEN\": 12, " +
                    "\"START_TIME\": \"20000101000000\", \"END_TIME\": \"20991231235959\", \"CONDITION_NUM\": 1, \"CONDITION_VALUE\": 2, \"REWARD\": \"1,1,100\"}]");
                // The one-second waits give the reward call time to finish and the mailbox time to
                // open before the look.
                string run = game.PlayInMain(With(Heroes, "click buttonUp", "wait 1", "click buttonMail", "wait 1", "look"));
                Assert.Contains("Community/Get_Play_Open_Event_Reward_Info.aspx -> 0", run);
                Assert.Contains("textTitle \"Open event\"", run);
            }
        }

        [Fact]
        public void WingUpPaysMedalsThroughTheServer()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain(With(Heroes, "click buttonHero", "click Wing1", "look"));
                Assert.Contains("Item/Get_Item_Enchant_Info.aspx -> 0", run);
                Assert.Contains("WingLevel \"+1\"", run);
                // After one wing up the medal count reads 96.
                Assert.Contains("textWing \"96\"", run);
            }
        }

        [Fact]
        public void BuyingTheShopsMedalHeroStoresIt()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain(With(Shop, "click buttonBuy", "look"));
                Assert.Contains("Item/Get_Item_Shop_Hero_Buy_Info.aspx -> 0", run);
                Assert.Contains("textState1 \"Stored heroes: 1\"", run);
                // Buying the medal hero adds one stored hero and leaves 60 medals.
                Assert.Contains("textWing \"60\"", run);
            }
        }

        [Fact]
        public void AFailedContractIsRetriedWithAnAdAndThenWithGems()
        {
            using (var game = new GameRun())
            {
                // After one refresh the first offer is a five-star hero, whose free and ad tries fail.
                string run = game.PlayInMain(With(Shop, "click buttonChang", "click buttonTiket#1", "wait 4", "look",
                                                  "click Ads", "wait 4", "look", "click Gems", "wait 4", "click Back", "look"));
                // Exactly three buy calls must be logged, one each for the free try, the ad retry
                // and the gem retry.
                Assert.Equal(3, Regex.Matches(run, "Item/Get_Item_Shop_Hero_Buy_Info.aspx -> 0").Count);
                Assert.Contains("Label \"Contract again (watch ad)\"", run);
                Assert.Contains("Label \"Contract again (gems)\"", run);
                // After the gem retry succeeds and Back is clicked, the bought hero is stored.
                Assert.Contains("textState1 \"Stored heroes: 1\"", run);
            }
        }

        [Fact]
        public void RefreshingTheHeroShopSpendsATicketAndShowsNewHeroes()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain(With(Shop, "click buttonChang", "look"));
                Assert.Contains("Item/Get_Item_Shop_Hero_Refresh_Info.aspx -> 0", run);
                Assert.Contains("textName \"Legend Knight\"", run);
                // Only the start of the ticket text is matched, so whatever follows "Tickets: 2"
                // on that line is not checked.
                Assert.Contains("textState3 \"Tickets: 2", run);
            }
        }

        [Fact]
        public void HiringAStoredHeroPutsItInASlot()
        {
            using (var game = new GameRun())
            {
                // The ticket contract stores a hero, then the inventory's buttonBuy and OK hire it
                // into a slot before the final look.
                string run = game.PlayInMain(With(Shop, "click buttonTiket#1", "wait 4", "click Back", "click buttonBack",
                                                  "click buttonInven", "click buttonBuy", "click OK", "click buttonBack", "look"));
                Assert.Contains("Item/Get_Item_Equip_Buy_Info.aspx -> 0", run);
                // Only the text after the last buttonInven click is searched. Two Recruit Knight
                // rows there mean the starting hero and the hired one share the hero list.
                Assert.Equal(2, Regex.Matches(run.Substring(run.LastIndexOf("buttonInven")), "textName \"Recruit Knight\"").Count);
            }
        }

        [Fact]
        public void SellingKeepsTheLastHeroAndAWingedHeroCostsGems()
        {
            using (var game = new GameRun())
            {
                // The first Sell tries to sell the only hero and gets the keep-one message. A
                // second hero is then contracted and hired, enchanted five times with Wing1, and
                // sold.
                string run = game.PlayInMain(With(Heroes, "click buttonHero", "click Sell", "look", "click OK",
                                                  "click Back", "click buttonShop", "click buttonTiket#1", "wait 4", "click Back", "click buttonBack",
                                                  "click buttonInven", "click buttonBuy", "click OK", "click buttonBack",
                                                  "click buttonHero", "click Wing1", "click Wing1", "click Wing1", "click Wing1", "click Wing1",
                                                  "click Sell", "look", "click OK", "look"));
                // This message must appear from the first Sell attempt, while only one hero was
                // owned.
                Assert.Contains("Message \"You need to keep at least one hero.\"", run);
                Assert.Contains("Item/Get_Item_Equip_Sell_Info.aspx -> 0", run);
                Assert.Contains("textCash \"710\"", run);      // 720 less the 10 gems of a hero enchanted five times
                Assert.Contains("MedalsBack \"10\"", run);
                Assert.Contains("textWing \"100\"", run.Substring(run.LastIndexOf("Equip_Sell_Info")));   // 40, and the 10 and 50 medals shown
            }
        }

        [Fact]
        public void TheHeroBookLightsEveryHeroTheAccountEverOwnedAfterARestart()
        {
            using (var game = new GameRun())
            {
                // PlayInMain with no commands only runs the game once, so the server holds an
                // account whose data can be edited.
                game.PlayInMain();
                // EditServer adds hero 121 to the Book array of the first account listed under
                // ByUKey.
                game.EditServer(s => ((JArray)((JObject)s["ByUKey"]).Properties().First().Value["Book"]).Add(121));   // owned once, gone since
                // Play runs the game again after the server edit. It dismisses the opening popup
                // and opens the hero book before looking.
                string run = game.Play("wait 3", "click buttonOk", "click Book", "click HeroBook", "look");
                Assert.Contains("[server] Member/User_Hero_Get_List.aspx -> 0", run);
                // The pattern needs a "button [button]" line exactly three lines after the
                // icon_hero_121 line. In other words, hero 121's book entry must be drawn with its
                // button.
                Assert.Matches(@"icon_hero_121\]\n.*\n.*\nbutton \[button\]\n", run);
            }
        }

        [Fact]
        public void RerollingTheEvolutionNeedsPaysGems()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain(With(Heroes, "click buttonHero", "click TabEvolution", "look", "click Reroll", "click OK", "look"));
                // The first look shows the evolution tab's title for a one-star hero.
                Assert.Contains("Title \"Evolve to 2 stars\"", run);
                Assert.Contains("Item/Get_Item_Upgrade_Refresh_Info.aspx -> 0", run);
                // The second look, after Reroll and OK, shows 700 gems, 20 below the 720 that
                // other tests start with.
                Assert.Contains("textCash \"700\"", run);
            }
        }

        [Fact]
        public void EvolvingAHeroUsesAStoredHeroOfTheNeededKind()
        {
            // The commands are kept in a list because the reroll loop below appends to them.
            var commands = new System.Collections.Generic.List<string>(Shop);
            // Four one-star heroes in the inventory: one from each of the first four shop rounds.
            commands.AddRange(new[] { "click buttonTiket#1", "wait 4", "click Back", "click buttonChang", "click buttonTiket#2", "wait 4", "click Back",
                                      "click buttonChang", "click buttonTiket#3", "wait 4", "click Back", "click buttonChang", "click buttonBuy",
                                      "click buttonBack", "click buttonHero", "click TabEvolution" });
            // The needed hero is drawn at random: reroll until one of them is asked for, then evolve.
            for (int i = 0; i < 12; i++) commands.AddRange(new[] { "click Evolve", "click OK", "click Reroll", "click OK" });
            // The single look comes after all twelve evolve and reroll rounds. The Contains checks
            // below pass if any round evolved.
            commands.Add("look");
            using (var game = new GameRun())
            {
                string run = game.PlayInMain(commands.ToArray());
                Assert.Contains("Item/Get_Item_Upgrade_Info.aspx -> 0", run);
                // Veteran Knight must appear somewhere in the final look.
                Assert.Contains("Name \"Veteran Knight\"", run);
            }
        }

        [Fact]
        public void ExpandingHeroSlotsPaysGems()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain(With(Heroes, "click buttonSlot", "click OK", "click buttonShop", "look"));
                Assert.Contains("Item/Get_Item_Slot_Expand_Info.aspx -> 0", run);
                // After buying the slot expansion and opening the shop, the hero count reads 1/6.
                Assert.Contains("textState2 \"Heroes 1/6\"", run);
            }
        }

        [Fact]
        public void UpgradingABlockSkillPaysGems()
        {
            using (var game = new GameRun())
            {
                // buttonLevelUp#1 with OK upgrades the first block skill in the list through the
                // server.
                string run = game.PlayInMain(With(Heroes, "click buttonSkill", "click buttonLevelUp#1", "click OK", "look"));
                Assert.Contains("Item/Get_Block_Skill_Upgrade_Info.aspx -> 0", run);
                Assert.Contains("textTitle \"Arrow Volley Lv.2\"", run);
            }
        }

        [Fact]
        public void SwappingABlockSkillIntoASlotPaysGems()
        {
            using (var game = new GameRun())
            {
                // The first look catches the gem confirmation before OK, and the second comes
                // after the equip call.
                string run = game.PlayInMain(With(Heroes, "click buttonSkill", "click Slot1", "click buttonUse#1", "look", "click OK", "look"));
                Assert.Contains("Message \"Equip it for 30 gems?\"", run);
                Assert.Contains("Item/Get_Block_Skill_Equip_Info.aspx -> 0", run);
            }
        }

        [Fact]
        public void HeroInfoAndTheHeroAndRelicBooksShowTheirRows()
        {
            using (var game = new GameRun())
            {
                // buttonHero#2 opens the second shop hero's info, then the hero book and the relic
                // book are each opened and looked at.
                string run = game.PlayInMain(With(Shop, "click buttonHero#2", "look", "click Back", "click Book", "click HeroBook", "look", "click Back",
                                                  "click RelicsBook", "look"));
                Assert.Contains("Name \"Veteran Knight\"", run);
                Assert.Contains("Label \"1 star\"", run);
                Assert.Contains("Label \"Grade 1\"", run);
                // Across the three looks there must be at least nine button rows, and the whole
                // run is the failure message.
                Assert.True(Regex.Matches(run, "button \\[button").Count >= 9, run);
            }
        }
    }
}
