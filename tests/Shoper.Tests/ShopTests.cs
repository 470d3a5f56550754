/*
 * Exercises the program's shop automation against the fake server. Each test edits the server's
 * shop array or turns on a UserConfig switch, starts the program, waits for the lines it logs,
 * then checks the shop list rows and the server state its requests changed. Shops are addressed by
 * position in the server's "shops" array, which holds three unless a test adds more.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MimeTec.Shoper.Tests
{
    /// <summary>
    /// Orders, building and opening shops, unlocking goods, delivery upgrades, counter refills.
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// Unix seconds, the unit the tests write into the server's due and resizeStart fields.
        /// </summary>
        static long Now
        {
            get { return DateTimeOffset.Now.ToUnixTimeSeconds(); }
        }

        /// <summary>
        /// Returns the live entry, so edits made before Start shape what the program loads, and
        /// reads afterwards see what its requests changed.
        /// </summary>
        static JObject Shop(Game game, int position)
        {
            return (JObject)game.Server.State["shops"][position];
        }

        [Fact]
        public void OpenShopsPlaceOrdersAndCollectThem()
        {
            using (Game game = new Game())
            {
                // Set before Start so the switch is already on when the program's cycles begin.
                game.App.SetStatic("UserConfig", "Orders", true);
                game.Start();
                // A pack of each good below the level's limit, the smallest stock first.
                game.WaitLog("[订单]粮油店 订单，大米x1,面粉x1 ， 预计5秒完成");
                game.WaitLog("[订单]水果店 订单，香蕉x1,苹果x1 ， 预计5秒完成");
                // Collected: the delivered packs are logged and the new quantities kept.
                game.WaitLog("\t粮油店 2", 20);
                game.WaitLog("\t水果店 2", 20);
                Assert.True((int)Shop(game, 0)["goods"]["101"] > 0);
            }
        }

        [Fact]
        public void AShopWithNothingToOrderWaits()
        {
            using (Game game = new Game())
            {
                // 水果店 at level 0 takes 3 packs of a good: 30 apples fill it.
                Shop(game, 1)["goods"] = new JObject { ["201"] = 30 };
                game.App.SetStatic("UserConfig", "Orders", true);
                game.Start();
                game.WaitLog("[订单]水果店 无合适订单");
                Assert.Null(Shop(game, 1)["order"]);
            }
        }

        [Fact]
        public void AnOrderRunningAtLoadIsCollectedAtItsTime()
        {
            using (Game game = new Game())
            {
                // Due well after the program has loaded.
                Shop(game, 0)["order"] = new JObject { ["goods"] = new JObject { ["101"] = 2 }, ["due"] = Now + 15 };
                game.Start();
                // While the order runs, the first shop's row ends in 缺货; after collection it turns
                // to 正常.
                Assert.Contains("1|粮油店|未知|1|缺货", game.App.Rows("lvwShops"));
                game.WaitLog("\t粮油店 2", 40);
                // The order's 2 packs of good 101 are stocked as 20, and the order entry is
                // removed.
                Assert.Equal(20, (int)Shop(game, 0)["goods"]["101"]);
                Assert.Null(Shop(game, 0)["order"]);
                // The reply's account figures (2 packs give 2 exp) and the shop's new stock state are shown.
                Game.WaitFor(() => game.App.Rows("lvwShops").Contains("1|粮油店|未知|1|正常"), "the restocked row");
                // 40 exp from the load plus 2 from the reply gives 42.
                Assert.Equal(42, game.App.Get("frmMain", "plabXp", "Value"));
            }
        }

        [Fact]
        public void AFreeSlotGetsANewShopThatOpensAfterItsBuildTime()
        {
            using (Game game = new Game())
            {
                game.App.SetStatic("UserConfig", "BuildNewShop", true);
                game.Start();
                // The new shop's build time of 20 seconds is logged; the wait of 40 below covers
                // it.
                game.WaitLog("茶饮店 (20秒后可营业)");
                Game.WaitFor(() => game.App.Rows("lvwShops").Contains("4|茶饮店[未开通]|未知|0|正常"), "the closed row");
                game.WaitLog("茶饮店 已开业!", 40);
                Game.WaitFor(() => game.App.Rows("lvwShops").Any(r => r.StartsWith("4|茶饮店|")), "the open row");
                Assert.True((bool)Shop(game, 3)["open"]);
            }
        }

        [Fact]
        public void AResizedShopOpensOneLevelHigherWhenItsTimeIsUp()
        {
            using (Game game = new Game())
            {
                // A resize started 27 seconds before load is expected to finish within the wait
                // below.
                Shop(game, 2)["resizeStart"] = Now - 27;
                game.Start();
                game.WaitLog("面包房 建造完成!", 20);
                Game.WaitFor(() => game.App.Rows("lvwShops").Any(r => r.StartsWith("3|面包房|")), "the open row");
                // The counters it refills on opening go to the next level's limit.
                game.WaitLog("[柜台]面包房 补充柜台 4/4");
            }
        }

        [Fact]
        public void DeliveryUpgradesSpendTheCountsOnTheLowestShopUntilTheyRunOut()
        {
            using (Game game = new Game())
            {
                game.App.SetStatic("UserConfig", "DeliveryUpgrade", true);
                game.Start();
                game.WaitLog("[电梯]粮油店 配送员升级至2级");
                game.WaitLog("[电梯]水果店 配送员升级至2级");
                // The pause lets any further upgrade appear before the lines are counted, so
                // exactly two is checked.
                System.Threading.Thread.Sleep(1000);
                Assert.Equal(2, game.App.Log().Split('\n').Count(l => l.Contains("[电梯]")));
                // The two logged upgrades raise the first two shops' counters to 1; the third, not
                // open at load, keeps 0.
                Assert.Equal(new[] { 1, 1, 0 }, game.Server.State["shops"].Select(s => (int)s["deliveryUpgrade"]).ToArray());
            }
        }

        [Fact]
        public void DeliveryUpgradesGoByLevelNotByTheShopsPlaceAndStopAtTheTop()
        {
            using (Game game = new Game())
            {
                // Six shops, one of each type as they are built, the lowest one last.
                JArray shops = (JArray)game.Server.State["shops"];
                // Types 4 to 6 are appended at level 0 with one good each, keyed by type plus
                // "01", e.g. "401" for type 4.
                for (int type = 4; type <= 6; type++)
                    shops.Add(new JObject { ["type"] = type, ["lv"] = 0, ["open"] = true, ["rush"] = 0, ["deliveryUpgrade"] = 1, ["goods"] = new JObject { [type + "01"] = 0 } });
                for (int i = 0; i < 3; i++)
                    shops[i]["deliveryUpgrade"] = 1;
                // Only the sixth entry is left below the others, so the upgrade has to find it by
                // level and not by position.
                shops[5]["deliveryUpgrade"] = 0;
                shops[2]["open"] = true;
                ((JObject)shops[2]).Remove("resizeStart");
                game.Server.State["user"]["maxShopCount"] = 6;
                game.Start();
                // Calls the delivery check directly with goods counts; the upgrade goes to the
                // last shop, the lowest.
                game.App.CallJson("CheckDelivery", "{\"101\":2,\"201\":1}");
                Assert.Contains("[电梯]烧烤店 配送员升级至2级", game.App.Log());
                // Every shop at the top level: nothing to look up, nothing to do.
                foreach (JToken shop in shops)
                    shop["deliveryUpgrade"] = 5;
                // Refresh reloads the server state, so the program sees every shop at level 5
                // before the next check.
                game.App.Click("toolRefresh");
                game.WaitLog("[程序]完成抓取订单信息");
                game.App.CallJson("CheckDelivery", "{\"101\":99,\"102\":99,\"103\":99,\"201\":99,\"202\":99,\"301\":99,\"302\":99}");
                // Only the earlier line remains: even with 99 of every good, top-level shops get
                // nothing.
                Assert.Equal(1, game.App.Log().Split('\n').Count(l => l.Contains("[电梯]")));
            }
        }

        [Fact]
        public void OpenShopsCountersAreRefilledToTheirLevelsLimit()
        {
            using (Game game = new Game())
            {
                game.App.SetStatic("UserConfig", "RushBuy", true);
                game.Start();
                // Each counter is topped up to its shop level's limit: 4 for the first shop, 3 for
                // the second.
                game.WaitLog("[柜台]粮油店 补充柜台 4/4");
                game.WaitLog("[柜台]水果店 补充柜台 3/3");
                Assert.Equal(4, (int)Shop(game, 0)["rush"]);
            }
        }
    }
}
