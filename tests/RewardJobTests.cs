// Rewards and mail: a daily quest's reward, resetting the daily quests for gems, achievement and user
// level rewards, the daily attendance, the mailbox (claim all, claim one with its hero choice, delete), coupons and
// the rankings with another player's deck.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Rewards are checked three ways: on screen, by the server requests in the log, and by the
    /// server's saved state.
    /// </summary>
    public class RewardJobTests
    {
        // The last screen the run printed.
        static string Last(string run)
        {
            // Takes the screen before the text that follows the final "--" separator.
            string[] looks = run.Split("\n--");
            return looks[looks.Length - 2];
        }

        /// <summary>
        /// Returns the first textCash value on the screen. First throws if there is none, which
        /// fails the test.
        /// </summary>
        static string Cash(string screen) { return Regex.Matches(screen, "textCash \"([^\"]*)\"").First().Groups[1].Value; }

        /// <summary>
        /// The state holds one account, so the first property is the player.
        /// </summary>
        static JObject Player(JObject accounts) { return (JObject)accounts.Properties().First().Value; }

        [Fact]
        public void ADailyQuestDoneInPlayPaysItsReward()
        {
            using (var game = new GameRun())
            {
                game.PlayInMain();
                // Today's quests include "Advance" (reach stage 5), and the player stands at stage 4.
                game.EditSave("MissionDatae", m =>
                {
                    // The list keeps four quests other than 2003 and then adds 2003 needing 5, so
                    // five quests are offered. Removing 2003 first avoids a duplicate.
                    var quests = ((JArray)m["questList"]).Where(q => (int)q["key"] != 2003).Take(4).ToList();
                    quests.Add(new JObject { ["key"] = 2003, ["index"] = 5, ["complete_value"] = 0, ["complete_max"] = 5, ["result_type"] = 0 });
                    m["questList"] = new JArray(quests);
                });
                // At stage 4, the 90 seconds of play can reach stage 5 and complete the quest in
                // play, not by an edit.
                game.EditSave("UserData", u => u["stage"] = 4);
                string run = game.Play("click buttonOk", "wait 90", "click DailyQuest", "wait 1", "look", "click buttonReward", "wait 1", "look");
                Assert.Contains("buttonText \"Claim / 5/5\"", run);
                Assert.Contains("[server] Community/Get_Daily_Quest_Reward_Info.aspx -> 0", run);
                Assert.Contains("Done \"Done\"", Last(run));
                // A claimed quest shows Done and no claim button.
                Assert.DoesNotContain("buttonText", Last(run));
                JObject state = JObject.Parse(File.ReadAllText(Path.Combine(game.DataPath, "server-state.json")));
                // The account started with 700 gems, and 710 means the reward was paid to the
                // server.
                Assert.Equal(710, (int)Player((JObject)state["ByUKey"])["Money"]["GEM"]);   // the HUD shows it at the next kill
            }
        }

        [Fact]
        public void ResettingTheDailyQuestsCostsGems()
        {
            using (var game = new GameRun())
            {
                // The first look shows the confirmation. OK sends the reset, and the wait lets the
                // new list arrive.
                string run = game.PlayInMain("click buttonOk", "click DailyQuest", "click buttonReset", "look", "click buttonOK", "wait 10", "look");
                Assert.Contains("textMessage \"Reset the daily quests?\"", run);
                Assert.Contains("[server] Community/Get_Daily_Quest_Reset_Info.aspx -> 0", run);
                // 700 gems less 650 shown means the reset cost 50.
                Assert.Equal("650", Cash(Last(run)));                // DAILY_QUEST_RESET_GEM
                // Five Number labels mean five fresh quests are listed.
                Assert.Equal(5, Regex.Matches(Last(run), "Number \"").Count);
            }
        }

        [Fact]
        public void AnAchievementAndAUserLevelRewardAreClaimed()
        {
            using (var game = new GameRun())
            {
                game.PlayInMain();
                // Raising the level on the server makes a level reward claimable in the next run.
                game.EditServer(s => Player((JObject)s["ByUKey"])["Level"] = 5);     // a player of user level 5
                string run = game.Play("click buttonOk", "click Achievements", "wait 1", "click buttonReward", "wait 1", "look",
                    "click Levels", "click buttonReward", "wait 1", "look");
                Assert.Equal(2, Regex.Matches(run, @"Community/Get_Achieve_Reward_Info\.aspx -> 0").Count);
                // The first look is on the achievements tab after the claim, where the claimed
                // step is replaced by its next one.
                Assert.Contains("textTitle \"Survivor II\"", run.Split("\n--")[0]);   // the next step after "Survivor I"
                string screen = Last(run);
                Assert.DoesNotContain("Survivor", screen);                           // one tab's list at a time
                Assert.Contains("objComplete \"Claimed\"", screen);
                // Starting from 700, the two claims add 10 and 20 to give 730.
                Assert.Equal("730", Cash(screen));                     // 10 and 20 gems
            }
        }

        [Fact]
        public void TheDailyAttendanceIsClaimedAndShowsClaimedFromTheOptions()
        {
            using (var game = new GameRun())
            {
                // The run starts from the first-run commands, so the attendance popup appears with
                // today's reward unclaimed.
                string run = game.Play(GameRun.FirstRun.Concat(new[] { "look", "click Day1/buttonGet", "wait 1", "click buttonOk", "click buttonOption",
                    "click buttonReward", "wait 1", "look" }).ToArray());
                Assert.Contains("objGlove \"Today\"", run);
                Assert.Contains("[server] Community/Get_Daily_Attend_Reward_Info.aspx -> 0", run);
                // Opened again from the options, the popup shows the day already claimed.
                Assert.Contains("OpeningText \"Daily attendance\"", Last(run));
                Assert.Contains("objComplete \"Claimed\"", Last(run));
            }
        }

        [Fact]
        public void MailIsClaimedAllAtOnceOrOneWithItsHeroChoiceAndDeleted()
        {
            using (var game = new GameRun())
            {
                game.PlayInMain();
                // Two mails are added on the server between runs: a plain gift and one that asks
                // for a hero choice.
                game.EditServer(s =>
                {
                    JArray mails = (JArray)Player((JObject)s["ByUKey"])["Mails"];
                    mails.Add(new JObject { ["Key"] = "901", ["Title"] = "Gift", ["Contents"] = "Some gems", ["Attach"] = "1,1,30", ["Created"] = DateTime.Now });
                    mails.Add(new JObject { ["Key"] = "902", ["Title"] = "Hero of your choice", ["Contents"] = "Pick one", ["Attach"] = "2,4,2", ["Created"] = DateTime.Now });
                });
                // Confirming the choice mail before a hero is picked gives a message. After the
                // second hero in the selection list is picked, the claim goes through. Delete then
                // removes the remaining mail.
                string run = game.Play("click buttonOk", "click buttonMail", "wait 1", "click buttonGet", "wait 1", "click Open", "wait 1",
                    "click buttonOk", "look", "click OK", "click Item1", "click POPUP_HERO_SELECT(Clone)/List/Item(Clone)#2", "wait 1", "look",
                    "click buttonOk", "wait 1", "look", "click Back", "click buttonDelete", "click OK", "wait 1", "look");
                // Two receive requests are made: one from the claim-all button and one from the
                // hero mail's claim.
                Assert.Equal(2, Regex.Matches(run, @"Community/Get_Post_Recv_Info\.aspx -> 0").Count);
                Assert.Contains("Message \"Choose a hero first.\"", run);
                Assert.Contains("textType \"Hero of your choice (2 stars)\"", run);
                Assert.Contains("textCount \"Veteran Archer\"", run);
                Assert.Contains("Name \"Veteran Archer\"", run);       // the hero's popup after the claim
                // 730 is 30 above the starting 700 gems.
                Assert.Contains("textCash \"730\"", run);
                Assert.Contains("[server] Community/Get_Post_Del_Info.aspx -> 0", run);
                // With no mail left, the list shows no titles.
                Assert.DoesNotContain("textTitle", Last(run));
                JObject state = JObject.Parse(File.ReadAllText(Path.Combine(game.DataPath, "server-state.json")));
                // The server's inventory now holds an item with ID 122 from the hero claim.
                Assert.Contains(Player((JObject)state["ByUKey"])["Items"], i => (int)i["ID"] == 122);
            }
        }

        [Fact]
        public void ACouponIsRedeemedOnceAndAnUnknownOneIsRefused()
        {
            using (var game = new GameRun())
            {
                // Each coupon result is checked by a look. The later coupon button under
                // MoreOptions opens another dialog, which is closed before the mailbox is opened.
                string run = game.PlayInMain("click buttonOk", "click buttonOption", "click buttonCoupon", "type inputID NOPE", "click buttonOK",
                    "wait 1", "look", "click OK", "type inputID WELCOME", "click buttonOK", "wait 1", "look", "click OK", "click buttonClose",
                    "click MoreOptions", "click buttonCoupon", "wait 1", "click buttonClose", "click buttonMail", "wait 1", "look");
                // The server refuses the unknown code with result 1010 and accepts WELCOME with
                // result 0.
                Assert.Contains("[server] item/Item_Coupon_Payment.aspx -> 1010", run);
                Assert.Contains("Message \"Unknown coupon code.\"", run);
                Assert.Contains("[server] item/Item_Coupon_Payment.aspx -> 0", run);
                Assert.Contains("Message \"Coupon accepted. Check your mailbox.\"", run);
                // Exactly two coupon requests appear: the unknown code and WELCOME.
                Assert.Equal(2, Regex.Matches(run, @"Item_Coupon_Payment\.aspx").Count);   // the IGAWorks dialog redeems nothing
                // The accepted coupon's reward arrives as a mail titled after its code.
                Assert.Contains("textTitle \"Coupon WELCOME\"", Last(run));
            }
        }

        [Fact]
        public void RankingsListThePlayersAndShowAnotherPlayersDeck()
        {
            using (var game = new GameRun())
            {
                game.PlayInMain();
                // Stage 30 lets the run perform a rebirth, which opens the ranking.
                game.EditSave("UserData", u => u["stage"] = 30);      // the ranking opens after the first rebirth
                game.EditServer(s =>
                {
                    JObject a = (JObject)s["ByUKey"];
                    // The rival is cloned from the player, so it has every field the server reads.
                    // Its ids, nickname and medals are then overwritten so it shows as a second
                    // player.
                    JObject rival = (JObject)Player(a).DeepClone();
                    rival["AccId"] = "rival";
                    rival["UKey"] = "19999999";
                    rival["Nick"] = "Rival";
                    rival["AccrueMedal"] = 5000;
                    // Its deck holds a single item with ENCHANT 2, which the deck view is expected
                    // to show as "+2".
                    rival["Items"] = new JArray(new JObject { ["UKEY"] = "19999998", ["ID"] = 121, ["CATEGORY"] = 1, ["GRADE"] = 1, ["EQUIP"] = 1, ["ENCHANT"] = 2 });
                    // The rival is stored under its own UKey, as the existing account is.
                    a["19999999"] = rival;
                });
                string run = game.Play("click buttonOk", "click buttonRebirth", "wait 1", "click RebornGems", GameRun.Macro, "click OK", "wait 2", "click infoGet/OK", "wait 1",
                    "click buttonRank", "wait 1", "look", "click Total", "wait 1", "look", "click UIRankItem(Clone)/Deck#1", "wait 1", "look");
                // looks[1] is the weekly ranking, looks[2] the total ranking, and the last look is
                // the rival's deck.
                string[] looks = run.Split("\n--");                // the first is the anti-macro check's
                Assert.Contains("[server] Community/Get_Weekly_Rank_List.aspx -> 0", run);
                Assert.Contains("Weekly medals", looks[1]);
                Assert.Contains("textName \"Rival\"", looks[1]);
                Assert.Contains("[server] Community/Get_Accrue_Rank_list_Info.aspx -> 0", run);
                Assert.Contains("Title \"Total ranking: medals\"", looks[2]);
                Assert.Contains("[server] Community/Get_Accrue_Rank_User_Info.aspx -> 0", run);
                Assert.Contains("Nick \"Rival\"", Last(run));
                Assert.Contains("Level \"+2\"", Last(run));
            }
        }
    }
}
