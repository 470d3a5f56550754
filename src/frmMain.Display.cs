/*
 * Shows game state in the main window: a log box, a progress status panel, gold and silver labels,
 * experience and love progress bars, and list views for shops and customers. Callers pass either
 * server response objects, read by key, or Shop and Customer objects, and each method writes the
 * matching controls. Gold and silver live only as label text, and AddGB, AddSB and OnMakeOrder
 * parse that text back, so a loader such as LoadUser must fill those labels with integers first.
 * Shop rows are matched by Tag equal to the shop type, or in LoadShopItems by list position.
 * Customer rows are matched by Tag equal to the customer id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MimeTec.Shoper
{
    /// <summary>
    /// 主窗口
    /// </summary>
    public partial class frmMain : Form
    {
        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="msg">消息</param>
        /// <param name="style">样式</param>
        public void DLog(string msg, frmMain.LogStyle style)
        {
            // Setting this to false turns off the check that throws when a control is used from a
            // thread other than the one that created it, so this method can be called from worker
            // threads; every method below sets it the same way.
            Control.CheckForIllegalCrossThreadCalls = false;
            // Putting the caret at the end makes each SelectedText assignment append text instead
            // of replacing existing text.
            this.txtLog.SelectionStart = this.txtLog.Text.Length;
            string str = DateTime.Now.ToString();
            // These selection settings style whatever text is inserted next through SelectedText,
            // here the bold black timestamp on a WhiteSmoke background.
            this.txtLog.SelectionFont = new Font("宋体", 9f, FontStyle.Bold);
            this.txtLog.SelectionColor = Color.Black;
            this.txtLog.SelectionBackColor = Color.WhiteSmoke;
            // DateTime.ToString() with no format uses the current culture's short date and long
            // time pattern.
            this.txtLog.SelectedText = str;
            // Chooses font weight and colour for the message body, always on a white background;
            // for example Events gives bold red and MakeOrder gives regular green.
            switch (style)
            {
                case LogStyle.Normal:
                    this.txtLog.SelectionFont = new Font("宋体", 9f, FontStyle.Regular);
                    this.txtLog.SelectionColor = Color.Black;
                    this.txtLog.SelectionBackColor = Color.White;
                    break;

                case LogStyle.Events:
                    this.txtLog.SelectionFont = new Font("宋体", 9f, FontStyle.Bold);
                    this.txtLog.SelectionColor = Color.Red;
                    this.txtLog.SelectionBackColor = Color.White;
                    break;

                case LogStyle.Report:
                    this.txtLog.SelectionFont = new Font("宋体", 9f, FontStyle.Bold);
                    this.txtLog.SelectionColor = Color.Blue;
                    this.txtLog.SelectionBackColor = Color.White;
                    break;

                case LogStyle.MakeOrder:
                    this.txtLog.SelectionFont = new Font("宋体", 9f, FontStyle.Regular);
                    this.txtLog.SelectionColor = Color.Green;
                    this.txtLog.SelectionBackColor = Color.White;
                    break;

                case LogStyle.ReciveOrder:
                    this.txtLog.SelectionFont = new Font("宋体", 9f, FontStyle.Bold);
                    this.txtLog.SelectionColor = Color.Green;
                    this.txtLog.SelectionBackColor = Color.White;
                    break;

                case LogStyle.Customer:
                    this.txtLog.SelectionFont = new Font("宋体", 9f, FontStyle.Bold);
                    this.txtLog.SelectionColor = Color.DodgerBlue;
                    this.txtLog.SelectionBackColor = Color.White;
                    break;

                case LogStyle.Collection:
                    this.txtLog.SelectionFont = new Font("宋体", 9f, FontStyle.Regular);
                    this.txtLog.SelectionColor = Color.DarkBlue;
                    this.txtLog.SelectionBackColor = Color.White;
                    break;

                case LogStyle.FinishCollection:
                    this.txtLog.SelectionFont = new Font("宋体", 9f, FontStyle.Bold);
                    this.txtLog.SelectionColor = Color.DarkBlue;
                    this.txtLog.SelectionBackColor = Color.White;
                    break;

                case LogStyle.DelightCustomer:
                    this.txtLog.SelectionFont = new Font("宋体", 9f, FontStyle.Regular);
                    this.txtLog.SelectionColor = Color.Crimson;
                    this.txtLog.SelectionBackColor = Color.White;
                    break;

                case LogStyle.UpdateCustomer:
                    this.txtLog.SelectionFont = new Font("宋体", 9f, FontStyle.Bold);
                    this.txtLog.SelectionColor = Color.Crimson;
                    this.txtLog.SelectionBackColor = Color.White;
                    break;

                case LogStyle.Scan1:
                    this.txtLog.SelectionFont = new Font("宋体", 9f, FontStyle.Bold);
                    this.txtLog.SelectionColor = Color.Teal;
                    this.txtLog.SelectionBackColor = Color.White;
                    break;

                case LogStyle.Scan2:
                    this.txtLog.SelectionFont = new Font("宋体", 9f, FontStyle.Regular);
                    this.txtLog.SelectionColor = Color.Teal;
                    this.txtLog.SelectionBackColor = Color.White;
                    break;

                case LogStyle.BuildShop:
                    this.txtLog.SelectionFont = new Font("宋体", 9f, FontStyle.Bold);
                    this.txtLog.SelectionColor = Color.Magenta;
                    this.txtLog.SelectionBackColor = Color.White;
                    break;

                // Handles any LogStyle value not listed above, which is styled the same as Normal.
                default:
                    this.txtLog.SelectionFont = new Font("宋体", 9f, FontStyle.Regular);
                    this.txtLog.SelectionColor = Color.Black;
                    this.txtLog.SelectionBackColor = Color.White;
                    break;
            }
            // The tab separates the message from the timestamp, and CRLF ends the entry so the
            // next call starts a new line.
            this.txtLog.SelectedText = "\t" + msg + "\r\n";
            // Moves the caret back to the end after the insert, so ScrollToCaret brings the newest
            // entry into view.
            this.txtLog.SelectionStart = this.txtLog.Text.Length;
            this.txtLog.ScrollToCaret();
        }

        #region 写状态

        /// <summary>
        /// 写状态
        /// </summary>
        /// <param name="msg">消息</param>
        public void DStatus(string msg)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            this.labProgressTitle.Text = msg;
            // An empty message hides the status panel; any other text shows the panel with that
            // text.
            if (msg == "")
                this.pnlProgress.Visible = false;
            else
            {
                if (!this.pnlProgress.Visible)
                    this.pnlProgress.Visible = true;
                // Refresh repaints the label at once instead of waiting for a paint message, so
                // the text appears even while the calling code keeps working.
                this.labProgressTitle.Refresh();
            }
        }

        #endregion

        #region 增加金币

        /// <summary>
        /// 增加金币
        /// </summary>
        /// <param name="quantity">数量</param>
        public void AddGB(int quantity)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // The label text is the running gold total. With "120" shown and quantity 30, the
            // label becomes "150". Text that is not an integer makes Convert.ToInt32 throw
            // FormatException.
            int num = Convert.ToInt32(this.labGB.Text) + quantity;
            this.labGB.Text = num.ToString();
        }

        #endregion

        #region 增加银币

        /// <summary>
        /// 增加银币
        /// </summary>
        /// <param name="quantity">数量</param>
        public void AddSB(int quantity)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // Same as AddGB for the silver label: "500" plus -120 gives "380".
            int num = Convert.ToInt32(this.labSB.Text) + quantity;
            this.labSB.Text = num.ToString();
        }

        #endregion

        #region 增加经验

        /// <summary>
        /// 增加经验
        /// </summary>
        /// <param name="quantity">数量</param>
        public void AddXp(int quantity)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // Adds to the bar's current value, so a negative quantity lowers it.
            this.plabXp.Value += quantity;
            this.plabXp.Text = "";
        }

        #endregion

        #region 增加爱心

        /// <summary>
        /// 增加爱心
        /// </summary>
        /// <param name="quantity">数量</param>
        public void AddLove(int quantity)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // Adds to the love bar's current value in the same way as AddXp.
            this.plabLove.Value += quantity;
            this.plabLove.Text = "";
        }

        #endregion

        #region LoadUser

        /// <summary>
        /// 加载用户
        /// </summary>
        /// <param name="userData">用户数据</param>
        public void LoadUser(FluorineFx.Json.JavaScriptObject userData)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // The window title comes from the static User fields, not from userData.
            this.Text = string.Format("[{0}]-[{1}]{2}", User.QQ, User.name, "商家园");
            this.labMaster.Text = User.name;
            this.labGB.Text = userData["money"].ToString();
            this.labSB.Text = userData["sell_money"].ToString();
            this.labLevel.Text = userData["level"].ToString();
            // MaxValue is assigned before Value, so the new maximum is in place when the value is
            // set. The bar text reads value/max, for example "40/100".
            this.plabXp.MaxValue = Convert.ToInt32(userData["max_exp"].ToString());
            this.plabXp.Value = Convert.ToInt32(userData["exp"].ToString());
            this.plabXp.Text = this.plabXp.Value.ToString() + "/" + this.plabXp.MaxValue;
            // Love bar uses the same order: maximum first, then value, then the "value/max" text.
            this.plabLove.MaxValue = Convert.ToInt32(userData["sympathy_max_point"].ToString());
            this.plabLove.Value = Convert.ToInt32(userData["sympathy_point"].ToString());
            this.plabLove.Text = this.plabLove.Value.ToString() + "/" + this.plabLove.MaxValue;
        }

        #endregion

        #region AddShop

        /// <summary>
        /// 添加商店
        /// </summary>
        /// <param name="shop">商店</param>
        /// <param name="state">状态</param>
        public void AddShop(Shop shop, string state)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            ListViewItem listViewItem = null;
            // Linear search for the row whose Tag equals shop.type. The Tag is set to shop.type
            // when the row is created further down.
            for (int index = 0; index < this.lvwShops.Items.Count; ++index)
            {
                if (Convert.ToInt32(this.lvwShops.Items[index].Tag) == shop.type)
                {
                    listViewItem = this.lvwShops.Items[index];
                    // Per-subitem colours and fonts are used only when this is false; otherwise
                    // the row's own style covers every column.
                    listViewItem.UseItemStyleForSubItems = false;
                    if (shop.isOpen)
                    {
                        // Column 1 holds the shop name. A shop that is not open gets the "not
                        // opened" suffix in red.
                        listViewItem.SubItems[1].Text = shop.name;
                        listViewItem.SubItems[1].ForeColor = SystemColors.ControlText;
                    }
                    else
                    {
                        listViewItem.SubItems[1].Text = shop.name + "[未开通]";
                        listViewItem.SubItems[1].ForeColor = Color.Red;
                    }
                    // Maps the state string to status column 4: "min_goods" gives out of stock in
                    // red, "full_goods" gives full in bold blue, "accompany" gives operating in
                    // green, and any other value gives normal in green. Each branch leaves the
                    // loop because the row has been found.
                    if (state == "min_goods")
                    {
                        listViewItem.SubItems[4].Text = "缺货";
                        listViewItem.SubItems[4].ForeColor = Color.Red;
                        break;
                    }
                    if (state == "full_goods")
                    {
                        listViewItem.SubItems[4].Text = "满仓";
                        listViewItem.SubItems[4].ForeColor = Color.Blue;
                        listViewItem.SubItems[4].Font = new Font("宋体", 9f, FontStyle.Bold);
                        break;
                    }
                    if (state == "accompany")
                    {
                        listViewItem.SubItems[4].Text = "经营中";
                        listViewItem.SubItems[4].ForeColor = Color.Green;
                        break;
                    }
                    listViewItem.SubItems[4].Text = "正常";
                    listViewItem.SubItems[4].ForeColor = Color.Green;
                    break;
                }
            }
            // No row matched, so a new row is built with columns: position number, name,
            // placeholder, level, status. The update path above relies on this order through
            // SubItems[1] and SubItems[4].
            if (listViewItem == null)
            {
                listViewItem = new ListViewItem();
                listViewItem.UseItemStyleForSubItems = false;
                listViewItem.Tag = shop.type;
                // Position is zero-based and shown one-based: position 0 is displayed as "1".
                listViewItem.Text = (shop.position + 1).ToString();
                if (shop.isOpen)
                {
                    listViewItem.SubItems.Add(shop.name);
                    listViewItem.SubItems[1].ForeColor = SystemColors.ControlText;
                }
                else
                {
                    listViewItem.SubItems.Add(shop.name + "[未开通]");
                    listViewItem.SubItems[1].ForeColor = Color.Red;
                }
                // Column 2 starts as the "unknown" text, and nothing in this method changes it
                // later.
                listViewItem.SubItems.Add("未知");
                listViewItem.SubItems.Add(shop.level.ToString());
                // Uses the same state-to-status mapping as the update path. Add appends the
                // subitem at index 4, which is then styled.
                if (state == "min_goods")
                {
                    listViewItem.SubItems.Add("缺货");
                    listViewItem.SubItems[4].ForeColor = Color.Red;
                }
                else if (state == "full_goods")
                {
                    listViewItem.SubItems.Add("满仓");
                    listViewItem.SubItems[4].ForeColor = Color.Blue;
                    listViewItem.SubItems[4].Font = new Font("宋体", 9f, FontStyle.Bold);
                }
                else if (state == "accompany")
                {
                    listViewItem.SubItems.Add("经营中");
                    listViewItem.SubItems[4].ForeColor = Color.Green;
                }
                else
                {
                    listViewItem.SubItems.Add("正常");
                    listViewItem.SubItems[4].ForeColor = Color.Green;
                }
                this.lvwShops.Items.Add(listViewItem);
            }
        }

        #endregion

        #region 添加客户

        /// <summary>
        /// 添加客户
        /// </summary>
        /// <param name="customer">顾客</param>
        /// <param name="level">等级</param>
        public void AddCustomer(Customer customer, int level)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // Each call appends a new row. A customer id that is already listed gets a second row.
            ListViewItem listViewItem = new ListViewItem();
            // The Tag holds the customer id, which both UpdateCustomer overloads compare against.
            listViewItem.Tag = customer.id;
            listViewItem.Text = customer.name;
            listViewItem.SubItems.Add(customer.level.ToString());
            // Satisfaction column, for example sat 3 and maxSat2 5 show as "3/5".
            listViewItem.SubItems.Add(customer.sat.ToString() + "/" + customer.maxSat2);
            this.lvwCustomers.Items.Add(listViewItem);
            // Once there are more than 13 rows (from the 14th customer on), the name column
            // narrows by the scroll bar width so the columns still fit. Width is rechecked only
            // when a customer is added.
            if (this.lvwCustomers.Items.Count > 13)
                this.colCustomerName.Width = 103 - SystemInformation.VerticalScrollBarWidth;
            else
                this.colCustomerName.Width = 103;
        }

        #endregion

        #region 卸载商店

        /// <summary>
        /// 卸载商店
        /// </summary>
        /// <param name="jso">商店</param>
        /// <param name="level">等级</param>
        public void UnloadShop(FluorineFx.Json.JavaScriptObject jso, int level)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // Level comes from the parameter, not from jso. The experience maximum is read from
            // "exp_max" and its value is left unchanged.
            this.labLevel.Text = level.ToString();
            this.labGB.Text = jso["money"].ToString();
            this.labSB.Text = jso["sell_money"].ToString();
            this.plabXp.MaxValue = Convert.ToInt32(jso["exp_max"].ToString());
            this.plabXp.Text = "";
            this.plabLove.MaxValue = Convert.ToInt32(jso["sympathy_max_point"].ToString());
            this.plabLove.Value = Convert.ToInt32(jso["sympathy_point"].ToString());
            this.plabLove.Text = "";
        }

        #endregion

        #region 打开牌匾

        /// <summary>
        /// 打开牌匾
        /// </summary>
        /// <param name="userData">用户数据</param>
        public void OnOpenTitle(FluorineFx.Json.JavaScriptObject userData)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // Values are passed to Convert.ToInt32 as objects here, not converted to strings first
            // as LoadUser does.
            this.labSB.Text = userData["sell_money"].ToString();
            this.labLevel.Text = userData["level"].ToString();
            this.plabLove.Value = Convert.ToInt32(userData["sympathy_point"]);
            this.plabLove.Text = "";
            this.plabXp.Value = Convert.ToInt32(userData["exp"]);
            this.plabXp.Text = "";
        }

        #endregion

        #region 加载商店

        /// <summary>
        /// 加载商店
        /// </summary>
        /// <param name="userData">用户数据</param>
        public void LoadShop(FluorineFx.Json.JavaScriptObject userData)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            this.labSB.Text = userData["sell_money"].ToString();
            this.labGB.Text = userData["money"].ToString();
            this.labLevel.Text = userData["level"].ToString();
            this.plabXp.Value = Convert.ToInt32(userData["exp"]);
            // Uses the MaxValue already on the bar, as set by LoadUser or UnloadShop.
            this.plabXp.Text = this.plabXp.Value.ToString() + "/" + this.plabXp.MaxValue;
        }

        #endregion

        #region 加载商店商品

        /// <summary>
        /// 加载商店商品
        /// </summary>
        /// <param name="shop_data">商店</param>
        /// <param name="userData">用户数据</param>
        public void LoadShopItems(object shop_data, FluorineFx.Json.JavaScriptObject userData)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // The as cast yields null when shop_data is not a Shop, and shop.goods then throws
            // NullReferenceException.
            Shop shop = shop_data as Shop;
            this.labSB.Text = userData["sell_money"].ToString();
            this.labLevel.Text = userData["level"].ToString();
            this.plabXp.Value = Convert.ToInt32(userData["exp"]);
            this.plabXp.Text = "";
            int emptyCount = 0;
            // Each entry in "item" is a goods slot. A null entry counts as an empty slot.
            foreach (FluorineFx.Json.JavaScriptObject javaScriptObject in (IEnumerable)userData["item"])
            {
                if (javaScriptObject != null)
                {
                    foreach (Good goods in shop.goods)
                    {
                        // The (int) cast unboxes, so good_id must be a boxed int or an
                        // InvalidCastException is thrown. The first matching good ends the inner
                        // loop.
                        if ((int)javaScriptObject["good_id"] == goods.id)
                        {
                            // Quantity changes only when "bricks" is present; otherwise the good
                            // keeps its previous quantity.
                            if (javaScriptObject.ContainsKey("bricks"))
                            {
                                goods.quantity = (int)javaScriptObject["bricks"];
                                break;
                            }
                            break;
                        }
                    }
                }
                else
                    ++emptyCount;
            }
            // The row is taken by index shop.position, not by Tag. This is correct only if AddShop
            // added the shops in position order 0, 1, 2 and so on.
            ListViewItem listViewItem = this.lvwShops.Items[shop.position];
            // Any empty slot marks the shop as out of stock, whatever the quantities are.
            if (emptyCount > 0)
            {
                listViewItem.SubItems[4].Text = "缺货";
                listViewItem.SubItems[4].ForeColor = Color.Red;
            }
            else
            {
                int fullCount = 0;
                // Counts goods at quantity 100. With quantities 100, 100 and 80 the count is 2,
                // which is not 3, so the status is normal.
                foreach (Good goods in shop.goods)
                {
                    if (goods.quantity == 100)
                        ++fullCount;
                }
                // With an empty goods list both counts are 0, so the shop shows as full.
                if (fullCount == shop.goods.Count)
                {
                    listViewItem.SubItems[4].Text = "满仓";
                    listViewItem.SubItems[4].ForeColor = Color.Blue;
                    listViewItem.SubItems[4].Font = new Font("宋体", 9f, FontStyle.Bold);
                }
                else
                {
                    listViewItem.SubItems[4].Text = "正常";
                    listViewItem.SubItems[4].ForeColor = Color.Green;
                }
            }
        }

        #endregion

        #region 更新客户

        /// <summary>
        /// 更新客户
        /// </summary>
        /// <param name="customer">顾客</param>
        /// <param name="userData">用户数据</param>
        public void UpdateCustomer(Customer customer, FluorineFx.Json.JavaScriptObject userData)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // If the response has no love value, the bar is lowered by one.
            if (userData.ContainsKey("sympathy_point"))
                this.plabLove.Value = Convert.ToInt32(userData["sympathy_point"]);
            else
                --this.plabLove.Value;
            this.plabLove.Text = "";
            // Experience is updated only when the response includes it.
            if (userData.ContainsKey("exp"))
            {
                this.plabXp.Value = Convert.ToInt32(userData["exp"]);
                this.plabXp.Text = "";
            }
            // Updates the first row whose Tag matches the customer id, using customer.level.
            // Nothing changes if no row matches.
            foreach (ListViewItem listViewItem in this.lvwCustomers.Items)
            {
                if (Convert.ToInt32(listViewItem.Tag) == customer.id)
                {
                    listViewItem.SubItems[1].Text = customer.level.ToString();
                    listViewItem.SubItems[2].Text = customer.sat.ToString() + "/" + customer.maxSat2;
                    break;
                }
            }
        }

        #endregion

        #region 更新单个客户

        /// <summary>
        /// 更新单个客户
        /// </summary>
        /// <param name="customer">顾客</param>
        /// <param name="level">等级</param>
        public void UpdateCustomer(Customer customer, int level)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // Does the same row update as the other overload, but takes the level from the
            // parameter and leaves the progress bars alone.
            for (int i = 0; i < this.lvwCustomers.Items.Count; ++i)
            {
                if (Convert.ToInt32(this.lvwCustomers.Items[i].Tag) == customer.id)
                {
                    ListViewItem listViewItem = this.lvwCustomers.Items[i];
                    listViewItem.SubItems[1].Text = level.ToString();
                    listViewItem.SubItems[2].Text = customer.sat.ToString() + "/" + customer.maxSat2;
                    break;
                }
            }
        }

        #endregion

        #region 加载仓库

        /// <summary>
        /// 加载仓库
        /// </summary>
        /// <param name="userData">用户数据</param>
        public void LoadRepo(FluorineFx.Json.JavaScriptObject userData)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // Refreshes gold, silver, level and experience from the response. Love is not changed.
            this.labGB.Text = userData["money"].ToString();
            this.labSB.Text = userData["sell_money"].ToString();
            this.labLevel.Text = userData["level"].ToString();
            this.plabXp.Value = Convert.ToInt32(userData["exp"]);
            this.plabXp.Text = "";
        }

        #endregion

        #region 生成订单

        /// <summary>
        /// 生成订单
        /// </summary>
        /// <param name="coins">银币</param>
        /// <param name="love">爱心</param>
        public void OnMakeOrder(int coins, int love)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // Love is set to the given absolute value, while silver is lowered by coins: "500"
            // with coins 120 gives "380".
            this.plabLove.Value = love;
            this.plabLove.Text = "";
            this.labSB.Text = (Convert.ToInt32(this.labSB.Text) - coins).ToString();
        }

        #endregion

        #region 收取订单

        /// <summary>
        /// 收取订单
        /// </summary>
        /// <param name="customer">顾客</param>
        /// <param name="userData">用户数据</param>
        public void OnReciveOrders(Customer customer, FluorineFx.Json.JavaScriptObject userData)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // Silver and experience are taken as absolute values from the response.
            this.labSB.Text = userData["sell_money"].ToString();
            this.plabXp.Value = Convert.ToInt32(userData["exp"]);
            this.plabXp.Text = "";
        }

        #endregion

        #region 生成号码

        /// <summary>
        /// 生成号码
        /// </summary>
        public void GenNo()
        {
            Control.CheckForIllegalCrossThreadCalls = false;
        }

        #endregion
    }
}
