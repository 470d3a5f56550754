// Stand-in for the game's server: the request_data commands (orders, customers, daily missions, visits).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MimeTec.Shoper.Stubs
{
    public partial class GameServer
    {
        /// <summary>
        /// Shape 3: session_id=KEY&amp;version=1.2&amp;request_data={cmd, data, version}
        /// </summary>
        private JObject Command(string cmd, JObject data)
        {
            switch (cmd)
            {
                case "SendGoodsToShop": return SendGoods(ShopAt(Int(data, "shop_position")), data["goods_to_shop"] as JObject);
                case "RecvGoodsFromShop": return RecvGoods(Int(data, "shop_position"));
                case "AchieveCustomer": return AchieveCustomer(Int(data, "customer_id"));
                case "AchieveDailyMission": return AchieveDaily(Int(data, "id"));
                case "VisitFriend": return VisitFriend(Int(data, "friend_uid"));
                default: return null;
            }
        }

        /// <summary>
        /// 下订单：店铺营业、没有进行中的订单、商品都在该店 → 订单在 Σ timePerPack×packs 秒后到期
        /// </summary>
        private JObject SendGoods(JObject shop, JObject order)
        {
            if (shop == null || !IsOpen(shop) || shop["order"] != null || order == null || !order.HasValues)
            {
                return Error("code", 5);
            }
            JObject goods = (JObject)shop["goods"];
            int time = 0, cost = 0;
            foreach (JProperty line in order.Properties())
            {
                int? packs = Int(order, line.Name);
                GoodRule rule;
                if (goods[line.Name] == null || packs == null || packs <= 0 || !rules.Goods.TryGetValue(int.Parse(line.Name), out rule))
                {
                    return Error("code", 5);
                }
                time += rule.TimePerPack * packs.Value;
                cost += rule.CostPerPack * packs.Value;
            }
            shop["order"] = new JObject { ["goods"] = order.DeepClone(), ["due"] = Now + time };
            Add(User, "money", -cost);
            return new JObject { ["code"] = 0, ["CLIENT_ERROR"] = 0, ["events"] = new JArray() };
        }

        /// <summary>
        /// 收货：订单到期（留 2 秒余量）后每包加 quantityPerPack 件，每包 1 点经验
        /// </summary>
        private JObject RecvGoods(int? position)
        {
            JObject shop = ShopAt(position);
            JObject order = shop == null ? null : shop["order"] as JObject;
            if (order == null || Now < (long)order["due"] - 2)
            {
                return Error("code", 4);
            }
            JObject goods = (JObject)shop["goods"];
            int delivered = 0;
            foreach (JProperty line in ((JObject)order["goods"]).Properties())
            {
                int packs = (int)line.Value;
                Add(goods, line.Name, packs * rules.Goods[int.Parse(line.Name)].QuantityPerPack);
                delivered += packs;
            }
            shop.Remove("order");
            AdvanceDaily("动力任务");
            JArray events = new JArray { new JObject { ["event"] = "delivery", ["title"] = "商品发货完成", ["delivered"] = delivered } };
            foreach (JToken e in GainExp(delivered))
            {
                events.Add(e);
            }
            return new JObject
            {
                ["code"] = 0,
                ["CLIENT_ERROR"] = 0,
                ["events"] = events,
                ["user"] = new JObject
                {
                    ["temp_data"] = Pick(User, "money", "sell_money", "level", "exp"),
                    ["shops"] = new JObject { [position.ToString()] = goods.DeepClone() }
                }
            };
        }

        /// <summary>
        /// 招待顾客：满意度 +1，达到 maxSat1×2^family_level 时升一星，全家都到了这一星级时家族升级
        /// （家族等级最高 2，全家满意度清零）；消耗 1 点爱心，得 5 点经验
        /// </summary>
        private JObject AchieveCustomer(int? id)
        {
            JObject customer = (JObject)state["customers"].FirstOrDefault(c => (int)c["id"] == id);
            if (customer == null)
            {
                return Error("code", 3);
            }
            if ((long)User["sympathy_point"] <= 0)
            {
                return Error("code", 2);
            }
            Add(customer, "sat", 1);
            int maxSat1;
            if (rules.CustomerMaxSat.TryGetValue(id.Value, out maxSat1)
                && (int)customer["sat"] == maxSat1 << (int)customer["family_level"])
            {
                Add(customer, "level", 1);
                int level = (int)customer["level"];
                JObject[] family = rules.Family[id.Value].Select(m => (JObject)state["customers"].FirstOrDefault(c => (int)c["id"] == m)).ToArray();
                if (family.All(m => m != null && (int)m["level"] == level))
                {
                    foreach (JObject m in family)
                    {
                        m["family_level"] = Math.Min(level, 2);
                        m["sat"] = 0;
                    }
                }
            }
            Add(User, "sympathy_point", -1);
            JArray events = GainExp(5);
            AdvanceDaily("干劲任务");
            return new JObject
            {
                ["code"] = 0,
                ["events"] = events,
                ["user"] = new JObject { ["temp_data"] = Pick(User, "money", "sell_money", "level", "exp", "sympathy_point") }
            };
        }

        private JObject AchieveDaily(int? dutyId)
        {
            JObject duty = (JObject)state["daily"].FirstOrDefault(d => (int)d["duty_id"] == dutyId);
            if (duty == null)
            {
                return Error("code", 1);
            }
            string status = "announced";
            if ((int)duty["cur_level"] >= (int)duty["level"] && (int)duty["status"] == 0)
            {
                duty["status"] = 1;
                Add(User, "money", 100);
                status = "cashed";
            }
            return new JObject
            {
                ["code"] = 0,
                ["data"] = new JObject
                {
                    ["indu"] = new JObject { ["status"] = status, ["level"] = duty["level"].DeepClone() },
                    ["duty"] = Pick(duty, "duty_id", "title")
                }
            };
        }

        /// <summary>
        /// 拜访好友：在那里的顾客未遇到过的成为新顾客，遇到过的列入 customers 供招待
        /// </summary>
        private JObject VisitFriend(int? uid)
        {
            string key = Convert.ToString(uid);
            JToken friend = state["friends"][key] ?? state["spareFriends"][key];
            if (uid == null || friend == null)
            {
                return Error("code", 1);
            }
            JArray mine = (JArray)state["customers"];
            JArray events = new JArray();
            JArray met = new JArray();
            foreach (int id in friend["customers"].Select(c => (int)c))
            {
                if (mine.Any(c => (int)c["id"] == id))
                {
                    met.Add(id);
                }
                else
                {
                    mine.Add(new JObject { ["id"] = id, ["sat"] = 0, ["level"] = 0, ["family_level"] = 0 });
                    events.Add(new JObject { ["event"] = "new_customer", ["customer_id"] = id, ["sat"] = 0 });
                }
            }
            AdvanceDaily("魔力任务");
            return new JObject { ["code"] = 0, ["events"] = events, ["customers"] = met };
        }
    }
}
