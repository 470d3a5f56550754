/*
 * Static lookups that each load one XML file on every call, with nothing cached; the file comes
 * from the Configs folder beside the program, or Samples for GetCollectables. Each finds its node
 * by id through XPath and copies the attributes into a new object. List-valued attributes are
 * written in brackets, like "[5,7,9]", and are parsed by cutting the first and last character and
 * splitting on commas. A missing id usually gives null, but GetShop returns a blank Shop and
 * GetCustomerFamily an empty array.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace MimeTec.Shoper
{
	public static class XmlParas
	{
		public static Customer GetCustomer(int id)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(Application.StartupPath + "\\Configs\\Customers.xml");
			// Customer ids embed their family: id 1203 gives family 12, and the customer is then
			// looked up only under that family's node.
			int familyId = id / 100;
			XmlNode familyNode = doc.SelectSingleNode("/Root/CustomerFamily[@id=\"" + familyId + "\"]");
			if (familyNode == null)
			{
				return null;
			}
			XmlNode customerNode = familyNode.SelectSingleNode("Customer[@id=\"" + id + "\"]");
			if (customerNode == null)
			{
				return null;
			}
			// Only template values are set; sat, level, family_level and maxSat2 stay 0 for the
			// caller to fill from server data.
			Customer customer = new Customer();
			customer.id = id;
			// A missing attribute makes the indexer return null, and this line then throws
			// NullReferenceException; the same holds for every attribute read in this class.
			customer.family_name = familyNode.Attributes["family_name"].Value;
			customer.name = customerNode.Attributes["name"].Value;
			customer.family_id = familyId;
			customer.maxSat1 = Convert.ToInt32(customerNode.Attributes["maxSat1"].Value);
			string goodsText = customerNode.Attributes["goods"].Value;
			// "[5,7,9]" becomes "5,7,9" and then {5,7,9}; "[]" leaves one empty part, and
			// Convert.ToInt32 throws FormatException.
			goodsText = goodsText.Substring(1);
			goodsText = goodsText.Substring(0, goodsText.Length - 1);
			string[] parts = goodsText.Split(new char[] { ',' });
			int[] goods = new int[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				goods[i] = Convert.ToInt32(parts[i]);
			}
			customer.goods = goods;
			return customer;
		}

		public static int[] GetCustomerFamily(int id)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(Application.StartupPath + "\\Configs\\Familys.xml");
			XmlNode familyNode = doc.SelectSingleNode("/Root/Family[@id=\"" + id + "\"]");
			if (familyNode == null)
			{
				return new int[0];
			}
			// Every child node of the family is taken as a member and must carry an id attribute;
			// the ids come back in document order.
			int count = familyNode.ChildNodes.Count;
			int[] members = new int[count];
			for (int i = 0; i < count; i++)
			{
				members[i] = Convert.ToInt32(familyNode.ChildNodes[i].Attributes["id"].Value);
			}
			return members;
		}

		public static Shop GetShop(int type)
		{
			Shop shop = new Shop();
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(Application.StartupPath + "\\Configs\\Shops.xml");
			// The // path matches a Shop element at any depth.
			XmlNode shopNode = doc.SelectSingleNode("//Shop[@type=\"" + type + "\"]");
			// On no match the new Shop is returned without type, name or lists set, so a miss
			// cannot be detected by checking for null.
			if (shopNode != null)
			{
				shop.type = type;
				shop.name = shopNode.Attributes["name"].Value;
				// rushLevels and sizeUpgradeTime use the same bracketed list format as goods in
				// GetCustomer.
				string rushText = shopNode.Attributes["rushLevels"].Value;
				rushText = rushText.Substring(1);
				rushText = rushText.Substring(0, rushText.Length - 1);
				string[] rushParts = rushText.Split(new char[] { ',' });
				int[] rushLevels = new int[rushParts.Length];
				for (int i = 0; i < rushParts.Length; i++)
				{
					rushLevels[i] = Convert.ToInt32(rushParts[i]);
				}
				shop.rushLevels = rushLevels;
				string sizeText = shopNode.Attributes["sizeUpgradeTime"].Value;
				sizeText = sizeText.Substring(1);
				sizeText = sizeText.Substring(0, sizeText.Length - 1);
				string[] sizeParts = sizeText.Split(new char[] { ',' });
				int[] sizeUpgradeTime = new int[sizeParts.Length];
				for (int i = 0; i < sizeParts.Length; i++)
				{
					sizeUpgradeTime[i] = Convert.ToInt32(sizeParts[i]);
				}
				shop.sizeUpgradeTime = sizeUpgradeTime;
				shop.buildTime = Convert.ToInt32(shopNode.Attributes["buildTime"].Value);
			}
			return shop;
		}

		public static Good GetGood(int id)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(Application.StartupPath + "\\Configs\\Goods.xml");
			XmlNode goodNode = doc.SelectSingleNode("/Root/Good[@id=\"" + id + "\"]");
			if (goodNode == null)
			{
				return null;
			}
			// quantity is not read here and stays 0 until the caller sets it, so for a non-zero
			// quantityPerPack, packs starts at 0.
			Good good = new Good();
			good.id = id;
			good.name = goodNode.Attributes["name"].Value;
			good.shopType = Convert.ToInt32(goodNode.Attributes["shopType"].Value);
			good.quantityPerPack = Convert.ToInt32(goodNode.Attributes["quantityPerPack"].Value);
			good.timePerPack = Convert.ToInt32(goodNode.Attributes["timePerPack"].Value);
			good.costPerPack = Convert.ToInt32(goodNode.Attributes["costPerPack"].Value);
			return good;
		}

		public static Mession GetMession(int id)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(Application.StartupPath + "\\Configs\\Missions.xml");
			XmlNode missionNode = doc.SelectSingleNode("//Mission[@id=\"" + id + "\"]");
			if (missionNode == null)
			{
				return null;
			}
			Mession mission = new Mession();
			mission.id = id;
			mission.title = missionNode.Attributes["title"].Value;
			// reward_type is kept as text; Mession.reward_name parses it when read.
			mission.reward_type = missionNode.Attributes["reward_type"].Value;
			mission.reward_quantity = Convert.ToInt32(missionNode.Attributes["reward_quantity"].Value);
			return mission;
		}

		public static Collection GetCollection(int id)
		{
			// Item ids carry their set: id 345 reads set 34, and the returned Collection's id is
			// 34, not the argument.
			int collectionId = id / 10;
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(Application.StartupPath + "\\Configs\\Collections.xml");
			XmlNode collectionNode = doc.SelectSingleNode("//Collection[@id=\"" + collectionId + "\"]");
			if (collectionNode == null)
			{
				return null;
			}
			Collection collection = new Collection();
			collection.id = collectionId;
			collection.name = collectionNode.Attributes["name"].Value;
			collection.reward_type = collectionNode.Attributes["reward_type"].Value;
			collection.reward_quantity = Convert.ToInt32(collectionNode.Attributes["reward_quantity"].Value);
			collection.collectables = new Dictionary<int, string>();
			foreach (XmlNode item in collectionNode.ChildNodes)
			{
				// Dictionary.Add throws ArgumentException if two children share an id.
				collection.collectables.Add(Convert.ToInt32(item.Attributes["id"].Value), item.Attributes["name"].Value);
			}
			return collection;
		}

		public static List<Collection> GetCollectables()
		{
			List<Collection> collections = new List<Collection>();
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			// Reads the Samples copy of Collections.xml and takes every child of the root as a
			// set, using each id as written rather than dividing it by 10.
			doc.Load(Application.StartupPath + "\\Samples\\Collections.xml");
			XmlElement root = doc.DocumentElement;
			foreach (XmlNode collectionNode in root.ChildNodes)
			{
				Collection collection = new Collection();
				collection.id = Convert.ToInt32(collectionNode.Attributes["id"].Value);
				collection.name = collectionNode.Attributes["name"].Value;
				collection.reward_type = collectionNode.Attributes["reward_type"].Value;
				collection.reward_quantity = Convert.ToInt32(collectionNode.Attributes["reward_quantity"].Value);
				collection.collectables = new Dictionary<int, string>();
				foreach (XmlNode item in collectionNode.ChildNodes)
				{
					collection.collectables.Add(Convert.ToInt32(item.Attributes["id"].Value), item.Attributes["name"].Value);
				}
				collections.Add(collection);
			}
			return collections;
		}

		public static string GetPartName(int id)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(Application.StartupPath + "\\Configs\\Parts.xml");
			XmlNode partNode = doc.SelectSingleNode("/Root/Part[@id=\"" + id + "\"]");
			if (partNode == null)
			{
				// Collection and Mession pass this null on as their reward_name.
				return null;
			}
			return partNode.Attributes["name"].Value;
		}

		public static string GetShopParams(string name)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(Application.StartupPath + "\\Configs\\Colonys.xml");
			// Returns the named attribute of the first ColonyConfigItem under the ColonyConfig
			// root; a missing element or attribute throws NullReferenceException.
			return doc["ColonyConfig"]["ColonyConfigItem"].Attributes[name].Value;
		}
	}
}
