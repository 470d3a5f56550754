using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MimeTec.Shoper.Tests
{
    /// <summary>
    /// Events, customers, collections, gifts, missions and the friends list.
    /// </summary>
    public class AccountTests
    {
        /// <summary>
        /// Only Start runs here, so these lines come from loading the account; WaitLog searches the
        /// whole log, so their order is not checked.
        /// </summary>
        [Fact]
        public void TheLoadsEventsAreLoggedWithTheReportLine()
        {
            using (Game game = new Game().Start())
            {
                game.WaitLog("，您成功招募了120位顾客，获得了96金币。超过80%的开心牧场好友被您击败了。");
                game.WaitLog("已经将商店价格调整到合适的位置！");
                game.WaitLog("食品安全检查通过");
            }
        }

        /// <summary>
        /// The first refresh runs with Missions still false from Game's constructor, so it logs a
        /// new mission but must not accept one; only the second refresh, with Missions true,
        /// accepts exactly one.
        /// </summary>
        [Fact]
        public void AnUpdatedMissionIsAcceptedOnlyWhenMissionsAreOn()
        {
            using (Game game = new Game().Start())
            {
                game.App.Click("toolRefresh");
                game.WaitLog("新任务已经生成！");
                game.WaitLog("[程序]完成抓取订单信息");
                // Missions is switched on only after the button is enabled again, so the setting
                // reaches the second refresh and not the first, which may still be running.
                Game.WaitFor(() => game.App.Enabled("toolRefresh"), "the refresh button back on");
                game.App.SetStatic("UserConfig", "Missions", true);
                game.App.Click("toolRefresh");
                game.WaitLog("接受了下一个任务【帮邻居进货】，完成后可获得福寿币 × 50，奖励我的背包。");
                Assert.Single(game.Server.State["contracts"]["accepted"]);
            }
        }

        [Fact]
        public void MeetingNewCustomersListsThemAndTheirFamily()
        {
            using (Game game = new Game().Start())
            {
                game.App.SetStatic("UserConfig", "ScanSecend", 3600);
                game.App.Click("toolScan");
                game.WaitLog("遇到新朋友：王小弟");
                game.WaitLog("遇到新朋友所在家庭：王家。");
                // Rows joins each row's cells with '|', so this matches a row whose cells read
                // 王小弟, 0 and 0/2.
                Game.WaitFor(() => game.App.Rows("lvwCustomers").Contains("王小弟|0|0/2"), "王小弟's row");
                // 王小弟, met at 阿强's, starts with 食用油 from the 粮油店.
                game.WaitLog("粮油店 已解锁：食用油");
                Assert.NotNull(game.Server.State["shops"][0]["goods"]["103"]);
            }
        }

        [Fact]
        public void ServingCustomersRaisesThemAndAtLastTheirFamily()
        {
            using (Game game = new Game())
            {
                // 李老师 is one serve from her next level, and 李同学 is already there.
                game.Server.State["customers"] = JArray.Parse("[{id:101,sat:1,level:0,family_level:0},{id:201,sat:2,level:0,family_level:0},{id:202,sat:0,level:1,family_level:0}]");
                ((JObject)game.Server.State["friends"]).Remove("20005");
                game.App.SetStatic("UserConfig", "Delight", true);
                game.App.SetStatic("UserConfig", "ScanSecend", 3600);
                game.Start();
                game.App.Click("toolScan");
                game.WaitLog("第1轮扫描结束");
                // The log is read once, after the round ends, so both assertions check the same
                // text.
                string log = game.App.Log();
                Assert.Contains("提升李老师至最高1星级", log);
                Assert.Contains("尝试提升家族李家至最高1星级", log);
                // The family's goal doubled; 李同学 was served once more at 小美's afterwards.
                string[] rows = game.App.Rows("lvwCustomers");
                Assert.Contains("李老师|1|0/6", rows);
                Assert.Contains("李同学|1|1/4", rows);
                // The love counter on frmMain must show the server's sympathy_point after the
                // serves.
                Assert.Equal((int)game.Server.State["user"]["sympathy_point"], game.App.Get("frmMain", "plabLove", "Value"));
            }
        }

        /// <summary>
        /// Game sets RefreshShop to 3600 seconds, so the periodic refresh cannot run within the
        /// wait; the order fetch logged after the level line must therefore come from the level
        /// event.
        /// </summary>
        [Fact]
        public void TheLevelEventRefetchesTheShopsAtOnce()
        {
            using (Game game = new Game())
            {
                game.Server.State["user"]["exp"] = 99;
                game.App.SetStatic("UserConfig", "Delight", true);
                game.App.SetStatic("UserConfig", "ScanSecend", 3600);
                game.Start();
                game.App.Click("toolScan");
                game.WaitLog("现在厨师等级为4！");
                game.WaitLog("[程序]完成抓取订单信息");
            }
        }

        [Fact]
        public void ACollectionIsClaimedOnceAShopOpeningCompletesIt()
        {
            using (Game game = new Game())
            {
                // Collection keys 11, 12, 14 and 15 already hold 1; the stub's Opened adds 1 at
                // key 10 plus the opened shop's type.
                game.Server.State["collections"] = JObject.Parse("{'11':1,'12':1,'14':1,'15':1}");
                // With resizeStart 27 seconds back, the stub's OpenAfterResize accepts the opening
                // once resizeStart plus that level's SizeUpgradeTime, less 2 seconds, has passed.
                game.Server.State["shops"][2]["resizeStart"] = DateTimeOffset.Now.ToUnixTimeSeconds() - 27;
                // Nothing else changes the money: no gift or mission to claim, and 面包房, full,
                // orders nothing once open.
                game.Server.State["shops"][2]["goods"]["301"] = 40;
                game.Server.State["gifts"] = new JArray();
                game.Server.State["daily"] = new JArray();
                game.Start();
                game.WaitLog("餐厅[面包房]开启！可以在「开新餐厅」中领取奖励 面包房开业。", 20);
                game.WaitLog("领取奖励餐厅[开店纪念]成功！获得 金币 200，请查看背包。");
                // After the claim, every collection count on the server must be 0.
                Assert.True(game.Server.State["collections"].Values().All(v => (int)v == 0));
                Game.WaitFor(() => game.App.Text("labGB") == "1200", "the money with the reward");
            }
        }

        [Fact]
        public void GiftsAreClaimedAtLoadAndWhenTheRefreshListsThem()
        {
            using (Game game = new Game())
            {
                // Emptying collections and daily leaves the gifts as the only source of money at
                // load.
                game.Server.State["collections"] = new JObject();
                game.Server.State["daily"] = new JArray();
                game.Start();
                game.WaitLog("[赠送]干了票体积四级的三文鱼，获得福寿币100");
                game.WaitLog("[赠送]找酸菜鱼鱼汤泡馍摸到了金币，获得游戏币50");
                // Both load-time gifts must already show in the two money labels.
                Assert.Equal("600", game.App.Text("labSB"));
                Assert.Equal("1050", game.App.Text("labGB"));
                // One given later is claimed by the next refresh.
                lock (game.Server.State)
                    ((JArray)game.Server.State["gifts"]).Add(new JObject { ["type"] = 2, ["quantity"] = 5 });
                game.App.Click("toolRefresh");
                game.WaitLog("[赠送]终于通过了阿木的考验，获得首页推荐机会，获得黑珍珠5");
                // Claiming the later gift must remove it from the server's list.
                Assert.Empty(game.Server.State["gifts"]);
            }
        }

        [Fact]
        public void CompleteDailyMissionsAreClaimed()
        {
            using (Game game = new Game())
            {
                // Those not to claim (short of their level, or claimed) come first, so a claim of
                // either would be logged before the last one's.
                game.Server.State["daily"] = JArray.Parse("[{title:'动力任务',cur_level:1,level:3,status:0,duty_id:2},{title:'魔力任务',cur_level:3,level:3,status:1,duty_id:3},{title:'干劲任务',cur_level:3,level:3,status:0,duty_id:1}]");
                game.Start();
                // The last mission's line is waited for first; by the time it appears, either of
                // the others would already have been logged if it had been claimed.
                game.WaitLog("干劲任务：3/3 已经完成任务3");
                string log = game.App.Log();
                Assert.DoesNotContain("动力任务：", log);
                Assert.DoesNotContain("魔力任务：", log);
            }
        }

        [Fact]
        public void TheFriendsListIsMergedWithTheServersList()
        {
            using (Game game = new Game())
            {
                // LoginType 0 replaces the 1 that Game's constructor sets.
                game.App.SetStatic("UserConfig", "LoginType", 0);
                game.Start();
                game.WaitLog("刷新好友列表完成。");
                // The caption counts six friends, and the stub's FriendList answers with both
                // friends and spareFriends.
                Game.WaitFor(() => game.App.Text("grpFriends") == "朋友列表(6人)", "six friends");
                string[] rows = game.App.Rows("lvwFriends");
                Assert.Contains("老周(周建)|7", rows);
                Assert.Contains("小林|3", rows);
            }
        }
    }
}
