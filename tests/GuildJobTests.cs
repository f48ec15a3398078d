// The guild jobs, played through the host by several players who share one server state (GameRun.As):
// "Tester" founds the guild Alpha, "Second" and "Third" join it, apply to it, gift and get managed.
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Each test builds one GameRun, so all players in a test share its server state, and
    /// GameRun.As picks whose run the next Play is. Guild data is checked both on screen and in
    /// server-state.json under DataPath.
    /// </summary>
    public class GuildJobTests
    {
        // The attendance and offline popups show over Main at a start (until attendance is claimed; after a minute away).
        static readonly string[] OpenGuild = { "wait 5", "click buttonOk", "click Collect", "click Guild", "wait 2" };
        /// <summary>
        /// The Join button on a row of the guild list; in the tests that use it Alpha is the only
        /// guild, so it is Alpha's row.
        /// </summary>
        const string JoinRow = "click UIGuild_list_item(Clone)/Join";

        /// <summary>
        /// Returns a new array of first followed by more, leaving both inputs untouched;
        /// Then(OpenGuild, "look") gives OpenGuild's five commands plus "look".
        /// </summary>
        static string[] Then(string[] first, params string[] more)
        {
            return first.Concat(more).ToArray();
        }

        /// <summary>A new player's first run under this nickname, then the guild button and these commands.</summary>
        static string NewPlayer(GameRun game, string nick, params string[] commands)
        {
            // As must come before Play so that the run belongs to this nickname. In the copy of
            // GameRun.FirstRun the exact "type Nickname Tester" entry is swapped for this nick and
            // every other entry is kept, so the first run, OpenGuild and the given commands play
            // as one start.
            game.As(nick);
            return game.Play(Then(GameRun.FirstRun.Select(c => c == "type Nickname Tester" ? "type Nickname " + nick : c).ToArray(),
                                  Then(OpenGuild, commands)));
        }

        static string LastLook(string run)
        {
            // Returns the text from the second-to-last "\n--" (starting at its dashes) to the end,
            // which is the last look when every look ends with a separator. With a single
            // separator the inner search finds nothing and the whole run comes back; callers that
            // want the look before the last first cut the run at its last separator.
            int end = run.LastIndexOf("\n--");
            return run.Substring(run.LastIndexOf("\n--", end - 1) + 1);
        }

        static int Count(string text, string what)
        {
            // Counts the occurrences of what by splitting on it: three occurrences give four
            // pieces, so the result is 3.
            return text.Split(what).Length - 1;
        }

        static JObject Guild(GameRun game)
        {
            // Reads the saved server state from disk and returns the first guild; the tests that
            // call it found only Alpha. An empty Guilds list makes First() throw.
            return (JObject)JObject.Parse(File.ReadAllText(Path.Combine(game.DataPath, "server-state.json")))["Guilds"].First();
        }

        /// <summary>Tester's first run, 2000 gems, then the guild Alpha (Demon) founded; returns that start's output.</summary>
        static string Found(GameRun game, bool approval, params string[] commands)
        {
            // As and PlayInMain come first, so the first ByUKey entry, whose value gets 2000 gems,
            // is Tester's, the only player so far. Creating Alpha then leaves 1000, as the
            // creation test checks, and approval picks the Approval or the Auto join rule.
            game.As("Tester");
            game.PlayInMain();
            game.EditServer(s => s["ByUKey"].First().First()["Money"]["GEM"] = 2000);
            return game.Play(Then(OpenGuild, Then(new[] { "click Create", "type inputName Alpha", "type inputNotice Hello all", "click Demon",
                                                          approval ? "click Approval" : "click Auto", "click CreateGuild", "wait 2" }, commands)));
        }

        [Fact]
        public void TheGuildButtonListsGuildsByPageAndFindsOneByName()
        {
            using (var game = new GameRun())
            {
                game.PlayInMain();
                game.EditServer(s =>
                {
                    // Twelve guilds, Guild00 to Guild11 with ids from 20000000, fill two list
                    // pages, so Next shows page 2 with Guild11 and without Guild00.
                    for (int i = 0; i < 12; i++)
                        ((JArray)s["Guilds"]).Add(new JObject { ["Id"] = 20000000 + i, ["Name"] = "Guild" + i.ToString("00"), ["Intro"] = "",
                                                                ["Type"] = 1, ["Class"] = 1 });
                });
                // Four looks: page 1, page 2, the message for the one-letter search "G", and the
                // result of searching "guild11", which finds Guild11 despite the lower case and
                // leaves Guild10 out.
                string run = game.Play(Then(OpenGuild, "look", "click Next", "wait 1", "look", "click Search", "type inputID G", "click buttonOK",
                                            "look", "click OK", "click Search", "type inputID guild11", "click buttonOK", "wait 1", "look"));
                Assert.Contains("Guild/Guild_List.aspx -> 100", run);               // no guild of my own: the join popup
                Assert.Contains("txtPage \"Guild list(1/2)\"", run);
                Assert.Contains("txtGuildName \"Guild09 (LV.1)\"", run);
                // Splitting on "\n--" puts the page-2 look at index 1 and the one-letter search
                // message at index 2.
                string[] looks = run.Split("\n--");
                Assert.Contains("txtPage \"Guild list(2/2)\"", looks[1]);
                Assert.Contains("txtGuildName \"Guild11 (LV.1)\"", looks[1]);
                Assert.DoesNotContain("Guild00", looks[1]);
                Assert.Contains("Message \"Enter at least two characters.\"", looks[2]);
                Assert.Contains("txtPage \"Guild list(1/1)\"", LastLook(run));
                Assert.DoesNotContain("Guild10", LastLook(run));
            }
        }

        [Fact]
        public void CreatingAGuildNeedsAThousandGemsAndANameAndMakesMeItsMaster()
        {
            using (var game = new GameRun())
            {
                // Three looks: the gem message, the shop after its OK, and the quest panel after
                // Next and QuestTab.
                string poor = game.PlayInMain(Then(OpenGuild, "click Create", "type inputName Alpha", "click CreateGuild", "look", "click OK", "wait 1", "look",
                                                    "click Next", "click QuestTab", "wait 1", "look"));
                Assert.Contains("Message \"Not enough gems.\"", poor);
                Assert.DoesNotContain("Guild_Create", poor);
                Assert.Contains("CashTab [toggle: on]", poor.Split("\n--")[1]);       // "Go to shop" opens the gem packs
                Assert.Contains("textName \"Chop Wood\"", LastLook(poor));         // a tap on the tab still on brings its panel back
                Assert.DoesNotContain("CashTab", LastLook(poor));

                // With 2000 gems the one-letter name "A" is refused first, and only the second
                // try, with Alpha, reaches Guild_Create.
                game.EditServer(s => s["ByUKey"].First().First()["Money"]["GEM"] = 2000);
                string run = game.Play(Then(OpenGuild, "click Create", "type inputName A", "click CreateGuild", "look", "click OK",
                                            "type inputName Alpha", "type inputNotice Hello all", "click Demon", "click CreateGuild", "wait 2", "look"));
                Assert.Contains("Message \"Enter at least two characters.\"", run);
                Assert.Contains("Guild/Guild_Create.aspx -> 0", run);
                string main = LastLook(run);
                Assert.Contains("txtGuildName \"LV.1 Alpha\"", main);
                Assert.Contains("txtTribeName \"Demon\"", main);
                Assert.Contains("txtMemberCnt \"1/30\"", main);
                Assert.Contains("txtMyInfo \"-Grade: Master / -Points: 0\"", main);

                string again = game.Play(Then(OpenGuild, "look"));
                Assert.Contains("txtNotice \"Hello all\"", LastLook(again));
                // The saved gem balance shows the price of creation: 2000 - 1000 = 1000.
                Assert.Equal(1000, (int)JObject.Parse(File.ReadAllText(Path.Combine(game.DataPath, "server-state.json")))["ByUKey"].First().First()["Money"]["GEM"]);
            }
        }

        [Fact]
        public void APlayerAppliesSeesTheApplicationTakesItBackAndAppliesAgain()
        {
            using (var game = new GameRun())
            {
                Found(game, true);
                // Second applies, takes the application back and applies again: three Join calls,
                // each answered 0, yet the saved state must end with a single applicant.
                string run = NewPlayer(game, "Second", "look", JoinRow, "wait 1", "look", "click OK", "click Cancel", "wait 1", "look",
                                       JoinRow, "wait 1", "look", "click Tabs/Join", "wait 1", JoinRow, "click OK", "look");
                string[] looks = run.Split("\n--");
                Assert.Contains("txtJoinState \"Approval needed\"", looks[0]);
                Assert.Contains("Message \"You applied to Alpha.\"", looks[1]);
                Assert.Contains("Guild/Guild_Join_Request.aspx -> 0", looks[2]);
                Assert.Contains("txtGuildName \"Alpha (LV.1)\"", looks[2]);          // my applications
                Assert.Contains("Label \"Cancel\"", looks[2]);
                Assert.DoesNotContain("Alpha", looks[3]);                               // taken back
                Assert.Contains("Join [button, off]", LastLook(run));                  // applied again
                Assert.Equal(3, Count(run, "Guild/Guild_Join.aspx -> 0"));
                Assert.Single(Guild(game)["Applicants"]);
            }
        }

        [Fact]
        public void APlayerJoinsAnOpenGuildAndLeavesIt()
        {
            using (var game = new GameRun())
            {
                // With the Auto rule Second joins at once (2/30); after leaving, Second sees the
                // join list again and Alpha is back to one member, 1/30.
                Found(game, false);
                string run = NewPlayer(game, "Second", JoinRow, "wait 2", "look", "click More", "click Leave", "click OK", "wait 1", "look",
                                       "click OK", "click Guild", "wait 2", "look");
                string[] looks = run.Split("\n--");
                Assert.Contains("txtMemberCnt \"2/30\"", looks[0]);
                Assert.Contains("txtMyInfo \"-Grade: Member / -Points: 0\"", looks[0]);
                Assert.Contains("Message \"You left the guild.\"", looks[1]);
                Assert.Contains("JoinOn \"[Join a guild]\"", LastLook(run));
                Assert.Contains("txtMemberCnt \"1/30\"", LastLook(run));
                Assert.Single(Guild(game)["Members"]);
            }
        }

        [Fact]
        public void AttendanceRewardsOnceADay()
        {
            using (var game = new GameRun())
            {
                // The look before the last, cut at the last separator, shows Attendance still on;
                // the last look shows the reward of 10 and the button turned off.
                string run = Found(game, false, "click More", "look", "click Attendance", "wait 1", "look");
                Assert.Contains("Attendance [button]", LastLook(run.Substring(0, run.LastIndexOf("\n--"))));
                Assert.Contains("Guild/Guild_Attend_Member.aspx -> 0", run);
                Assert.Contains("Message \"Attendance checked! You got a reward.\"", LastLook(run));
                Assert.Contains("Amount \"10\"", LastLook(run));
                Assert.Contains("Attendance [button, off]", LastLook(run));

                // A new start still shows the button off, and the guild's Point holds only the 10
                // from the single attendance.
                string again = game.Play(Then(OpenGuild, "click More", "look"));
                Assert.Contains("Attendance [button, off]", LastLook(again));
                Assert.Equal(10, (int)Guild(game)["Point"]);
            }
        }

        [Fact]
        public void AMemberSendsAGiftAndTheMasterSendsOneBack()
        {
            using (var game = new GameRun())
            {
                Found(game, false);
                // Second joins Alpha and sends one gift from the Members list; the counter then
                // reads 4/5.
                string sent = NewPlayer(game, "Second", JoinRow, "wait 2", "click Members", "wait 1", "click Gift", "click OK", "wait 1", "look");
                Assert.Contains("Guild/Guild_Send_Gift.aspx -> 0", sent);
                Assert.Contains("txtCnt \"Gifts left 4/5\"", LastLook(sent));
                Assert.Contains("Gift [button, off]", LastLook(sent));

                game.As("Tester");
                // As Tester, the gift list shows Second's gift with a send-back button; sending it
                // leaves Tester at 9/10, so the master's count starts from 10 where the member's
                // starts from 5.
                string back = game.Play(Then(OpenGuild, "click More", "click Gifts", "wait 1", "look", "click UIGuild_Rcv_Gift_list_item(Clone)/Gift",
                                             "click OK", "wait 1", "look"));
                Assert.Contains("Guild/Guild_Gift_List.aspx -> 0", back);
                string list = LastLook(back.Substring(0, back.LastIndexOf("\n--")));
                Assert.Contains("txtName \"Second\"", list);
                Assert.Contains("Label \"Send gift back\"", list);
                Assert.Contains("Guild/Guild_Send_Gift.aspx -> 0", back);
                Assert.Contains("txtCnt \"Gifts left 9/10\"", LastLook(back));

                game.As("Second");
                string later = game.Play(Then(OpenGuild, "click Members", "wait 1", "look"));
                Assert.Contains("Gift [button, off]", LastLook(later));          // one gift a day to each member
            }
        }

        [Fact]
        public void TheMasterAndAManagerHandleApplicantsGradesAndKicks()
        {
            using (var game = new GameRun())
            {
                Found(game, true);
                // Both apply under the Approval rule, so neither is a member yet.
                NewPlayer(game, "Second", JoinRow, "wait 1");
                NewPlayer(game, "Third", JoinRow, "wait 1");

                game.As("Tester");
                // Reject#2 and then Accept: the later steps expect Third rejected and Second
                // accepted, since Second is made Manager through Grade#2 and Third has to apply
                // again.
                string master = game.Play(Then(OpenGuild, "click Applicants", "wait 1", "look", "click Reject#2", "wait 1", "click Accept", "wait 1",
                                               "click Members", "wait 1", "click Grade#2", "click Manager", "click buttonOK", "wait 1", "look"));
                string[] looks = master.Split("\n--");
                Assert.Contains("txtName \"Second\"", looks[0]);
                Assert.Contains("txtName \"Third\"", looks[0]);
                Assert.Contains("Guild/Guild_Join_Accept.aspx -> 0", master);
                Assert.Contains("Guild/Guild_Member_Level.aspx -> 0", master);
                Assert.Contains("Message \"Second is now Manager.\"", LastLook(master));
                Assert.Contains("txtGrade \"<color=#ffff00>Manager</color>\"", LastLook(master));

                game.As("Third");
                // Third applies again so that the manager has an applicant to reject.
                game.Play(Then(OpenGuild, JoinRow, "wait 1"));
                game.As("Second");
                // The manager sees Manager as their own grade and Third among the applicants;
                // RejectAll empties the list both on screen and in the saved state.
                string manager = game.Play(Then(OpenGuild, "look", "click Applicants", "wait 1", "look", "click RejectAll", "wait 1", "look"));
                Assert.Contains("txtMyInfo \"-Grade: Manager / -Points: 0\"", manager);
                Assert.Contains("txtName \"Third\"", LastLook(manager.Substring(0, manager.LastIndexOf("\n--"))));
                Assert.DoesNotContain("Third", LastLook(manager));
                Assert.Empty(Guild(game)["Applicants"]);

                game.As("Tester");
                // Kick on the members list expels Second, the only member besides Tester.
                string kick = game.Play(Then(OpenGuild, "click Members", "wait 1", "click Kick", "click OK", "wait 1", "look"));
                Assert.Contains("Guild/Guild_Member_Out.aspx -> 0", kick);
                Assert.Contains("Message \"Second was expelled.\"", LastLook(kick));
                Assert.DoesNotContain("txtName \"Second\"", LastLook(kick));
            }
        }

        [Fact]
        public void TheMasterEditsNoticeTribeAndJoinRuleThenWaitsForTheNextChange()
        {
            using (var game = new GameRun())
            {
                // The first Save changes the notice, the tribe and the join rule; the second Save
                // right after it, with nothing changed, is refused with 1009 and the wait message.
                string run = Found(game, true, "click Manage", "type inputNotice Welcome", "click Furry", "click Auto", "click Save", "wait 1",
                                   "look", "click OK", "click Main", "look", "click Manage", "click Save", "wait 1", "look");
                string[] looks = run.Split("\n--");
                Assert.Contains("Guild/Guild_Manage.aspx -> 0", run);
                Assert.Contains("Message \"The guild settings were saved.\"", looks[0]);
                Assert.Contains("txtTribeName \"Furry\"", looks[1]);
                Assert.Contains("txtNotice \"Welcome\"", looks[1]);
                Assert.Contains("Guild/Guild_Manage.aspx -> 1009", run);
                Assert.Contains("Message \"Please wait before changing the settings again.\"", LastLook(run));

                // A new player sees the saved changes: the Auto rule shows as "Anyone can join",
                // next to the new notice.
                string list = NewPlayer(game, "Second", "look");
                Assert.Contains("txtJoinState \"Anyone can join\"", list);
                Assert.Contains("txtNotice \"Welcome\"", list);
            }
        }
    }
}
