// The start: config, patch, strings and tables, login with the saved account or a new guest, the profile;
// the first run: nickname, tutorial, tutorial reward, then Main.
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Jobs
{
    public class StartTests
    {
        [Fact]
        public void FirstStartMakesAGuestAndASecondStartLogsTheSameAccountIn()
        {
            using (var game = new GameRun())
            {
                string first = game.Play("wait 10");
                Assert.Contains("Member/Get_Account_Confirm_Info.aspx -> 0", first);
                Assert.Contains("Member/Get_Account_User_Info.aspx -> 0", first);
                Assert.True(File.Exists(Path.Combine(game.DataPath, "AssetData", "crc.txt")), first);

                string second = game.Play("wait 10");
                Assert.Contains("Member/Get_Account_User_Info.aspx -> 0", second);
                Assert.DoesNotContain("GET /table/", second);
                JObject state = JObject.Parse(File.ReadAllText(Path.Combine(game.DataPath, "server-state.json")));
                Assert.Single(((JObject)state["ByUKey"]).Properties());
            }
        }

        [Fact]
        public void FirstRunNamesThePlayerPaysTheTutorialRewardAndOpensMain()
        {
            using (var game = new GameRun())
            {
                string run = game.PlayInMain("look");
                Assert.Contains("Community/Get_Nick_Create_Info.aspx -> 0", run);
                Assert.Contains("Community/Get_Tutorial_Update_Reward_Info.aspx -> 0", run);
                Assert.Contains("textStage \"1\"", run);
                Assert.Contains("textCash \"700\"", run);      // 500 gems and the tutorial's 200

                string again = game.Play("wait 10", "look");
                Assert.Contains("textStage", again);               // the second start goes straight to Main
                Assert.DoesNotContain("Nickname [input", again);
            }
        }
    }
}
