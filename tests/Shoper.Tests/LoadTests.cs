/*
 * Checks how the program loads an account from the fake server. One test empties the server's
 * daily, collection and gift lists, starts, and compares the main window's labels, list rows and
 * friend group caption with the default account. The other starts with a session the server
 * refuses and expects the wrong-data alert, then the end of Main.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MimeTec.Shoper.Tests
{
    public class LoadTests
    {
        [Fact]
        public void LoadsTheAccountIntoTheWindow()
        {
            using (Game game = new Game())
            {
                // Nothing to claim at load, so the fields keep what the load showed.
                game.Server.State["daily"] = new JArray();
                game.Server.State["collections"] = new JObject();
                game.Server.State["gifts"] = new JArray();
                game.Start();
                AppDriver app = game.App;
                // The three customer rows mark the load as shown in the window; the reads below do
                // not wait again.
                Game.WaitFor(() => app.Rows("lvwCustomers").Length == 3, "the customers");
                Assert.Equal("10001", app.Text("labCode"));
                Assert.Equal("小掌柜", app.Text("labMaster"));
                Assert.Equal("500", app.Text("labSB"));
                Assert.Equal("1000", app.Text("labGB"));
                Assert.Equal("3", app.Text("labLevel"));
                Assert.Equal("40/100", app.Text("plabXp"));
                Assert.Equal("10/20", app.Text("plabLove"));
                Assert.Equal("朋友列表(5人)", app.Text("grpFriends"));
                Assert.Equal(5, app.Rows("lvwFriends").Length);
                string[] shops = app.Rows("lvwShops");
                Assert.Equal(3, shops.Length);
                Assert.StartsWith("1|粮油店|", shops[0]);
                // Rows compare as their columns joined by '|'; the third shop has the [未开通] mark
                // after its name.
                Assert.StartsWith("3|面包房[未开通]|", shops[2]);
                Assert.Contains(app.Rows("lvwCustomers"), r => r.StartsWith("王大爷|0|1/2"));
            }
        }

        [Fact]
        public void AWrongSessionIsReportedAndEndsTheProgram()
        {
            // Ending saves the settings: the test's own must not stay in the file.
            using (new SettingsFile())
            using (Game game = new Game())
            {
                // Starts the program directly with the account id and a session the server does
                // not accept, instead of through game.Start().
                game.App.Start(Game.Uid, "stale-session");
                Game.WaitFor(() => game.App.Alert() == Constant.WrongData, "the wrong data message");
                game.App.Close("MessageBoxForm");
                Game.WaitFor(() => game.App.Ended, "Main to return");
            }
        }
    }
}
