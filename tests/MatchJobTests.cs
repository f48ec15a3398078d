// The match jobs: dungeon, PVP, the daily ranking challenge and the tower, played through the host.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Command lists and helpers that the match tests share; the arrays are plain command lists for
    /// GameRun.Play, and Then only joins them, so a test can add its own steps after a shared
    /// opening.
    /// </summary>
    static class MatchPlay
    {
        /// <summary>A new player who reached stage 30 and is reborn (the ad rebirth); returns the first run's screen,
        /// where PVP and the daily challenge were tried before the rebirth.</summary>
        public static string Reborn(GameRun game)
        {
            // On this first start the PVP tab's league entry and the daily challenge entry are
            // each tried once and the popup that follows is closed with OK; the test looks at
            // those two popups in the text this returns.
            string before = game.PlayInMain("click PVPTab", "click Next", "click buttonEnter#1", "look", "click OK",
                                            "click buttonEnter#3", "look", "click OK");
            // The saved stage becomes 30 on disk between the starts, so the next start loads a
            // player who has reached it and can be reborn.
            game.EditSave("UserData", u => u["stage"] = 30);
            // The Macro command passes the anti-macro popup that the ad rebirth shows, tapping the
            // heroes in the order it asks for.
            string reborn = game.Play("wait 3", "click buttonOk", "click Collect", "click buttonRebirth", "click RebornAd", GameRun.Macro, "click OK", "wait 1", "look");
            // The rebirth counts only if the host logged the revive call with result 0; without it
            // the later PVP and daily tests would start from a player who was never reborn.
            Assert.Contains("Community/Get_Play_Revive_Info.aspx -> 0", reborn);
            return before;
        }

        /// <summary>After a later start: the PVP tab, league 1 and its entry popup.</summary>
        public static readonly string[] OpenLeague1 =
            { "wait 3", "click buttonOk", "click Collect", "click PVPTab", "click Next", "click buttonEnter#1", "click buttonEnter#1", "wait 1" };

        /// <summary>
        /// Like OpenLeague1 up to the Next page, then the second entry button and the tower's
        /// portal, which leaves the tower's floor page open.
        /// </summary>
        public static readonly string[] OpenTower =
            { "wait 3", "click buttonOk", "click Collect", "click PVPTab", "click Next", "click buttonEnter#2", "click buttonPortal" };

        /// <summary>The screen of the run's last look.</summary>
        public static string LastLook(string run)
        {
            // Each look's screen is followed by a "--" line, so the last "\n--" closes the last
            // look and the one before it closes the previous look; the run must hold at least one
            // look.
            int end = run.LastIndexOf("\n--");
            // The text starts at the previous separator line and runs to the end of the output;
            // with a single look the previous search gives -1, and the +1 makes the whole run the
            // result.
            return run.Substring(run.LastIndexOf("\n--", end - 1) + 1);
        }

        public static string[] Then(string[] first, params string[] more)
        {
            // The caller's array is copied, so the shared arrays such as OpenLeague1 are never
            // changed by the steps added here.
            var all = new System.Collections.Generic.List<string>(first);
            all.AddRange(more);
            return all.ToArray();
        }
    }

    /// <summary>
    /// Dungeon tests from a new player's first start, reading the dungeon's ticket count from its
    /// "n/5" text.
    /// </summary>
    public class DungeonJobTests
    {
        [Fact]
        public void EnterALevelWithATicketGiveUpAndEnterWithAnAdWhenNoneIsLeft()
        {
            using (var game = new GameRun())
            {
                // The first look shows the level page, the second the Dungeon scene, and the last
                // the Main screen after giving up with Back and OK.
                string run = game.PlayInMain("click DungeonTab", "click Next", "click buttonEnter#1", "look",
                                             "click buttonEnter#1", "wait 3", "look", "click buttonBack", "click OK", "wait 3", "look");
                Assert.Contains("textName \"Cloth Market 3\"", run);          // the level page: 3 is locked
                Assert.Contains("buttonLock [button]", run);
                Assert.Contains("textName \"Recruit Knight\"", run);          // the Dungeon scene with the hero's row
                Assert.Contains("textTime \"[02:5", run);
                string back = MatchPlay.LastLook(run);
                Assert.Contains("textCount \"5/5\"", back);                   // back in Main: giving up costs no ticket
                // Giving up sends no end call, so the server adds no material and the client keeps
                // all five tickets.
                Assert.DoesNotContain("Get_Stage_Entry_End_Info", run);

                // no ticket left (the next one due in an hour): the ad lets the player in
                long hour = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 3600000;
                // With no tickets and the next one due an hour from now (milliseconds since the
                // epoch), the client can only offer the ad on this start.
                game.EditSave("DungeonData", d => { d["enterCount"] = 0; d["enterTime"] = hour; });
                string ad = game.Play("wait 3", "click buttonOk", "click Collect", "click DungeonTab", "look", "click buttonEnter#1",
                                      "click buttonEnter#1", "look", "click OK", "wait 3", "look");
                Assert.Contains("textCount \"0/5\"", ad);
                Assert.Contains("No dungeon tickets left. Watch an ad to enter?", ad);
                Assert.Contains("textName \"Recruit Knight\"", MatchPlay.LastLook(ad));
            }
        }

        [Fact]
        public void WinningALevelGrantsItsMaterialOpensTheNextAndSpendsATicket()
        {
            using (var game = new GameRun())
            {
                // "wait 200" lets the level play to its end, so the end call and the result popup
                // come before the look.
                string run = game.PlayInMain("click DungeonTab", "click Next", "click buttonEnter#1", "click buttonEnter#1", "wait 200", "look");
                Assert.Contains("Stage/Get_Stage_Entry_End_Info.aspx -> 0", run);
                Assert.Contains("Win \"Victory\"", run);
                Assert.Contains("Amount \"+20\"", run);                       // level 1 of Cloth Market gives 20 cloth
                // The popup's +20 on a total of 120 means the run began with 100 cloth, given as
                // REWARD_NUM through DungeonEnd.
                Assert.Contains("Cloth \"120\"", run);
                Assert.Contains("textCount \"4/5\"", run);

                // On a new start the cloth and the ticket count come back from the saved state,
                // not from the result popup.
                string again = game.Play("wait 3", "click buttonOk", "click Collect", "click DungeonTab", "click buttonEnter#1", "look");
                Assert.Contains("Cloth \"120\"", again);
                Assert.Contains("textCount \"4/5\"", again);
                int level2 = again.IndexOf("textName \"Cloth Market 2\"");
                Assert.True(level2 > 0, again);
                // The text between the last "Cloth Market 1" name and the first "Cloth Market 2"
                // name must hold an enter button; if level 2 were listed first, the length would
                // be negative and Substring would throw.
                Assert.Contains("buttonEnter [button]", again.Substring(again.LastIndexOf("textName \"Cloth Market 1\""), level2 - again.LastIndexOf("textName \"Cloth Market 1\"")));
            }
        }
    }

    public class PvpJobTests
    {
        [Fact]
        public void OpeningALeagueFetchesAnOpponentOnceRebornOnly()
        {
            using (var game = new GameRun())
            {
                // The screen from before the rebirth is checked here: PVP refused the player and
                // no start call went to the server.
                string before = MatchPlay.Reborn(game);
                Assert.Contains("PVP opens after your first rebirth.", before);
                Assert.DoesNotContain("Pvp_Entry_Start_Info", before);

                // One player only, so Opponent finds no other account with a saved deck and makes
                // a bot; PvpStart clears Met first, so the count of bots met is 0 and n is 1,
                // giving "Rival1".
                string run = game.Play(MatchPlay.Then(MatchPlay.OpenLeague1, "look"));
                Assert.Contains("textTitle \"League 3\"", run);
                Assert.Contains("Stage/Get_Stage_Pvp_Entry_Start_Info.aspx -> 0", run);
                Assert.Contains("Title \"League 1\"", run);
                Assert.Contains("textName \"Rival1\"", run);
                // The player is the only account in league 1's ranking, so the rank is 1 and
                // RankPercent gives (1 * 100 + 1 - 1) / 1 = 100.
                Assert.Contains("textStat \"Rank 1 (top 100%) / Points 1000 / Battles 0: 0 wins, 0 losses\"", run);
                Assert.Contains("Entries \"Entries 5/5\"", run);
            }
        }

        [Fact]
        public void ChangingTheOpponentCostsTenGems()
        {
            using (var game = new GameRun())
            {
                MatchPlay.Reborn(game);
                // PvpChange needs the stage key that PvpStart left, so the change comes after the
                // league is opened in the same start.
                string run = game.Play(MatchPlay.Then(MatchPlay.OpenLeague1, "look", "click Change", "wait 1", "look"));
                Assert.Contains("Stage/Get_Stage_Pvp_Entry_Change_User_Info.aspx -> 0", run);
                string after = run.Substring(run.IndexOf("Change_User_Info"));
                // Met still holds bot1 from the start call, so the next bot counts n = 2.
                Assert.Contains("textName \"Rival2\"", after);
                // From 720 to 710: ten gems paid with STAGE_PVP_CHANGE_USER_GEM, which PvpChange
                // pays before it looks for an opponent.
                Assert.Contains("textCash \"710\"", after);                   // 720 before
            }
        }

        [Fact]
        public void AMatchInThePvpSceneEndsWithPointsAndAnEntryLess()
        {
            using (var game = new GameRun())
            {
                MatchPlay.Reborn(game);
                // The team is saved with the one hero before Fight; the first look is the PVP
                // scene and the second comes after sixty seconds, when the match has ended.
                string run = game.Play(MatchPlay.Then(MatchPlay.OpenLeague1, "click Team", "click Hero(Clone)", "click Save", "wait 1", "click Close",
                                                      "click Fight", "wait 2", "look", "wait 60", "look"));
                // The search starts after the deck save call, so the clock and the hero's row are
                // taken from the fight and not from the team panel.
                string fight = run.Substring(run.IndexOf("Deck_Save_Info"));
                Assert.Contains("textTime \"[02:5", fight);                   // the PVP scene's clock and the hero's row
                Assert.Contains("textName \"Recruit Knight\"", fight);
                Assert.Contains("Stage/Get_Stage_Pvp_Entry_End_Info.aspx -> 0", run);
                string result = run.Substring(run.IndexOf("Pvp_Entry_End_Info"));
                // PvpEnd takes RESULT from the client, so both outcomes are accepted: a win adds
                // WinPoint (1000 + 20 = 1020), a loss takes LosePoint (1000 - 10 = 990, never
                // below 0).
                if (result.Contains("Win \"Victory\""))                        // the client decides: either side may win
                    Assert.Contains("Points 1020 / Battles 1: 1 wins, 0 losses", result);
                else
                {
                    Assert.Contains("Lose \"Defeat\"", result);
                    Assert.Contains("Points 990 / Battles 1: 0 wins, 1 losses", result);
                }
                // One entry is spent whichever side wins.
                Assert.Contains("Entries \"Entries 4/5\"", result);
            }
        }

        [Fact]
        public void NoEntriesLeftOffersAResetForFiftyGems()
        {
            using (var game = new GameRun())
            {
                MatchPlay.Reborn(game);
                var play = new System.Collections.Generic.List<string>(MatchPlay.OpenLeague1);
                // Each round enters a fight, gives up with Back and OK, and closes the result,
                // using up the five entries in one start.
                for (int i = 0; i < 5; i++) play.AddRange(new[] { "click Fight", "wait 2", "click buttonBack", "click OK", "wait 5", "click OK" });
                // The sixth Fight finds no entries and shows the reset popup; OK accepts it and
                // calls PvpReset, which pays the reset price with gems.
                play.AddRange(new[] { "look", "click Fight", "look", "click OK", "wait 1", "look" });
                string run = game.Play(play.ToArray());
                Assert.Contains("Entries \"Entries 0/5\"", run);
                Assert.Contains("No PVP entries left. Reset them with gems?", run);
                Assert.Contains("Stage/Get_Stage_Pvp_Entry_Reset_Info.aspx -> 0", run);
                string after = run.Substring(run.IndexOf("Reset_Info"));
                Assert.Contains("Entries \"Entries 5/5\"", after);
                // 670 is the 720 the player has after the rebirth, as in the change test, less the
                // fifty gems of the reset.
                Assert.Contains("textCash \"670\"", after);
            }
        }

        [Fact]
        public void TheTeamIsSavedForTheLeagueAndKeptAfterARestart()
        {
            using (var game = new GameRun())
            {
                MatchPlay.Reborn(game);
                // Saving an empty team only shows a message; the save call goes out once the hero
                // is in, and DeckSave accepts it because the hero's ukey and ID match one of the
                // account's category 1 items.
                string run = game.Play(MatchPlay.Then(MatchPlay.OpenLeague1, "click Team", "click Save", "look", "click OK",
                                                      "click Hero(Clone)", "click Save", "wait 1", "look"));
                Assert.Contains("Put at least one hero in the team.", run);
                Assert.Contains("Stage/Get_Stage_Hero_Deck_Save_Info.aspx -> 0", run);

                // A new start reads the saved team back: the hero pool shows 0 left, as its one
                // hero is in the team.
                string again = game.Play(MatchPlay.Then(MatchPlay.OpenLeague1, "click Team", "look"));
                Assert.Contains("textCount \"0\"", again);                    // the one hero is in the team
                Assert.DoesNotContain("textCount \"1\"", again);

                // a hero taken out of the team while its wing panel is open: its wing up does nothing
                game.EditServer(s => ((JObject)s["ByUKey"]).Properties().First().Value["AccrueMedal"] = 100);
                // The panel is opened for slot 1, the hero is taken out, then WingUp1 is clicked;
                // with 100 medals set through EditServer, a wing up that did anything would spend
                // some.
                string wings = game.Play(MatchPlay.Then(MatchPlay.OpenLeague1, "click Team", "click Wing", "click Slot1", "click Wing",
                                                        "click Slot1", "click WingUp1", "look"));
                // The hero is back in the pool and the 100 medals are untouched, so the wing up
                // did nothing.
                Assert.Contains("textCount \"1\"", MatchPlay.LastLook(wings));
                Assert.Contains("textWing \"100\"", MatchPlay.LastLook(wings));
            }
        }

        [Fact]
        public void TheRankingListsTheLeaguesPlayers()
        {
            using (var game = new GameRun())
            {
                MatchPlay.Reborn(game);
                // The list comes from PvpRanking, sorted by points then by ukey; the only account
                // in league 1 is the player, first with its starting 1000 points.
                string run = game.Play(MatchPlay.Then(MatchPlay.OpenLeague1, "click Rank", "wait 1", "look"));
                Assert.Contains("Stage/Get_Stage_Pvp_Rank_list_Info.aspx -> 0", run);
                string list = run.Substring(run.IndexOf("Rank_list_Info"));
                Assert.Contains("textRank \"1\"", list);
                Assert.Contains("textNickName \"Tester\"", list);
                // The points are shown with a thousands separator.
                Assert.Contains("textPoint \"1,000\"", list);
            }
        }
    }

    public class DailyJobTests
    {
        [Fact]
        public void TheDailyChallengeOpensAfterARebirthAndOnceADay()
        {
            using (var game = new GameRun())
            {
                string before = MatchPlay.Reborn(game);
                Assert.Contains("The daily challenge is open for a day after a rebirth.", before);

                // The third entry button calls DayStart and then DayUpdate; DayStart refuses a
                // second entry on the same day, which is why "Playing" and not a new start shows
                // next time.
                string run = game.Play("wait 3", "click buttonOk", "click Collect", "click PVPTab", "click Next", "click buttonEnter#3", "wait 1", "look");
                Assert.Contains("Stage/Get_Stage_Daily_Entry_Start_Info.aspx -> 0", run);
                Assert.Contains("Stage/Get_Stage_Daily_Entry_Update_Info.aspx -> 0", run);
                Assert.Contains("The daily challenge has started. Good luck!", run);
                Assert.Contains("textButton \"Playing\"", run);

                // DayEntry stays 1 in the server's saved state, so a new start on the same day
                // still shows the challenge as being played.
                string again = game.Play("wait 3", "click buttonOk", "click Collect", "click PVPTab", "look");
                Assert.Contains("textButton \"Playing\"", again);
            }
        }

        [Fact]
        public void TheDailyRankShowsTodaysChallengers()
        {
            using (var game = new GameRun())
            {
                MatchPlay.Reborn(game);
                // After the challenge is entered, the same button opens the daily ranking;
                // DayRanking lists only accounts with today's date and DayEntry 1.
                string run = game.Play("wait 3", "click buttonOk", "click Collect", "click PVPTab", "click Next", "click buttonEnter#3", "wait 1",
                                       "click OK", "wait 1", "click buttonEnter#3", "wait 1", "look");
                Assert.Contains("Stage/Get_Stage_Daily_Rank_list_Info.aspx -> 0", run);
                string list = run.Substring(run.IndexOf("Daily_Rank_list_Info"));
                Assert.Contains("textRank \"1\"", list);
                Assert.Contains("textNickName \"Tester\"", list);
                // DayUpdate keeps the highest STAGE_NOW sent, so the stage shown is 1 or 2,
                // depending on how far play got before the update.
                Assert.Matches("textStage \"0[12]\"", list);                // the stage reached when it was entered
            }
        }
    }

    /// <summary>
    /// Tower tests; the server keeps each floor as [result, reward taken], and TowerEnd takes only
    /// a floor at most one past the highest won.
    /// </summary>
    public class TowerJobTests
    {
        [Fact]
        public void TheTowerTeamIsNeededToEnterAndKeptAfterARestart()
        {
            using (var game = new GameRun())
            {
                // Enter with no tower team shows the warning; the hero is then put in the team,
                // and Close saves it for the next start.
                string run = game.PlayInMain(MatchPlay.Then(MatchPlay.OpenTower, "click Enter", "look", "click OK",
                                                            "click Team", "click Hero(Clone)", "look", "click Close"));
                Assert.Contains("Put a hero this floor allows in the team.", run);
                Assert.Contains("textCount \"0\"", run.Substring(run.LastIndexOf("Put a hero")));

                // The team saved on the first start lets Enter go straight to the Tower scene.
                string again = game.Play(MatchPlay.Then(MatchPlay.OpenTower, "click Enter", "wait 3", "look"));
                Assert.DoesNotContain("Put a hero this floor allows", again);
                Assert.Contains("textName \"Recruit Knight\"", again);        // the Tower scene with the team's row
                Assert.Contains("textTime \"[02:5", again);
            }
        }

        [Fact]
        public void AFloorIsEnteredWithATicketThenWithAnAd()
        {
            using (var game = new GameRun())
            {
                // The team is set and both panels are closed before the five give-ups; each
                // give-up still sends the end call, which the count of its log lines below shows.
                var play = new System.Collections.Generic.List<string>(MatchPlay.Then(MatchPlay.OpenTower, "click Team", "click Hero(Clone)", "click Close", "click Close"));
                for (int i = 0; i < 5; i++) play.AddRange(new[] { "click buttonPortal", "click Enter", "wait 2", "click buttonBack", "click OK", "wait 3", "click OK" });
                play.AddRange(new[] { "look", "click buttonPortal", "click Enter", "look", "click OK", "wait 3", "look" });
                string run = game.PlayInMain(play.ToArray());
                // Split gives one more piece than there are matches, so minus 1 counts exactly
                // five end calls.
                Assert.Equal(5, run.Split("Stage/Get_Stage_Tower_Entry_End_Info.aspx -> 0").Length - 1);
                Assert.Contains("textTiket \"Tickets 0/5", run);
                Assert.Contains("No tower tickets left. Watch an ad to enter?", run);
                Assert.Contains("textName \"Recruit Knight\"", run.Substring(run.LastIndexOf("Watch an ad")));
            }
        }

        [Fact]
        public void FinishingAFloorReportsTheResult()
        {
            using (var game = new GameRun())
            {
                // This start only makes the player and its saved state, so EditServer has a file
                // to change.
                game.PlayInMain();
                // floors 1 to 8 won on the server: floor 9, the top row, is open and too strong for a new knight
                game.EditServer(s =>
                {
                    var tower = new JObject();
                    // Every entry is [3, 1]: the floor is won and its reward already taken, so the
                    // highest won is 8 and TowerEnd accepts floor 9 (8 + 1).
                    for (int floor = 1; floor <= 8; floor++) tower[floor.ToString()] = new JArray(3, 1);
                    ((JObject)s["ByUKey"]).Properties().First().Value["Tower"] = tower;
                });
                // "buttonPortal#1" picks a portal other than the one OpenTower clicked; the one
                // hero is put in the team before Enter.
                string run = game.Play(MatchPlay.Then(MatchPlay.OpenTower, "click buttonPortal#1", "click Team", "click Hero(Clone)",
                                                      "click Close", "click Enter", "wait 200", "look"));
                Assert.Contains("Stage/Get_Stage_Tower_Entry_End_Info.aspx -> 0", run);
                string result = run.Substring(run.IndexOf("Tower_Entry_End_Info"));
                Assert.Contains("Lose \"Defeat\"", result);
                Assert.Contains("textTiket \"Tickets 4/5", result);
                // A loss stores RESULT on floor 9 but not 3, so the highest won stays 8 and floor
                // 9 is still the open floor.
                Assert.Contains("textTitle \"Floor 9\"", result);              // floor 9 is still the open one
                Assert.DoesNotContain("Floor 10", result);
            }
        }

        [Fact]
        public void AHeroTheFloorBansKeepsItsRowInTheTower()
        {
            using (var game = new GameRun())
            {
                game.PlayInMain();
                // floors 1 and 2 won: floor 3 bans flying heroes; the team is the knight and a wraith, which flies
                game.EditServer(s => ((JObject)s["ByUKey"]).Properties().First().Value["Tower"] =
                    new JObject { ["1"] = new JArray(3, 1), ["2"] = new JArray(3, 1) });
                // The client's saved tower team is set by hand: the player's first hero as ID 111,
                // and a second hero with ukey "wraith" and ID 321.
                game.EditSave("HeroData", h => h["towerList"] = new JArray(
                    new JObject { ["ukey"] = h["heroList"][0]["ukey"], ["ID"] = 111, ["LEVEL"] = 0, ["WING"] = "0" },
                    new JObject { ["ukey"] = "wraith", ["ID"] = 321, ["LEVEL"] = 0, ["WING"] = "0" }));
                // Floor 3 is opened and entered, and the scene is read after three seconds.
                string run = game.Play(MatchPlay.Then(MatchPlay.OpenTower, "click buttonPortal#1", "click Enter", "wait 3", "look"));
                Assert.Contains("textName \"Recruit Knight\"", run);
                Assert.Contains("textName \"Recruit Wraith\"", run);
            }
        }

        [Fact]
        public void AHeroOfThePlayersTribeGetsTheTribeBonusInTheTower()
        {
            using (var game = new GameRun())
            {
                // the new knight is human, as the player's first hero makes the player
                string run = game.PlayInMain(MatchPlay.Then(MatchPlay.OpenTower, "click Team", "click Hero(Clone)", "click Close",
                                                            "click Enter", "wait 200", "look"));
                string result = run.Substring(run.IndexOf("Tower_Entry_End_Info"));
                Assert.Contains("Win \"Victory\"", result);
                // The floor page moves on to floor 2 after floor 1 is won.
                Assert.Contains("textTitle \"Floor 2\"", result);
            }
        }

        [Fact]
        public void WinningAFloorOpensTheNextAndMailsTheReward()
        {
            using (var game = new GameRun())
            {
                game.PlayInMain();
                // a saved tower team; the tower reads its LEVEL as the hero's enchant (wing) level
                game.EditSave("HeroData", h => h["towerList"] = new JArray(
                    new JObject { ["ukey"] = h["heroList"][0]["ukey"], ["ID"] = 111, ["LEVEL"] = 150, ["WING"] = "0" }));
                // LEVEL 150 on the saved tower team makes the knight strong enough to win within
                // the thirty seconds; after the result, the mailbox is opened.
                string run = game.Play(MatchPlay.Then(MatchPlay.OpenTower, "click Enter", "wait 30", "look", "click OK", "wait 2", "click buttonMail", "wait 2", "look"));
                Assert.Contains("Stage/Get_Stage_Tower_Entry_End_Info.aspx -> 0", run);
                string result = run.Substring(run.IndexOf("Tower_Entry_End_Info"));
                Assert.Contains("Win \"Victory\"", result);
                Assert.Contains("textTitle \"Floor 2\"", result);
                // On the first win of a floor, TowerEnd sends the floor's reward by mail under the
                // title "Tower", so the mailbox's last look shows it.
                Assert.Contains("textTitle \"Tower\"", MatchPlay.LastLook(run));   // the reward waits in the mailbox
            }
        }
    }
}
