/*
 * Drives the main window's toolbar and dialogs against the fake server: friend scans, the refresh
 * cycle, the log file, the collection and settings dialogs, exit and the hotkey. Tests set
 * UserConfig statics on the running program, click controls by name, and wait for log lines,
 * alerts or window state. Tests that let the program save its settings wrap themselves in
 * SettingsFile, which restores the file when disposed.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MimeTec.Shoper.Tests
{
    /// <summary>
    /// The toolbar, the refresh loop, the log and the window's dialogs.
    /// </summary>
    public class WindowTests
    {
        [Fact]
        public void ScanButtonStartsAndStopsTheFriendScan()
        {
            using (Game game = new Game().Start())
            {
                // The scan interval in seconds, so rounds follow each other quickly.
                game.App.SetStatic("UserConfig", "ScanSecend", 1);
                game.App.Click("toolScan");
                game.WaitLog("第2轮扫描开始");
                Assert.Contains("拜访好友：豆豆", game.App.Log());
                game.App.Click("toolScan");
                game.WaitLog("已经成功停止扫描！");
                // Splitting on the round marker gives one more piece than there are round starts.
                // An equal count now and after a 2.5-second pause shows that no round began after
                // the stop.
                int rounds = game.App.Log().Split(new[] { "轮扫描开始" }, StringSplitOptions.None).Length;
                System.Threading.Thread.Sleep(2500);
                Assert.Equal(rounds, game.App.Log().Split(new[] { "轮扫描开始" }, StringSplitOptions.None).Length);
            }
        }

        [Fact]
        public void PartialScanVisitsOneSliceOfFriendsEachRound()
        {
            using (Game game = new Game().Start())
            {
                game.App.SetStatic("UserConfig", "ScanSecend", 1);
                game.App.SetStatic("UserConfig", "ScanPart", true);
                // Each round visits a slice of two friends.
                game.App.SetStatic("UserConfig", "ScanPartNum", 2);
                game.App.Click("toolScan");
                game.WaitLog("第4轮扫描结束");
                game.App.Click("toolScan");
                // Friends by level: 老周 7, 阿芳 6, 阿强 5, 小美 4, 豆豆 2; the third slice is the
                // short last one and the fourth round starts over.
                string[] visits = game.App.Log().Split('\n').Where(l => l.Contains("拜访好友：")).Select(l => l.Substring(l.IndexOf('：') + 1).Trim()).ToArray();
                // Take(7) ignores visits from any round that began before the second click took
                // effect.
                Assert.Equal(new[] { "老周", "阿芳", "阿强", "小美", "豆豆", "老周", "阿芳" }, visits.Take(7).ToArray());
            }
        }

        [Fact]
        public void AScanWithNoFriendsLoadedEndsItsRounds()
        {
            using (Game game = new Game())
            {
                // With an empty friends object, the program loads no friends.
                game.Server.State["friends"] = new JObject();
                game.Start();
                game.App.SetStatic("UserConfig", "ScanSecend", 1);
                game.App.SetStatic("UserConfig", "ScanPart", true);
                game.App.Click("toolScan");
                // Rounds still end and repeat even though there is nobody to visit.
                game.WaitLog("第2轮扫描结束");
            }
            // A load the server never answered has loaded no friends either.
            using (Game game = new Game())
            {
                // Stopping the server before Start leaves the load unanswered.
                game.Server.Stop();
                game.Start();
                game.App.Click("toolScan");
                game.WaitLog("第1轮扫描结束");
            }
        }

        [Fact]
        public void RefreshButtonRunsACycleThatUpdatesTheAccountAndRepeats()
        {
            using (Game game = new Game())
            {
                game.Server.State["gifts"] = new JArray();
                game.Start();
                game.App.SetStatic("UserConfig", "RefreshShop", 2);
                // Changed after the load, so 777 in the label can only come from the refresh.
                game.Server.State["user"]["money"] = 777;
                game.App.Click("toolRefresh");
                game.WaitLog("[程序]完成抓取订单信息");
                // The button is off while a cycle runs and comes back on when the cycle ends.
                Game.WaitFor(() => game.App.Enabled("toolRefresh"), "the refresh button back on");
                Assert.Equal("777", game.App.Text("labGB"));
                Assert.Equal("开心镇 小掌柜的铺子", game.App.Text("toolStripStatusLabel3"));
                Assert.False((bool)game.App.Get("frmMain", "pnlProgress", "Visible"));
                Assert.Equal(3, game.App.Rows("lvwShops").Length);
                // More than two pieces means the completion line appears at least twice: with
                // RefreshShop set to 2, the cycle repeats without another click.
                Game.WaitFor(() => game.App.Log().Split(new[] { "[程序]完成抓取订单信息" }, StringSplitOptions.None).Length > 2, "a second cycle", 20);
            }
        }

        [Fact]
        public void LogLinesGoToTheWindowAndTheAccountsDailyFile()
        {
            // The log file sits under Logs, then the account id, and is named by today's date. It
            // is deleted first so only this run's lines are read.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "10001", "MimeTecManor_" + DateTime.Today.ToString("yyyyMMdd") + ".log");
            File.Delete(file);
            using (Game game = new Game().Start())
            {
                game.WaitLog("干劲任务：3/3");
                // The file is read with UTF-16 decoding.
                Assert.Contains("干劲任务：3/3", File.ReadAllText(file, System.Text.Encoding.Unicode));
            }
        }

        [Fact]
        public void CollectionButtonShowsCollectedItemsByCollection()
        {
            using (Game game = new Game())
            {
                // Items that the program's collections file does not list, ahead of the others: one
                // missing from a collection it has, one of a collection it lacks.
                JObject collections = (JObject)game.Server.State["collections"];
                // AddFirst puts each new property at the front, so "16" ends up first and "31"
                // second.
                collections.AddFirst(new JProperty("31", 2));
                collections.AddFirst(new JProperty("16", 1));
                game.Start();
                game.App.Click("toolStripButton1");
                Game.WaitFor(() => game.App.IsOpen("frmCollection"), "the collection dialog");
                string[] rows = game.App.Rows("lvwCollection", "frmCollection");
                Assert.Contains("粮油店开业|1", rows);
                Assert.Equal(5, rows.Length);
                // Hides the dialog rather than closing it.
                game.App.Set("frmCollection", null, "Visible", false);
            }
        }

        [Fact]
        public void SettingsDialogSavesACapturedHotKeyAndTimesThatTheNextStartReads()
        {
            using (new SettingsFile())
            {
                using (Game game = new Game().Start())
                {
                    game.App.Click("toolStripButton2");
                    Game.WaitFor(() => game.App.IsOpen("frmSet"), "the settings dialog");
                    // A captured combination is shown as its modifier names and key joined by " +
                    // ".
                    game.App.PressKey("txtKey", Keys.Control | Keys.Shift | Keys.A);
                    Assert.Equal("Ctrl + Shift + A", game.App.Get("frmSet", "txtKey", "Text"));
                    game.App.Set("frmSet", "numS_Minute", "Value", 2m);
                    game.App.Set("frmSet", "numS_Secend", "Value", 5m);
                    game.App.Set("frmSet", "chkScanPart", "Checked", true);
                    game.App.Click("btnSave", "frmSet");
                    // Saving shows a success alert, and the dialog closes once the alert is
                    // dismissed.
                    Game.WaitFor(() => game.App.Alert() == "保存设置成功！", "the saved alert", 10);
                    game.App.Close("MessageBoxForm");
                    Game.WaitFor(() => !game.App.IsOpen("frmSet"), "the dialog to close after saving", 10);
                }
                using (Game next = new Game())
                {
                    // Read without Start from the file the first run saved: 2 minutes 5 seconds
                    // give 125 seconds.
                    Assert.Equal(125, next.App.GetStatic("UserConfig", "ScanSecend"));
                    Assert.Equal("Ctrl + Shift + A", next.App.GetStatic("UserConfig", "HotKey").ToString());
                }
            }
        }

        [Fact]
        public void SettingsDialogRefusesZeroTimesAndItsCloseButtonSavesNothing()
        {
            using (SettingsFile file = new SettingsFile())
            using (Game game = new Game().Start())
            {
                game.App.Click("toolStripButton2");
                Game.WaitFor(() => game.App.IsOpen("frmSet"), "the settings dialog");
                foreach (string spin in new[] { "numS_Hour", "numS_Minute", "numS_Secend" })
                    game.App.Set("frmSet", spin, "Value", 0m);
                game.App.Click("btnSave", "frmSet");
                Game.WaitFor(() => game.App.Alert() == "扫描时间不能为0!", "the scan time alert", 10);
                game.App.Close("MessageBoxForm");
                // Nine seconds lets the scan time pass, so the save reaches the refresh time
                // check.
                game.App.Set("frmSet", "numS_Secend", "Value", 9m);
                foreach (string spin in new[] { "numR_Hour", "numR_Minute", "numR_Secend" })
                    game.App.Set("frmSet", spin, "Value", 0m);
                game.App.Click("btnSave", "frmSet");
                Game.WaitFor(() => game.App.Alert() == "刷新时间不能为0!", "the refresh time alert", 10);
                game.App.Close("MessageBoxForm");
                // A refused save leaves the dialog open.
                Assert.True(game.App.IsOpen("frmSet"));
                game.App.Click("button2", "frmSet");
                Game.WaitFor(() => !game.App.IsOpen("frmSet"), "the dialog to close", 10);
                // button2 closed the dialog without writing the file, so the file still matches
                // the snapshot.
                Assert.Equal(file.Saved, file.Now);
            }
        }

        [Fact]
        public void ExitButtonSavesTheSettingsAndEndsTheProgram()
        {
            using (SettingsFile file = new SettingsFile())
            using (Game game = new Game())
            {
                game.App.SetStatic("UserConfig", "Orders", true);
                game.Start().WaitLog("[订单]粮油店 订单");
                // Changed after start, so the saved file can only hold it from the exit save.
                game.App.SetStatic("UserConfig", "ScanWait", 7);
                game.App.Click("toolStripButton4");
                // Mono's end aborts the order loops once Main returns, when logging would throw;
                // here they are aborted while the window closes, which still takes a line they log.
                game.App.End();
                // The aborted order loop must not report a failed order.
                Assert.DoesNotContain("获取订单失败", game.App.Log());
                Game.WaitFor(() => game.App.Ended, "Main to return");
                // ScanWait is written as an attribute holding the new value.
                Assert.Contains("ScanWait=\"7\"", file.Now);
            }
        }

        [Fact]
        public void HotKeyHidesAndShowsTheWindowAndTheTrayIconRestoresIt()
        {
            // Mono keeps a window Normal on Xvfb when it is asked to minimise, so the minimise
            // that hides to the tray cannot be shown here; the hotkey hides the window instead.
            using (Game game = new Game().Start())
            {
                AppDriver app = game.App;
                // The hotkey toggles the window and its tray icon together: first both are hidden,
                // then both are shown.
                app.HotKey();
                Assert.False((bool)app.Get("frmMain", null, "Visible"));
                Assert.False((bool)app.Get("frmMain", "nIcon", "Visible"));
                app.HotKey();
                Assert.True((bool)app.Get("frmMain", null, "Visible"));
                Assert.True((bool)app.Get("frmMain", "nIcon", "Visible"));
                app.Set("frmMain", null, "Visible", false);
                // Calls the tray icon's double-click handler on the UI thread with a null sender
                // and null arguments; it shows the hidden window again.
                app.CallOnUi("nIcon_MouseDoubleClick", null, null);
                Assert.True((bool)app.Get("frmMain", null, "Visible"));
                app.Set("frmMain", null, "Text", "商家园 托盘");
                // The tray icon's text follows the window's title.
                Assert.Equal("商家园 托盘", app.Get("frmMain", "nIcon", "Text"));
            }
        }
    }

    /// <summary>
    /// Keeps the tests' settings file as it was before the test.
    /// </summary>
    sealed class SettingsFile : IDisposable
    {
        /// <summary>
        /// The settings file the program saves in the test assembly's base directory.
        /// </summary>
        readonly string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserConfig.xml");
        /// <summary>
        /// Snapshot taken at construction; reading it throws if the file does not exist.
        /// </summary>
        public readonly string Saved;

        public SettingsFile()
        {
            Saved = File.ReadAllText(path);
        }

        public string Now
        {
            // Reread on each access, so it shows the file as it is now.
            get { return File.ReadAllText(path); }
        }

        public void Dispose()
        {
            // Writes the snapshot back, undoing whatever the test or the program saved.
            File.WriteAllText(path, Saved);
        }
    }
}
