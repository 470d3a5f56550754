// Stand-in for the game's server: the bridgeJsonStr actions (init, shop detail, gifts) and the adhoc calls.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MimeTec.Shoper.Stubs
{
    public partial class GameServer
    {
        /// <summary>
        /// Shape 1: _s=KEY&amp;bridgeJsonStr={action, param, version}
        /// </summary>
        private JObject Bridge(string action, JObject p)
        {
            switch (action)
            {
                case "service.user.init": return Init();
                case "service.shop.getMngDetail": return MngDetail();
                case "service.gift.geiveFreeGifts": return FreeGift(Int(p, "type"));
                default: return null;
            }
        }

        /// <summary>
        /// Shape 2: session_key=KEY&amp;p={call, params, session_id}
        /// </summary>
        private JObject Adhoc(string call, JObject p)
        {
            switch (call)
            {
                case "adhoc_finish_collection": return FinishCollection(Int(p, "collection_id"));
                case "adhoc_accept_contract": return AcceptContract(Int(p, "contract_id"));
                default: return null;
            }
        }

        private JObject Init()
        {
            long now = Now;
            JArray havestShops = new JArray();
            JArray shops = new JArray();
            foreach (JObject shop in Shops)
            {
                JObject h = new JObject
                {
                    ["status"] = IsOpen(shop) ? 1 : 0,
                    ["rush"] = shop["rush"].DeepClone(),
                    ["deliveryUpgrade"] = shop["deliveryUpgrade"].DeepClone(),
                    ["budget"] = shop["goods"].DeepClone()
                };
                JObject order = shop["order"] as JObject;
                if (order != null)
                {
                    long due = (long)order["due"];
                    h["toBirth"] = Math.Max(0, due - now);
                    h["birthTime"] = FormatTime(due);
                }
                if (shop["resizeStart"] != null)
                {
                    h["endTime"] = now - (long)shop["resizeStart"];
                }
                if (shop["buildStart"] != null)
                {
                    h["buildTime"] = now - (long)shop["buildStart"];
                }
                havestShops.Add(h);
                shops.Add(Pick(shop, "type", "lv"));
            }
            JObject user = Pick(User, "name", "rank", "money", "sell_money", "level", "exp", "max_exp", "sympathy_point", "sympathy_max_point");
            user["collections"] = state["collections"].DeepClone();
            user["customers"] = state["customers"].DeepClone();
            user["giftCount"] = state["gifts"].DeepClone();
            user["daily"] = state["daily"].DeepClone();
            user["havestShops"] = havestShops;
            user["shops"] = shops;
            user["maxShopCount"] = User["maxShopCount"].DeepClone();
            user["nextDeliverySec"] = state["upgrade"].DeepClone();
            JObject friends = new JObject();
            foreach (JProperty f in ((JObject)state["friends"]).Properties())
            {
                friends[f.Name] = Pick((JObject)f.Value, "name", "level");
            }
            JObject report = Pick((JObject)state["report"], "date", "num_customers", "total_income");
            report.AddFirst(new JProperty("event", "report"));
            // 待发的事件只随下一次 init 发出一次
            JArray events = (JArray)state["events"];
            state["events"] = new JArray();
            events.AddFirst(report);
            return new JObject
            {
                ["err"] = 0,
                ["events"] = events,
                ["data"] = new JObject
                {
                    ["secret"] = state["secret"].DeepClone(),
                    ["user"] = user,
                    ["friends"] = friends
                }
            };
        }

        private JObject MngDetail()
        {
            long now = Now;
            JArray shops = new JArray();
            JArray sysShops = new JArray();
            foreach (JObject shop in Shops)
            {
                JObject s = new JObject
                {
                    ["isOpen"] = IsOpen(shop) ? 1 : 0,
                    ["rush"] = shop["rush"].DeepClone(),
                    ["deliveryUpgrade"] = shop["deliveryUpgrade"].DeepClone(),
                    ["goods"] = shop["goods"].DeepClone(),
                    ["upgrade"] = new JObject()
                };
                if (!IsOpen(shop) && shop["resizeStart"] != null)
                {
                    s["sizeUpgradeTime"] = now - (long)shop["resizeStart"];
                }
                else if (!IsOpen(shop) && shop["buildStart"] != null)
                {
                    s["buildTime"] = now - (long)shop["buildStart"];
                }
                shops.Add(s);
                sysShops.Add(new JObject { ["id"] = shop["type"].DeepClone(), ["level"] = shop["lv"].DeepClone() });
            }
            JArray events = new JArray();
            JArray available = (JArray)state["contracts"]["available"];
            if (((JArray)state["contracts"]["accepted"]).Count < 2 && available.Count > 0)
            {
                events.Add(new JObject { ["event"] = "mission_updated", ["contract_id"] = available[0].DeepClone() });
            }
            return new JObject
            {
                ["errNO"] = 0,
                ["events"] = events,
                ["user"] = new JObject
                {
                    ["townName"] = User["townName"].DeepClone(),
                    ["kitchenName"] = User["kitchenName"].DeepClone(),
                    ["cash"] = User["sell_money"].DeepClone(),
                    ["cost"] = User["sympathy_point"].DeepClone(),
                    ["coin"] = User["money"].DeepClone(),
                    ["exp"] = User["exp"].DeepClone(),
                    ["gifts"] = state["gifts"].DeepClone(),
                    ["missions"] = state["daily"].DeepClone(),
                    ["maxShopCount"] = User["maxShopCount"].DeepClone(),
                    ["upgrade"] = state["upgrade"].DeepClone(),
                    ["shops"] = shops,
                    ["sys_shops"] = sysShops
                }
            };
        }

        /// <summary>
        /// Claims the first pending gift of the type.
        /// </summary>
        private JObject FreeGift(int? type)
        {
            JArray gifts = (JArray)state["gifts"];
            JToken gift = gifts.FirstOrDefault(g => (int)g["type"] == type);
            if (gift == null)
            {
                return Error("errNO", 1);
            }
            gift.Remove();
            JArray events = Credit(type, (int)gift["quantity"]);
            JObject reply = Error("errNO", 0);
            if (events.Count > 0)
            {
                reply["events"] = events;
            }
            return reply;
        }

        private JObject FinishCollection(int? id)
        {
            CollectionRule collection;
            JObject counts = (JObject)state["collections"];
            if (id == null || !rules.Collections.TryGetValue(id.Value, out collection)
                || collection.Items.Any(item => counts[item.ToString()] == null || (int)counts[item.ToString()] < 1))
            {
                return Error("rslt", 2);
            }
            foreach (int item in collection.Items)
            {
                Add(counts, item.ToString(), -1);
            }
            Credit(collection.RewardType, collection.RewardQuantity);
            return new JObject
            {
                ["rslt"] = 0,
                ["data"] = new JObject { ["result"] = new JObject { ["userData"] = UserData() } }
            };
        }

        private JObject AcceptContract(int? id)
        {
            JArray available = (JArray)state["contracts"]["available"];
            JArray accepted = (JArray)state["contracts"]["accepted"];
            JToken contract = available.FirstOrDefault(c => (int)c == id);
            if (contract == null || accepted.Count >= 2)
            {
                return new JObject { ["rslt"] = 3, ["error"] = "full" };
            }
            contract.Remove();
            accepted.Add(contract);
            return new JObject { ["rslt"] = 0, ["data"] = new JObject { ["userData"] = UserData() } };
        }
    }
}
