// Options and account: sound toggles kept across a restart, language, nickname, save and load by
// key, account link through the sign-in stand-ins, external links. Chat: the SignalR chat's guild and
// free channels, the Photon chat's channels. Menu tutorial talks. The start and the first
// run are in StartTests.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Helpers that read the text a run prints, in which each looked-at screen is followed by a
    /// separator line starting with "--".
    /// </summary>
    static class Screens
    {
        // The last screen the run printed.
        public static string Last(string run)
        {
            // Splitting on the separator leaves whatever follows the final separator as the last
            // element. For example, "a\n--b\n--" splits into "a", "b" and "", so the screen wanted
            // is the one before the end.
            string[] looks = run.Split("\n--");
            return looks[looks.Length - 2];
        }

        /// <summary>
        /// Regex.Escape makes brackets, dots and quotes in the text match literally. Matches do not
        /// overlap, so the result is how many times the text appears, left to right.
        /// </summary>
        public static int Count(string run, string text) { return Regex.Matches(run, Regex.Escape(text)).Count; }
    }

    /// <summary>
    /// Each test drives a fresh GameRun with text commands and checks the printed log, the screens
    /// that "look" prints, or the server's state file.
    /// </summary>
    public class OptionJobTests
    {
        // Main's attendance popup closed, then the options popup.
        static readonly string[] Options = { "click buttonOk", "click buttonOption" };

        /// <summary>
        /// Puts the two opening clicks before the given commands so that each test starts inside
        /// the options popup.
        /// </summary>
        static string[] With(params string[] commands) { return Options.Concat(commands).ToArray(); }

        [Fact]
        public void MusicSwitchedOffStaysOffAfterARestart()
        {
            using (var game = new GameRun())
            {
                // The first run ends with music switched off and the sound tab open.
                string run = game.PlayInMain(With("click Sound", "click toggleBGM", "look"));
                Assert.Contains("toggleBGM [toggle: off]", Screens.Last(run));

                // The second Play repeats the attendance and options steps from the start. The
                // toggle state can only come from what the first run stored in the same data path.
                string again = game.Play("wait 10", "click buttonOk", "click buttonOption", "click Sound", "look");
                Assert.Contains("toggleBGM [toggle: off]", Screens.Last(again));
                // Sound effects are checked too, so that switching music off does not drag the
                // other toggle with it.
                Assert.Contains("toggleSound [toggle: on]", Screens.Last(again));
            }
        }

        [Fact]
        public void SpanishRestartsThroughLogoWithTheSpanishColumn()
        {
            using (var game = new GameRun())
            {
                // After OK, "wait 15" gives the game time to return through the logo scene and log
                // in again before the final look.
                string run = game.PlayInMain(With("click buttonLanguage", "click SpanishBtn", "click OK", "wait 15", "look"));
                Assert.Equal(2, Screens.Count(run, "Member/Get_Account_User_Info.aspx -> 0"));     // logged in again
                // The quest tab's label is read from the Spanish column, which the test's table
                // marks with an "[es]" prefix.
                Assert.Contains("Name \"[es] Quests\"", Screens.Last(run));
            }
        }

        [Fact]
        public void ANicknameChangeAfterTheFirstCostsGems()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain(With("click Info", "click buttonCash", "type inputNick Renamed", "click buttonOk", "look"));
                Assert.Equal(2, Screens.Count(run, "Community/Get_Nick_Create_Info.aspx -> 0"));   // the tutorial's and this
                Assert.Contains("Nickname: Renamed", Screens.Last(run));
                // The server writes its accounts to server-state.json in the run's data path.
                // Reading that file shows what was charged, which the screen alone does not show.
                JObject state = JObject.Parse(File.ReadAllText(Path.Combine(game.DataPath, "server-state.json")));
                // ByUKey holds the one test account, so the first property is the player.
                Assert.Equal(600, (int)((JObject)state["ByUKey"]).Properties().First().Value["Money"]["GEM"]);   // 700 less NICK_CREATE_GEM
            }
        }

        // The key the save shows and copies brings that save back.
        [Fact]
        public void SaveShowsAndCopiesAKeyThatLoadsTheSaveBack()
        {
            using (var game = new GameRun())
            {
                string save = game.PlayInMain(With("click Save", "click buttonSave", "look"));
                Assert.Contains("Community/Get_User_Data_Save_Info.aspx -> 0", save);
                // The key is taken from the clipboard line the save prints. Capturing \w+ stops at
                // the first character that is not a word character.
                string key = Regex.Match(save, @"\[clipboard\] (\w+)").Groups[1].Value;
                // The key shown on the save screen must be the same key that was copied.
                Assert.Contains("textSave \"" + key + "\"", Screens.Last(save));

                // Before loading, the second run unlocks the first quest, so progress now differs
                // from the save. The key is typed in lower case, so loading must accept it
                // regardless of case.
                string load = game.Play("wait 10", "click buttonOk", "click buttonOpen#1", "wait 2", "click Next", "look",
                    "click buttonOption", "click Load", "type inputCode " + key.ToLowerInvariant(), "click buttonLoad", "wait 15", "look");
                Assert.Contains("Community/Get_User_Data_Load_Info.aspx -> 0", load);
                // looks[0] is the screen before the load and the last screen is the one after it.
                // The Unlock count going from 11 to 12 proves the saved progress replaced the
                // newer progress.
                string[] looks = load.Split("\n--");
                Assert.Equal(11, Screens.Count(looks[0], "Label \"Unlock\""));                   // the first quest unlocked
                Assert.Equal(12, Screens.Count(Screens.Last(load), "Label \"Unlock\""));         // as saved: all locked
                // Two logins, one per Play, show that the load restarted the game rather than only
                // refreshing a screen.
                Assert.Equal(2, Screens.Count(load, "Member/Get_Account_User_Info.aspx -> 0"));
            }
        }

        [Fact]
        public void LinkingGoogleOrFacebookSaysNobodyIsSignedIn()
        {
            using (var game = new GameRun())
            {
                // The first look shows the message from the first sign-in button. OK closes it
                // before the second sign-in button is tried.
                string run = game.PlayInMain(With("click Account", "click Google", "look", "click OK", "click Facebook", "look"));
                Assert.Contains("Message \"Sign-in failed (1).\"", run);
                Assert.Contains("Message \"Sign-in failed (Not signed in", Screens.Last(run));
                // Neither failure may reach the server's account-change request.
                Assert.DoesNotContain("Member/Account_Change", run);
            }
        }

        [Fact]
        public void ExternalLinksOpenTheAddressesTheGameBuilds()
        {
            using (var game = new GameRun())
            {
                // Each button leaves a line in the log, and the asserts below check the address
                // each one built.
                string run = game.PlayInMain(With("click buttonNew", "click buttonShare", "click buttonAgree", "click buttonBack",
                    "click Review", "click buttonReview", "click buttonClose", "click MoreOptions", "click buttonMail",
                    "click buttonFaceBook", "click buttonClose", "click btnEventList", "click buttonBack", "wait 2"));
                Assert.Contains("[open url] fb://page/", run);
                Assert.Contains("[open url] https://page.example/main/", run);
                // The port is matched as \d+ because the local server's port is not fixed.
                Assert.Matches(@"\[web view\] show http://127\.0\.0\.1:\d+/Agree1_en\.txt", run);
                Assert.Matches(@"\[open url\] http://127\.0\.0\.1:\d+/review", run);
                // The mail body carries the nickname percent-encoded, so spaces appear as %20 and
                // the colon as %3A.
                Assert.Matches(@"\[open url\] mailto:support@example\.com\?subject=\S+&body=\S+Nick%20Name%20%3A%20Tester", run);
                Assert.Contains("[facebook] share link", run);
                Assert.Matches(@"\[web view\] show http://127\.0\.0\.1:\d+/event\?tkey=\w+&ukey=\d+", run);
                Assert.Contains("Community/Get_Post_list_Info.aspx -> 0", run);               // mail fetched after the event page
                // No address may still carry the default port from the shipped config. This proves
                // every link was built from the port the run actually uses.
                Assert.DoesNotContain(":5080/", run);
            }
        }
    }

    /// <summary>
    /// Chat tests: messages must appear in the channel they were sent to and disappear from view
    /// when another channel is chosen.
    /// </summary>
    public class ChatJobTests
    {
        [Fact]
        public void SignalRChatTalksInTheGuildChannelThenTheFreeOne()
        {
            using (var game = new GameRun())
            {
                game.PlayInMain();
                // The edit is made between runs, so the next Play starts with enough gems to
                // create a guild.
                game.EditServer(json => ((JObject)json["ByUKey"]).Properties().First().Value["Money"]["GEM"] = 5000);      // a guild costs 1000

                string run = game.Play("wait 10", "click buttonOk", "click Guild", "click Create", "type inputName Knights",
                    "click CreateGuild", "back", "click Chat", "wait 2", "type Input for the guild", "click Send", "wait 1", "look",
                    "click Channels/Free", "type Input to everyone", "click Send", "wait 1", "look");
                // looks[0] is the guild channel after sending. The last screen is the free
                // channel.
                string[] looks = run.Split("\n--");
                Assert.Contains("[Tester]</color> : for the guild", looks[0]);
                Assert.Contains("[Tester]</color> : to everyone", Screens.Last(run));
                // The free channel must not show the guild message. Each channel keeps its own
                // list.
                Assert.DoesNotContain("for the guild", Screens.Last(run));
            }
        }

        [Fact]
        public void PhotonChatSendsAndChangesChannelByTheKeyboard()
        {
            using (var game = new GameRun())
            {
                // "type keyboard 5" enters the channel number into the keyboard that the channel
                // button opens.
                string run = game.PlayInMain("click buttonOk", "click PhotonChat", "wait 2", "type inputChat hello one", "wait 1", "look",
                    "click buttonChannel", "type keyboard 5", "wait 2", "type inputChat hello five", "wait 1", "look");
                string[] looks = run.Split("\n--");
                // With two looks, the split gives three parts, so Length - 3 is the first look,
                // taken before the channel change.
                Assert.Contains("textChannel \"Channel 1\"", looks[looks.Length - 3]);
                Assert.Contains("[Tester]</color> : hello one", looks[looks.Length - 3]);
                Assert.Contains("textChannel \"Channel 5\"", Screens.Last(run));
                Assert.Contains("[Tester]</color> : hello five", Screens.Last(run));
                // After moving to channel 5, the channel 1 message must be gone from the list.
                Assert.DoesNotContain("hello one", Screens.Last(run));
            }
        }
    }

    /// <summary>
    /// The menu talk plays only on the first visit to a tab.
    /// </summary>
    public class MenuTalkJobTests
    {
        [Fact]
        public void TheFirstVisitToATabTalksOnce()
        {
            using (var game = new GameRun())
            {
                // Going to QuestTab and back means the second HeroTab visit is a new visit, not
                // the same screen still open.
                string run = game.PlayInMain("click buttonOk", "click HeroTab", "look", "click Next", "click QuestTab", "click HeroTab", "look");
                string[] looks = run.Split("\n--");
                Assert.Contains("Talk \"Tester, this is the heroes menu. Use it well!\"", looks[looks.Length - 3]);
                // Across both visits, the achievement reward request is made exactly once.
                Assert.Equal(1, Screens.Count(run, "Community/Get_Achieve_Reward_Info.aspx -> 0"));
                // The repeat visit shows no talk line at all.
                Assert.DoesNotContain("Talk \"", Screens.Last(run));
            }
        }
    }
}
