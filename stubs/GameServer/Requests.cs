// Stand-in for the game's server: the message requests (shop building, opening, stock, counters, delivery staff, friends).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MimeTec.Shoper.Stubs
{
    public partial class GameServer
    {
        /// <summary>
        /// Shape 4: id=KEY&amp;message={requestName, params, version}
        /// </summary>
        private JObject Request(string name, JObject p)
        {
            JObject shop = ShopAt(Int(p, "positionId"));
            switch (name)
            {
                case "delivery.repositoryUp":
                    return p["positionType"] != null ? BuildShop(Int(p, "positionType")) : OpenAfterResize(shop);
                case "delivery.rapair": return OpenAfterBuild(shop);
                case "product.add": return AddProduct(shop, Int(p, "productId"));
                case "user.friendlist": return FriendList();
                case "delivery.rush": return Rush(shop);
                case "delivery.upgrade": return UpgradeDelivery(shop);
                default: return null;
            }
        }

        private static JObject Failed()
        {
            return Error("status", 1);
        }

        /// <summary>
        /// 建新店：在下一个位置动工，花费 100 金币
        /// </summary>
        private JObject BuildShop(int? type)
        {
            if (type == null || !rules.Shops.ContainsKey(type.Value) || Shops.Count >= (int)User["maxShopCount"]
                || Shops.Any(s => (int)s["type"] == type))
            {
                return Failed();
            }
            Shops.Add(new JObject
            {
                ["type"] = type,
                ["lv"] = 0,
                ["open"] = false,
                ["rush"] = 0,
                ["deliveryUpgrade"] = 0,
                ["goods"] = new JObject(),
                ["buildStart"] = Now
            });
            Add(User, "money", -100);
            return Error("status", 0);
        }

        /// <summary>
        /// 扩建完成后开店：等级 +1
        /// </summary>
        private JObject OpenAfterResize(JObject shop)
        {
            if (shop == null || IsOpen(shop) || shop["resizeStart"] == null)
            {
                return Failed();
            }
            int[] times = rules.Shops[(int)shop["type"]].SizeUpgradeTime;
            int lv = (int)shop["lv"];
            if (lv >= times.Length || Now < (long)shop["resizeStart"] + times[lv] - 2)
            {
                return Failed();
            }
            shop["lv"] = lv + 1;
            shop.Remove("resizeStart");
            return Opened(shop);
        }

        /// <summary>
        /// 建造完成后开业：0 级，上架该类型最小 id 的商品
        /// </summary>
        private JObject OpenAfterBuild(JObject shop)
        {
            if (shop == null || IsOpen(shop) || shop["buildStart"] == null
                || Now < (long)shop["buildStart"] + rules.Shops[(int)shop["type"]].BuildTime - 2)
            {
                return Failed();
            }
            shop["lv"] = 0;
            shop["goods"] = new JObject { [rules.LowestGood((int)shop["type"]).ToString()] = 0 };
            shop.Remove("buildStart");
            return Opened(shop);
        }

        /// <summary>
        /// Opens the shop, counts the opening as collection item 10+type and answers with its delivery.
        /// </summary>
        private JObject Opened(JObject shop)
        {
            int type = (int)shop["type"];
            shop["open"] = true;
            Add((JObject)state["collections"], (10 + type).ToString(), 1);
            JObject delivery = Pick(shop, "rush", "deliveryUpgrade");
            delivery["repositories"] = shop["goods"].DeepClone();
            return new JObject
            {
                ["status"] = 0,
                ["data"] = new JObject { ["delivery"] = delivery },
                ["events"] = new JArray { new JObject { ["event"] = "myshop_open", ["id"] = type, ["position"] = 10 + type } }
            };
        }

        private JObject AddProduct(JObject shop, int? productId)
        {
            GoodRule good;
            if (shop == null || !IsOpen(shop) || productId == null || !rules.Goods.TryGetValue(productId.Value, out good)
                || good.ShopType != (int)shop["type"] || shop["goods"][productId.ToString()] != null)
            {
                return Failed();
            }
            shop["goods"][productId.ToString()] = 0;
            return new JObject
            {
                ["status"] = 0,
                ["data"] = new JObject { ["delivery"] = new JObject { ["repositories"] = shop["goods"].DeepClone() } }
            };
        }

        private JObject FriendList()
        {
            JObject friends = new JObject();
            foreach (JProperty f in ((JObject)state["friends"]).Properties().Concat(((JObject)state["spareFriends"]).Properties()))
            {
                friends[f.Name] = Pick((JObject)f.Value, "nick", "realName", "level");
            }
            return new JObject { ["status"] = 0, ["data"] = new JObject { ["friends"] = friends } };
        }

        /// <summary>
        /// 补充柜台：每次 +1，上限 rushLevels[lv]，花费 10 福寿币
        /// </summary>
        private JObject Rush(JObject shop)
        {
            if (shop == null || !IsOpen(shop) || (long)User["sell_money"] < 10)
            {
                return Failed();
            }
            int[] limits = rules.Shops[(int)shop["type"]].RushLevels;
            int lv = (int)shop["lv"];
            if (lv >= limits.Length || (int)shop["rush"] >= limits[lv])
            {
                return Failed();
            }
            Add(shop, "rush", 1);
            Add(User, "sell_money", -10);
            return new JObject { ["status"] = 0, ["data"] = new JObject { ["delivery"] = Pick(shop, "rush") } };
        }

        /// <summary>
        /// 配送员升级：从 L 到 L+1 花费 Colonys.xml 第 L 项的食材数
        /// </summary>
        private JObject UpgradeDelivery(JObject shop)
        {
            int level = shop == null ? int.MaxValue : (int)shop["deliveryUpgrade"];
            if (level >= 5 || level >= rules.DeliveryUpgrade.Count)
            {
                return Failed();
            }
            JObject counts = (JObject)state["upgrade"];
            JArray cost = (JArray)rules.DeliveryUpgrade[level];
            if (cost.Any(c => counts[(string)c[0]] == null || (int)counts[(string)c[0]] < (int)c[1]))
            {
                return Failed();
            }
            foreach (JToken c in cost)
            {
                Add(counts, (string)c[0], -(int)c[1]);
            }
            Add(shop, "deliveryUpgrade", 1);
            return new JObject { ["status"] = 0, ["data"] = new JObject { ["delivery"] = Pick(shop, "deliveryUpgrade") } };
        }
    }
}
