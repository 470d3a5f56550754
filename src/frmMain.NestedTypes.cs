/*
 * Nested helper classes apply single updates to frmMain's controls, each holding a reference to
 * the form plus the values that update needs and exposing one parameterless method. Coin totals
 * exist only as the text of labGB, so every coin update parses that text, adds the amount and
 * writes the sum back. Love and experience are added to the Value of plabLove and plabXp instead.
 * UserDataBinder fills the account labels and bar ranges from a JavaScriptObject. Callers must
 * assign every field before calling the method, because none of the fields is checked for null.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using ECo8dAxFuP8Y8VDWW5;
using FluorineFx.Json;


namespace MimeTec.Shoper
{
	public partial class frmMain : Form
	{
		public enum LogStyle
		{
			Normal,
			Events,
			Report,
			MakeOrder,
			ReciveOrder,
			Customer,
			Collection,
			FinishCollection,
			DelightCustomer,
			UpdateCustomer,
			Scan1,
			Scan2,
			BuildShop
		}

		private sealed class CoinsAndLoveReward
		{
			public frmMain cl;

			public int coins;

			public int love;

			internal void AddCoinsAndLove()
			{
				// labGB.Text must parse as an integer or Convert.ToInt32 throws; for example "120"
				// with coins 30 becomes "150".
				cl.labGB.Text = (Convert.ToInt32(cl.labGB.Text) + coins).ToString();
				cl.plabLove.Value += love;
				cl.plabLove.Text = "";
			}
		}

		/// <summary>
		/// Holds the form and both amounts so coins and love can be applied separately; XpReward
		/// and CoinReward reach the form through this object, so its form field must be set too.
		/// </summary>
		private sealed class RewardContext
		{
			public frmMain form;
			public int coins;
			public int love;

			internal void AddCoins()
			{
				form.labGB.Text = (Convert.ToInt32(form.labGB.Text) + coins).ToString();
			}

			internal void AddLove()
			{
				form.plabLove.Value += love;
				form.plabLove.Text = "";
			}
		}

		private sealed class XpReward
		{
			public RewardContext rewards;

			public int xp;

			internal void AddXp()
			{
				rewards.form.plabXp.Value += xp;
			}
		}

		private sealed class CoinReward
		{
			public RewardContext rewards;

			/// <summary>
			/// Added on its own, independent of RewardContext.coins.
			/// </summary>
			public int coins2;

			internal void AddCoins2()
			{
				rewards.form.labGB.Text = (Convert.ToInt32(rewards.form.labGB.Text) + coins2).ToString();
			}
		}

		private sealed class ShopStatusUpdater
		{
			public frmMain form;

			public Shop shop;

			internal void UpdateShopStatus()
			{
				for (int index = 0; index < form.lvwShops.Items.Count; index++)
				{
					// Tag goes through Convert.ToInt32, so every row's Tag must hold a number or
					// numeric text; only the first row whose Tag equals shop.type is examined.
					if (Convert.ToInt32(form.lvwShops.Items[index].Tag) == shop.type)
					{
						// Index 4 is the fifth column, counting the item text as index 0, so each
						// row needs at least five columns.
						string status = form.lvwShops.Items[index].SubItems[4].Text;
						// The status is replaced only when it matches this exact text; any other
						// status is left as it is, and the loop still stops at this row.
						if (status == ECo8dAxFuP8Y8VDWW5.al.Ygi2Fh0hm(27806))
						{
							form.lvwShops.Items[index].SubItems[4].Text = ECo8dAxFuP8Y8VDWW5.al.Ygi2Fh0hm(27814);
						}
						break;
					}
				}
			}
		}

		private sealed class CustomerItemAdder
		{
			public int i;

			public frmMain form;

			internal void AddCustomerItem()
			{
				ListViewItem item = new ListViewItem();
				// i must be a valid index into MyCustomers.
				item.Tag = form.MyCustomers[i].id;
				item.Text = form.MyCustomers[i].name;
				item.SubItems.Add(form.MyCustomers[i].level.ToString());
				// Shows satisfaction as sat, a separator, then maxSat2, for example 40 and 100
				// around the separator.
				item.SubItems.Add(string.Concat(form.MyCustomers[i].sat, ECo8dAxFuP8Y8VDWW5.al.Ygi2Fh0hm(27822), form.MyCustomers[i].maxSat2));
				form.lvwCustomers.Items.Add(item);
			}
		}

		private sealed class LoveReader
		{
			public frmMain form;

			public int love;

			internal void ReadLove()
			{
				// The result is left in the love field, so the caller reads that field after the
				// call returns.
				love = form.plabLove.Value;
			}
		}

		private sealed class UserDataBinder
		{
			public JavaScriptObject userData;

			public frmMain form;

			internal void ShowUserData()
			{
				form.Text = string.Format(ECo8dAxFuP8Y8VDWW5.al.Ygi2Fh0hm(27828), User.QQ, User.name, ECo8dAxFuP8Y8VDWW5.al.Ygi2Fh0hm(27862));
				form.labCode.Text = User.uid.ToString();
				form.labMaster.Text = User.name;
				form.labGB.Text = userData[ECo8dAxFuP8Y8VDWW5.al.Ygi2Fh0hm(27912)].ToString();
				form.labSB.Text = userData[ECo8dAxFuP8Y8VDWW5.al.Ygi2Fh0hm(27936)].ToString();
				form.labLevel.Text = userData[ECo8dAxFuP8Y8VDWW5.al.Ygi2Fh0hm(27958)].ToString();
				// Each entry is turned into text and then parsed, so these entries must hold
				// integer text.
				form.plabXp.MaxValue = Convert.ToInt32(userData[ECo8dAxFuP8Y8VDWW5.al.Ygi2Fh0hm(27982)].ToString());
				form.plabXp.Value = Convert.ToInt32(userData[ECo8dAxFuP8Y8VDWW5.al.Ygi2Fh0hm(28000)].ToString());
				// Shows the current and maximum experience around a separator, for example 350 and
				// 1000.
				form.plabXp.Text = string.Concat(form.plabXp.Value, ECo8dAxFuP8Y8VDWW5.al.Ygi2Fh0hm(28018), form.plabXp.MaxValue);
				form.plabLove.MaxValue = Convert.ToInt32(userData[ECo8dAxFuP8Y8VDWW5.al.Ygi2Fh0hm(28024)].ToString());
				form.plabLove.Value = Convert.ToInt32(userData[ECo8dAxFuP8Y8VDWW5.al.Ygi2Fh0hm(28054)].ToString());
				form.plabLove.Text = string.Concat(form.plabLove.Value, ECo8dAxFuP8Y8VDWW5.al.Ygi2Fh0hm(28076), form.plabLove.MaxValue);
			}
		}
	}
}
