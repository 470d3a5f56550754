/*
 * Describes one kind of stock item. Its template values come from Goods.xml through
 * XmlParas.GetGood, and the current quantity is set later; packs is derived from that quantity.
 */
using System;

namespace MimeTec.Shoper
{
	public class Good
	{
		private int goodId;

		private string goodName;

		private int goodShopType;

		private int goodQuantityPerPack;

		private int goodQuantity;

		private int goodTimePerPack;

		private int goodCostPerPack;

		public Good()
		{
		}

		public int id
		{
			get
			{
				return goodId;
			}
			set
			{
				goodId = value;
			}
		}

		public string name
		{
			get
			{
				return goodName;
			}
			set
			{
				goodName = value;
			}
		}

		public int shopType
		{
			get
			{
				return goodShopType;
			}
			set
			{
				goodShopType = value;
			}
		}

		public int quantityPerPack
		{
			get
			{
				return goodQuantityPerPack;
			}
			set
			{
				goodQuantityPerPack = value;
			}
		}

		public int quantity
		{
			get
			{
				return goodQuantity;
			}
			set
			{
				goodQuantity = value;
			}
		}

		public int packs
		{
			get
			{
				// Rounds up to whole packs: quantity 25 with quantityPerPack 10 gives 2.5, so 3.
				// Quantity 0 gives 0, while quantityPerPack 0 makes the division infinite or NaN,
				// and Convert.ToInt32 then throws OverflowException.
				return Convert.ToInt32(Math.Ceiling((double)quantity / (double)quantityPerPack));
			}
		}

		public int timePerPack
		{
			get
			{
				return goodTimePerPack;
			}
			set
			{
				goodTimePerPack = value;
			}
		}

		public int costPerPack
		{
			get
			{
				return goodCostPerPack;
			}
			set
			{
				goodCostPerPack = value;
			}
		}
	}
}
