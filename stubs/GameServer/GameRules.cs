// Stand-in for the game's server: the game rules, read from the program's own Configs/*.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace MimeTec.Shoper.Stubs
{
    internal class GoodRule
    {
        public int Id;
        public int ShopType;
        public int QuantityPerPack;
        public int TimePerPack;
        public int CostPerPack;
    }

    internal class ShopRule
    {
        public int Type;
        public int[] RushLevels;
        public int[] SizeUpgradeTime;
        public int BuildTime;
    }

    internal class CollectionRule
    {
        public int Id;
        public int RewardType;
        public int RewardQuantity;
        public List<int> Items = new List<int>();
    }

    /// <summary>
    /// 游戏规则：商品、店铺、顾客、收藏品、任务和配送员升级的花费，与客户端读取的是同一批文件
    /// </summary>
    internal class GameRules
    {
        public readonly Dictionary<int, GoodRule> Goods = new Dictionary<int, GoodRule>();
        public readonly Dictionary<int, ShopRule> Shops = new Dictionary<int, ShopRule>();
        /// <summary>顾客 id → maxSat1</summary>
        public readonly Dictionary<int, int> CustomerMaxSat = new Dictionary<int, int>();
        /// <summary>顾客 id → 全家的顾客 id</summary>
        public readonly Dictionary<int, int[]> Family = new Dictionary<int, int[]>();
        public readonly Dictionary<int, CollectionRule> Collections = new Dictionary<int, CollectionRule>();
        public readonly HashSet<int> Missions = new HashSet<int>();
        /// <summary>第 L 项：配送员从 L 升到 L+1 的花费 [[goodId, qty], ...]</summary>
        public readonly JArray DeliveryUpgrade;

        public GameRules(string dir)
        {
            foreach (XElement e in Load(dir, "Goods.xml").Elements("Good"))
            {
                GoodRule g = new GoodRule
                {
                    Id = Int(e, "id"),
                    ShopType = Int(e, "shopType"),
                    QuantityPerPack = Int(e, "quantityPerPack"),
                    TimePerPack = Int(e, "timePerPack"),
                    CostPerPack = Int(e, "costPerPack")
                };
                Goods[g.Id] = g;
            }
            foreach (XElement e in Load(dir, "Shops.xml").Elements("Shop"))
            {
                ShopRule s = new ShopRule
                {
                    Type = Int(e, "type"),
                    RushLevels = JArray.Parse((string)e.Attribute("rushLevels")).ToObject<int[]>(),
                    SizeUpgradeTime = JArray.Parse((string)e.Attribute("sizeUpgradeTime")).ToObject<int[]>(),
                    BuildTime = Int(e, "buildTime")
                };
                Shops[s.Type] = s;
            }
            foreach (XElement f in Load(dir, "Customers.xml").Elements("CustomerFamily"))
            {
                int[] members = f.Elements("Customer").Select(e => Int(e, "id")).ToArray();
                foreach (XElement e in f.Elements("Customer"))
                {
                    CustomerMaxSat[Int(e, "id")] = Int(e, "maxSat1");
                    Family[Int(e, "id")] = members;
                }
            }
            foreach (XElement e in Load(dir, "Collections.xml").Elements("Collection"))
            {
                CollectionRule c = new CollectionRule { Id = Int(e, "id"), RewardType = Int(e, "reward_type"), RewardQuantity = Int(e, "reward_quantity") };
                c.Items.AddRange(e.Elements("Item").Select(i => Int(i, "id")));
                Collections[c.Id] = c;
            }
            foreach (XElement e in Load(dir, "Missions.xml").Elements("Mission"))
            {
                Missions.Add(Int(e, "id"));
            }
            XElement colony = Load(dir, "Colonys.xml").Element("ColonyConfigItem");
            DeliveryUpgrade = JArray.Parse((string)colony.Attribute("deliveryUpgrade"));
        }

        /// <summary>
        /// 该类型店铺的最小商品 id，新建店铺开业时上架
        /// </summary>
        public int LowestGood(int shopType)
        {
            return Goods.Values.Where(g => g.ShopType == shopType).Min(g => g.Id);
        }

        /// <summary>
        /// Checks that every id the seed names exists in the Configs; throws on the first one that does not.
        /// </summary>
        public void Validate(JObject state)
        {
            foreach (JObject shop in state["shops"])
            {
                Require(Shops.ContainsKey((int)shop["type"]), "shop type " + shop["type"]);
                foreach (JProperty g in ((JObject)shop["goods"]).Properties())
                {
                    GoodRule rule;
                    Require(Goods.TryGetValue(int.Parse(g.Name), out rule) && rule.ShopType == (int)shop["type"], "good " + g.Name);
                }
            }
            foreach (JProperty g in ((JObject)state["upgrade"]).Properties())
            {
                Require(Goods.ContainsKey(int.Parse(g.Name)), "upgrade good " + g.Name);
            }
            IEnumerable<JToken> friends = ((JObject)state["friends"]).Properties().Concat(((JObject)state["spareFriends"]).Properties())
                .SelectMany(f => f.Value["customers"]);
            foreach (JToken id in state["customers"].Select(c => c["id"]).Concat(friends))
            {
                Require(CustomerMaxSat.ContainsKey((int)id), "customer " + id);
            }
            foreach (JProperty item in ((JObject)state["collections"]).Properties())
            {
                CollectionRule c;
                Require(Collections.TryGetValue(int.Parse(item.Name) / 10, out c) && c.Items.Contains(int.Parse(item.Name)), "collection item " + item.Name);
            }
            foreach (JToken id in state["contracts"]["available"].Concat(state["contracts"]["accepted"]))
            {
                Require(Missions.Contains((int)id), "contract " + id);
            }
        }

        private static void Require(bool ok, string what)
        {
            if (!ok)
            {
                throw new InvalidDataException("seed.json names " + what + ", which the Configs do not have");
            }
        }

        private static XElement Load(string dir, string file)
        {
            return XDocument.Load(Path.Combine(dir, file)).Root;
        }

        private static int Int(XElement e, string name)
        {
            return Convert.ToInt32((string)e.Attribute(name));
        }
    }
}
