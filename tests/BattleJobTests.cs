// The idle battle of the Main scene: stages, kill gold, skill blocks, fever and its reward, the gem bird,
// the offline reward, the dragon stage, game speed and boosts, reborn and rotating the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Each test builds its own GameRun in a using block, so nothing carries over between tests.
    /// Each one plays a list of commands and asserts on the text the run returns, which the tests
    /// split into look snapshots on "\n--\n".
    /// </summary>
    public class BattleJobTests
    {
        // Taps every skill block now and then for about 120 s, then starts the fever its gauge allows.
        static readonly string[] FillFever = Enumerable.Range(0, 15)
            .SelectMany(i => new[] { "wait 8" }.Concat(Enumerable.Range(1, 7).Select(s => "click Skill" + s)))
            .Concat(new[] { "click buttonFiver" }).ToArray();

        /// <summary>
        /// Flattens its arguments into one command list: a string[] part is spliced in whole and
        /// any other part is cast to string, so a part of another type throws InvalidCastException.
        /// For example Commands("wait 3", FillFever, "look") gives 1 + 121 + 1 = 123 commands, as
        /// FillFever is 15 rounds of one wait and seven clicks plus the fever button.
        /// </summary>
        static string[] Commands(params object[] parts)
        {
            return parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();
        }

        /// <summary>
        /// Returns the quoted value of the last `name "..."` pair in the text, so with textStage
        /// "1" early and textStage "3" later it gives "3". The name goes into the pattern as it is,
        /// and the value stops at the next quote; with no match, Last() throws
        /// InvalidOperationException, which fails the test.
        /// </summary>
        static string Last(string run, string name)
        {
            return Regex.Matches(run, name + " \"([^\"]*)\"").Last().Groups[1].Value;
        }

        [Fact]
        public void BeatingTheStagePortalMovesToTheNextStage()
        {
            using (var game = new GameRun())
            {
                // With a stage taking about 60 s at normal speed, 90 s of battle should clear at
                // least the first stage, so the check is >= 2 and not an exact stage.
                string run = game.PlayInMain("wait 90", "look");
                Assert.True(int.Parse(Last(run, "textStage")) >= 2, run);
            }
        }

        [Fact]
        public void KilledEnemiesPayGold()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain("look", "wait 40", "look");
                // looks[0] is the snapshot before the wait and looks[1] the one after it.
                // int.Parse reads plain digits only, so this holds while gold is shown
                // unabbreviated; a value such as "10.0K" would throw.
                string[] looks = run.Split("\n--\n");
                Assert.True(int.Parse(Last(looks[1], "textGold")) > int.Parse(Last(looks[0], "textGold")), run);
            }
        }

        [Fact]
        public void TappedSkillBlocksFillTheFeverGauge()
        {
            using (var game = new GameRun())
            {
                // The same opening as the fever tests below: a skill click and Next in the first
                // seconds, then FillFever's 15 x 8 = 120 s of taps and the fever button.
                string run = game.PlayInMain(Commands("wait 3", "click Skill1", "wait 1", "click Next", FillFever, "wait 1", "look"));
                // Only the text before the first separator is checked, which holds the single look
                // taken once the fever has started.
                string fever = run.Split("\n--\n")[0];
                Assert.DoesNotContain("toggleSpeed", fever);   // the boost menu shows the fever's x5 instead
            }
        }

        [Fact]
        public void FeverEndsWithItsRewardAndCollectPaysTheGold()
        {
            using (var game = new GameRun())
            {
                // After 30 s of fever the first look must show the reward popup; Get closes it,
                // and the second look shows the gold it paid.
                string run = game.PlayInMain(Commands("wait 3", "click Skill1", "wait 1", "click Next", FillFever,
                    "wait 30", "look", "click POPUP_FIVER(Clone)/Get", "wait 2", "look"));
                string[] looks = run.Split("\n--\n");
                Assert.Contains("Label \"Collect\"", looks[0]);
                // The popup offers 10.0K, and after Get the gold label starts with that same
                // amount.
                Assert.Contains("Gold \"10.0K\"", looks[0]);
                Assert.DoesNotContain("Label \"Collect\"", looks[1]);
                Assert.StartsWith("10.0K", Last(looks[1], "textGold"));
            }
        }

        [Fact]
        public void FeverRewardDoublesAfterAnAd()
        {
            using (var game = new GameRun())
            {
                // X2 takes the place of Get here: the ad is watched, and the gold label then
                // starts with 20.0K, twice the 10.0K that Get pays in the test above.
                string run = game.PlayInMain(Commands("wait 3", "click Skill1", "wait 1", "click Next", FillFever,
                    "wait 30", "click POPUP_FIVER(Clone)/X2", "wait 2", "look"));
                Assert.Contains("[ads] Unity Ads video shown and watched to the end", run);
                Assert.StartsWith("20.0K", Last(run, "textGold"));
            }
        }

        [Fact]
        public void TappingTheGemBirdPaysGems()
        {
            using (var game = new GameRun())
            {
                var taps = new List<string>();
                // 150 rounds of a 3 s wait, a tap on the bird, a tap on the goblin and OK on the
                // gem popup make 450 s of play and 600 commands before the look.
                for (int i = 0; i < 150; i++)
                    taps.AddRange(new[] { "wait 3", "tap Character_Enemy_bird", "tap Character_Enemy_goblin", "click POPUP_BUTTON_CASH(Clone)/OK" });
                taps.Add("look");
                string run = game.PlayInMain(taps.ToArray());
                Assert.Contains("[server] Stage/Get_Stage_Cash_Gain_Info.aspx -> 0", run);
                Assert.True(int.Parse(Last(run, "textCash")) > 700, run);
            }
        }

        [Fact]
        public void TwoHoursAwayOfferTheOfflineReward()
        {
            using (var game = new GameRun())
            {
                // The empty first run only sets up a save. The saved date, kept as yyyyMMddHHmmss
                // text, is parsed, moved back two hours and written in the same format, and Play
                // then starts again from that save.
                game.PlayInMain();
                game.EditSave("UserData", u => u["date"] = DateTime.ParseExact((string)u["date"], "yyyyMMddHHmmss", null).AddHours(-2).ToString("yyyyMMddHHmmss"));
                // The attendance popup is closed first because it shows over Main at a start;
                // Collect then takes the offline reward, and the second look must no longer show
                // it.
                string run = game.Play("wait 10", "look", "click POPUP_DAILY_ATTEND_REWARD(Clone)/buttonOk", "wait 1",
                    "click POPUP_OFFLINE(Clone)/Collect", "wait 1", "look");
                string[] looks = run.Split("\n--\n");
                // The pattern accepts any time from 01:50 to 02:09, a window around the two hours
                // set above.
                Assert.Matches("Time \"Time away (01:5|02:0)", looks[0]);   // the clock follows the server's
                Assert.Contains("Price \"20\"", looks[0]);        // doubling costs OFFLINE_GOLD_GEM gems
                Assert.DoesNotContain("Time away", looks[1]);
            }
        }

        [Fact]
        public void LosingTheAllyPortalStepsBackAStage()
        {
            using (var game = new GameRun())
            {
                game.PlayInMain();
                game.EditSave("UserData", u => u["stage"] = 29);   // too far for a level-1 hero: the monsters reach the portal
                string run = game.Play("wait 40", "look");
                Assert.True(int.Parse(Last(run, "textStage")) < 29, run);
                // The stage is checked both on screen and in the save; this EditSave callback only
                // reads the saved value and asserts on it.
                game.EditSave("UserData", u => Assert.True((int)u["stage"] < 29, run));   // saved
            }
        }

        [Fact]
        public void AStrongHeroWinsTheDragonAndItsResultPaysGold()
        {
            using (var game = new GameRun())
            {
                game.PlayInMain();
                // The save and the server state are both changed before Play, so the next start
                // uses stage 10 and the raised item levels.
                game.EditSave("UserData", u => u["stage"] = 10);
                // the dragon's heroes fight at level 1, so the server's enchant level makes them strong
                game.EditServer(server => { foreach (JToken item in server.SelectTokens("ByUKey.*.Items[*]")) item["ENCHANT"] = 200; });
                // looks[0] is taken after 60 s with the result popup open; OK closes it, and 10 s
                // later looks[1] must show the gold paid.
                string run = game.Play("wait 60", "look", "click POPUP_DRAGON_RESULT(Clone)/OK", "wait 10", "look");
                string[] looks = run.Split("\n--\n");
                Assert.Contains("Win \"Victory\"", looks[0]);
                Assert.Contains("textGold \"+100\"", looks[0]);   // quest gold (at least 1) x the dragon's gold_max 100
                Assert.DoesNotContain("Victory", looks[1]);
                // Commas are removed before parsing, so a label like 1,234 parses; the gold must
                // be at least the +100 shown in the result.
                Assert.True(int.Parse(Last(looks[1], "textGold").Replace(",", "")) >= 100, run);
            }
        }

        [Fact]
        public void GameSpeedRunsTheBattleFasterAndTheBoostToggleHoldsItsTimer()
        {
            using (var game = new GameRun())
            {
                // Four Speed clicks, then 20 s of battle; then a boost is bought in the shop and
                // toggled, and its timer is read after 180 s with the toggle off and again after
                // another 180 s with it on.
                string run = game.PlayInMain("click Speed", "click Speed", "click Speed", "click Speed", "wait 20", "look",
                    "click ShopTab", "wait 1", "click Next", "click buttonBuy#1", "wait 2", "click toggleSpeed", "wait 180", "look",
                    "click toggleSpeed", "wait 180", "look");
                string[] looks = run.Split("\n--\n");
                // Reaching stage 2 within 20 s, a third of a normal-speed stage, shows that the
                // Speed clicks took effect.
                Assert.True(int.Parse(Last(looks[0], "textStage")) >= 2, looks[0]);   // a stage takes about 60 s at x1
                Assert.Contains("toggleSpeed [toggle: off]", looks[1]);
                // With the toggle off, 180 s pass and the timer still reads 29 m; once it is back
                // on, the next 180 s must bring the minutes below 29, which Split(' ')[0] takes
                // from the "N m" text.
                Assert.Equal("29 m", Last(looks[1], "textSpeed"));
                Assert.True(int.Parse(Last(looks[2], "textSpeed").Split(' ')[0]) < 29, looks[2]);
            }
        }

        [Fact]
        public void RebornWithGemsRestartsAtStageOne()
        {
            using (var game = new GameRun())
            {
                game.PlayInMain();
                game.EditSave("UserData", u => u["stage"] = 30);
                // The popup shown at a start is closed before the rebirth button; RebornGems picks
                // the gem way, and the commands after the macro confirm it and close the info
                // popup.
                string run = game.Play("wait 5", "click buttonOk", "click buttonRebirth", "wait 1", "click RebornGems", GameRun.Macro, "click OK", "wait 2", "click infoGet/OK", "wait 1", "look");
                Assert.Contains("[server] Community/Get_Play_Revive_Info.aspx -> 0", run);
                // After reborn from the saved stage 30, the stage label must read exactly 1.
                Assert.Equal("1", Last(run, "textStage"));
                Assert.Equal("650", Last(run, "textCash"));   // REVIVE_ADD_MEDAL_GEM
            }
        }

        [Fact]
        public void RotateTurnsTheScreenToLandscapeAndBack()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain("click buttonRotation", "wait 1", "look", "click buttonLandRotation", "wait 1", "look",
                    "click DungeonTab", "click Next", "click buttonEnter#1", "wait 1", "click buttonEnter#1", "wait 2",
                    "click buttonRotation", "wait 1", "look", "click buttonLandRotation", "wait 1", "look",
                    "click buttonRotation", "wait 1", "click buttonBack", "click OK", "wait 3", "look");
                // Five looks: landscape in Main, portrait again, landscape inside the dungeon,
                // portrait in the dungeon, and Main after leaving the dungeon while in landscape.
                string[] looks = run.Split("\n--\n");
                Assert.DoesNotContain("QuestTab", looks[0]);   // landscape shows the battle without the menu panels
                Assert.Contains("buttonLandRotation [button]", looks[0]);           // and the landscape menu
                Assert.DoesNotContain("buttonRotation", looks[0]);
                Assert.Contains("QuestTab", looks[1]);
                Assert.Contains("buttonRotation [button]", looks[1]);
                Assert.Contains("Material0", looks[2]);        // the dungeon turns with its own menu
                Assert.Contains("buttonLandRotation [button]", looks[2]);
                Assert.DoesNotContain("buttonRotation", looks[2]);
                Assert.Contains("buttonRotation [button]", looks[3]);
                Assert.DoesNotContain("buttonLandRotation", looks[3]);
                Assert.Contains("Lose \"Defeat\"", looks[4]);  // left in landscape, back in Main with its result
            }
        }
    }
}
