/*
 * Loads the player's game state from the server and turns it into the main window's lists plus a
 * set of background workers, and also handles the window's menu, tray and closing behaviour.
 * LoadShop reads the init response and fills the shared Collectables, MyShops and MyFriends
 * collections. For each optional part of the user record that is present, it starts a background
 * thread that handles collections, customers, gifts, daily tasks, shop timers, new shops, rush
 * buys and deliveries. Work that touches controls is marshalled to the UI thread through Invoke.
 * The toolbar, tray icon and closing handlers restart refreshes, hide and restore the window, and
 * release the hotkey on exit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Drawing.Imaging;
using FluorineFx;
using FluorineFx.Json;

namespace MimeTec.Shoper
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        #region Load Shop
        /// <summary>
        /// Builds the whole in-memory game state from one init call and starts every background job
        /// that depends on it. Steps run in a fixed order: the error check, then the secret and
        /// user, collections, customers, shops, customer goods, friends, and finally the optional
        /// jobs. Because any exception leaves the method early, later steps and the
        /// LastLoadShopTime stamp only happen when all earlier ones succeed.
        /// </summary>
        private void LoadShop()
        {
            try
            {
                JavaScriptObject response = InitGame(1);

                // A non-zero "err" means the server rejected the request, so the program reports
                // bad data and shuts down instead of parsing a partial response. Exit runs on the
                // window's thread, whose message loop it has to end (under Mono it ends only the
                // calling thread's).
                if (Convert.ToInt32(response["err"]) != 0)
                {
                    Program.Err(Constant.WrongData);
                    Invoke(new MethodInvoker(System.Windows.Forms.Application.Exit));
                    return;
                }
                JavaScriptObject data = response["data"] as JavaScriptObject;

                ShowProgressTitle(Constant.LoadData);
                // Events are handed to their own background thread so that showing them never
                // holds up the rest of the load.
                Thread eventThread = new Thread(new ParameterizedThreadStart(ShowEvents));
                eventThread.IsBackground = true;
                eventThread.Start(response["events"]);

                // The secret is stored globally before any worker thread below is started, so
                // those threads can already use it.
                GameVars.secret = data["secret"].ToString();
                JavaScriptObject user = data["user"] as JavaScriptObject;
                User.name = user["name"].ToString();
                if (user.ContainsKey("rank"))
                {
                    User.rank = user["rank"].ToString();
                }
                // LoadShop runs off the UI thread, so the user name label is updated through
                // Invoke.
                Invoke(new MethodInvoker(ShowUserName));

                ShowProgressTitle(Constant.LoadCollect);
                
                // Collectables is replaced, not cleared, so a reload starts from an empty map even
                // when the response has no "collections" key.
                Collectables = new Dictionary<int, int>();
                if (user.ContainsKey("collections"))
                {
                    JavaScriptObject jcollects = user["collections"] as JavaScriptObject;
                    if (jcollects != null)
                    {
                        foreach (KeyValuePair<string, object> kvp in jcollects)
                        {
                            // Both key and value go through Convert.ToInt32. A non-numeric id
                            // fails here and ends the load in the general catch below.
                            int id = Convert.ToInt32(kvp.Key);
                            int count = Convert.ToInt32(kvp.Value);
                            Collectables.Add(id, count);
                        }

                        // CheckAllCollection is started only after every collection entry has been
                        // added, and only when the collections object is present and non-null.
                        Thread thread = new Thread(new ThreadStart(CheckAllCollection));
                        thread.IsBackground = true;
                        thread.Start();
                    }
                }

                if (user.ContainsKey("customers"))
                {
                    // The raw customers value is passed to LoadCustomers unparsed, and parsing
                    // happens on that thread.
                    Thread customerThread = new Thread(new ParameterizedThreadStart(LoadCustomers));
                    customerThread.IsBackground = true;
                    customerThread.Start(user["customers"]);
                }

                if (user.ContainsKey("giftCount"))
                {
                    Thread t = new Thread(new ParameterizedThreadStart(GetGift));
                    t.IsBackground = true;
                    t.Start(user["giftCount"]);
                }

                if (user.ContainsKey("daily"))
                {
                    Thread t = new Thread(new ParameterizedThreadStart(DailyMissions));
                    t.IsBackground = true;
                    t.Start(user["daily"]);
                }

                // The two arrays are read by the same index i below, so they must list shops in
                // the same order, and shops must have at least as many entries as havestShops.
                JavaScriptArray havestShops = user["havestShops"] as JavaScriptArray;
                JavaScriptArray shops = user["shops"] as JavaScriptArray;
                int maxShopCount = Convert.ToInt32(user["maxShopCount"]);

                ShowProgressTitle(Constant.LoadShop);
                // MyShops is recreated and the shop list view is cleared before the loop, so a
                // reload never duplicates rows.
                MyShops = new List<Shop>();
                Invoke(new MethodInvoker(ClearShop));

                for (int i = 0; i < havestShops.Count; i++)
                {
                    JavaScriptObject havest = havestShops[i] as JavaScriptObject;
                    JavaScriptObject bean = shops[i] as JavaScriptObject;                  
                    // The shop template comes from its type, while position records its slot
                    // index, which is what tells apart two shops of the same type.
                    Shop shop = XmlParas.GetShop(Convert.ToInt32(bean["type"]));
                    // Any non-zero status counts as open. A status of 0 takes the closed branch,
                    // which also covers shops still being built or upgraded.
                    shop.isOpen = (Convert.ToInt32(havest["status"]) != 0);
                    shop.level = Convert.ToInt32(bean["lv"]);
                    shop.position = i;
                    shop.order = false;
                    if (!shop.isOpen)
                    {
                        if (havest.ContainsKey("endTime"))
                        {
                            // The wait passed on is the full upgrade length for the current level
                            // minus endTime. For example, a level whose sizeUpgradeTime is 3600
                            // with endTime 600 gives len 3000.
                            int end = Convert.ToInt32(havest["endTime"]);
                            int length = shop.sizeUpgradeTime[shop.level];
                            int len = length - end;
                            Thread thread = new Thread(new ParameterizedThreadStart(OpenShopAfterSizeUpgrade));
                            thread.IsBackground = true;
                            thread.Start(new object[] { len, shop });
                        }
                        else if (havest.ContainsKey("buildTime"))
                        {
                            // The same subtraction is used for building: for example, buildTime
                            // 1800 in the template minus 300 from the response gives 1800 - 300 =
                            // 1500. A closed shop with neither key gets no timer thread, but its
                            // goods are still loaded.
                            int time = Convert.ToInt32(havest["buildTime"]);
                            int len = shop.buildTime - time;
                            Thread thread = new Thread(new ParameterizedThreadStart(OpenShopAfterBuild));
                            thread.IsBackground = true;
                            thread.Start(new object[] { len, shop });
                        }
                        // Closed shops load goods with a null budget, while open shops below pass
                        // their "budget" object.
                        LoadGoods(shop, null);
                    }
                    else
                    {
                        shop.rush = Convert.ToInt32(havest["rush"]);
                        shop.deliveryUpgrade = Convert.ToInt32(havest["deliveryUpgrade"]);
                        LoadGoods(shop, havest["budget"] as JavaScriptObject);
                        // A "toBirth" key marks an order in progress. The shop is flagged with
                        // order = true, and CheckRecive is given the shop and its birthTime string
                        // to wait on.
                        if (havest.ContainsKey("toBirth"))
                        {
                            shop.order = true;
                            string time = havest["birthTime"].ToString();
                            Thread thread = new Thread(new ParameterizedThreadStart(CheckRecive));
                            thread.IsBackground = true;
                            thread.Start(new object[] { shop, time });
                        }
                    }
                }

                if (UserConfig.BuildNewShop)
                {
                    // A new-shop check only starts when there is a free slot. The current shop
                    // count is passed as the index of the next slot; for example, 3 owned of a
                    // maximum of 5 passes 3.
                    if (maxShopCount > havestShops.Count)
                    {
                        Thread thread = new Thread(new ParameterizedThreadStart(CheckNewShop));
                        thread.IsBackground = true;
                        thread.Start(havestShops.Count);
                    }
                }

                // Each customer in MyCustomers at this point is matched against the shops loaded
                // above.
                for (int i = 0; i < MyCustomers.Count; i++)
                {
                    CustomerGood(MyCustomers[i]);
                }

                ShowProgressTitle(Constant.LoadFriend);
                MyFriends = new List<QFriend>();
                JavaScriptObject friends = data["friends"] as JavaScriptObject;
                // Each friend key is the numeric uid. The name and level come from the nested
                // object, and a missing one raises KeyNotFoundException.
                foreach (KeyValuePair<string, object> kvp in friends)
                {
                    int uid = Convert.ToInt32(kvp.Key);
                    JavaScriptObject friend = kvp.Value as JavaScriptObject;
                    QFriend f = new QFriend(uid, friend["name"].ToString());
                    f.level = Convert.ToInt32(friend["level"]);
                    MyFriends.Add(f);
                }

                ShowFriendList();

                // RefreshFriend is started only for LoginType 0.
                if (UserConfig.LoginType == 0)
                {
                    ShowProgressTitle(Constant.RefreshFriends);
                    Thread thr = new Thread(new ThreadStart(RefreshFriend));
                    thr.IsBackground = true;
                    thr.Start();
                }

                if (UserConfig.RushBuy)
                {
                    Thread thr = new Thread(new ThreadStart(CheckRush));
                    thr.IsBackground = true;
                    thr.Start();
                }

                if (UserConfig.DeliveryUpgrade)
                {
                    if (user.ContainsKey("nextDeliverySec"))
                    {
                        Thread thr = new Thread(new ParameterizedThreadStart(CheckDelivery));
                        thr.IsBackground = true;
                        thr.Start(user["nextDeliverySec"]);
                    }
                }

                // This timestamp is reached only when every step above finished without an
                // exception.
                LastLoadShopTime = DateTime.Now;
            }
            catch (KeyNotFoundException)
            {
                ShowLog(Constant.DataError);
            }
            catch (Exception ex)
            {
                // Any other failure is written to the log with its message, and the load stops
                // wherever it was.
                WriteLog(Constant.LoadException + ex.Message);
            }
        }



        /// <summary>
        /// Sorts friends with CompareFriends before the UI rebuild, so the list view shows them in
        /// that order. The lock on the form serializes this rebuild with any other code that locks
        /// the form.
        /// </summary>
        private void ShowFriendList()
        {
            MyFriends.Sort(CompareFriends);
            lock(this)
                this.Invoke(new MethodInvoker(ShowFriend));
        }

        #endregion

        #region Form Method

        /// <summary>
        /// Opens the status-bar link in the default browser through the shell.
        /// </summary>
        private void toolStripStatusLabel1_Click(object sender, EventArgs e)
        {
            Process.Start("http://ufo.house.qq.com/");
        }
        private void toolStripStatusLabel4_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.toolsite.example/");
        }

        /// <summary>
        /// Sets up the window and then moves the slow data loading to a background thread, so the
        /// form appears before InitData finishes. The hotkey is registered here because the window
        /// handle already exists during Load. Any exception is swallowed, leaving the form open
        /// without loading.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            try
            {
                tlabTitle.Text = MyTitle;
                webAD.Navigate(GameVars.adUrl);
                Invoke(new MethodInvoker(SetHotKey));
                ShowLog(Constant.ScanTipWithHotKey + UserConfig.HotKey.ToString());
                Thread sThread = new Thread(new ThreadStart(InitData));
                sThread.IsBackground = true;
                sThread.Start();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Chooses the action by the clicked button. The captions are hidden strings, so each
        /// button is mapped to its case here; the scan button stops a running scan and starts one
        /// otherwise.
        /// </summary>
        private void toolStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            string text = e.ClickedItem.Text;
            if (e.ClickedItem == toolScan)
                text = (ScanThread != null && ScanThread.IsAlive) ? "停止自由" : "自由模式";
            else if (e.ClickedItem == toolRefresh)
                text = "刷新商店";
            else if (e.ClickedItem == toolStripButton1)
                text = "种植采集";
            else if (e.ClickedItem == toolStripButton2)
                text = "设置";
            else if (e.ClickedItem == toolStripButton4)
                text = "退出";
            switch (text)
            {
                case "自由模式": StartScanThread(); break;
                case "停止自由": StopScan(); break;
                // The collection dialog receives the shared Collectables map and is disposed as
                // soon as it closes.
                case "种植采集": frmCollection frmc = new frmCollection(Collectables); frmc.ShowDialog(); frmc.Dispose(); break;
                #region 刷新
                case "刷新商店":
                    {
                        // The button is disabled before the restart so that repeated clicks cannot
                        // start several refresh threads. Re-enabling it is left to other code.
                        e.ClickedItem.Enabled = false;
                        if (RefreshThread != null)
                        {
                            // The old refresh thread is aborted, and the UI thread then polls
                            // every 50 ms until it stops. DoEvents keeps messages flowing during
                            // the wait, so the window stays responsive and any Invoke the dying
                            // thread makes can still complete.
                            RefreshThread.Abort();
                            while (RefreshThread.IsAlive)
                            {
                                Application.DoEvents();
                                System.Threading.Thread.Sleep(50);
                            }
                        }
                        RefreshThread = new Thread(new ThreadStart(RefreshShop));
                        RefreshThread.IsBackground = true;
                        RefreshThread.Start();
                        break;
                    }
                #endregion
                #region 设置
                case "设置":
                    {
                        frmSet frm = new frmSet();
                        frm.ShowDialog();
                        frm.Dispose();
                        break;
                    }
                #endregion
                #region 退出
                case "退出":
                    this.Close();
                    break;
                #endregion
            }
        }

        /// <summary>
        /// Hides the window first so closing looks immediate, then saves settings and releases the
        /// global hotkey while the handle is still valid. The ad browser is then pointed at a blank
        /// page, and the loop waits up to 500 polls of 50 ms, about 25 seconds, for it to finish
        /// before ending the UI thread. Errors are ignored so that closing always proceeds.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                this.Hide();
                UserConfig.Save();
                HotKeyHelper.UnregisterHotKey(this.Handle, HOTKEY);
                webAD.Navigate("about:blank");
                int i = 0;
                while (webAD.ReadyState != WebBrowserReadyState.Complete)
                {
                    if (i >= 500)
                    {
                        break;
                    }
                    i++;
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
                System.Windows.Forms.Application.ExitThread();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Keeps the tray icon's tooltip the same as the window title.
        /// </summary>
        private void frmMain_TextChanged(object sender, EventArgs e)
        {
            nIcon.Text = this.Text;
        }
        /// <summary>
        /// Minimizing hides the window from the taskbar and shows the tray icon instead.
        /// Double-clicking the tray icon reverses this.
        /// </summary>
        private void frmMain_SizeChanged(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.Hide();
                nIcon.Visible = true;
            }
        }

        /// <summary>
        /// Restores the window: it becomes visible, returns to the normal size and is brought to
        /// the front.
        /// </summary>
        private void nIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Visible = true;
            this.WindowState = FormWindowState.Normal;
            this.Show();
            this.Activate();
        }
        private void tmnuQuit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Disables the refresh button. EnableLoadShop and EnablePickup both turn the same button
        /// back on.
        /// </summary>
        private void DisableloadShop()
        {
            toolRefresh.Enabled = false;
        }
        private void EnableLoadShop()
        {
            toolRefresh.Enabled = true;
        }
        private void EnablePickup()
        {
            toolRefresh.Enabled = true;
        }
        /// <summary>
        /// Enables the whole toolbar.
        /// </summary>
        private void EnableMenu()
        {
            tool.Enabled = true;
        }


        private void ClearCustomer()
        {
            lvwCustomers.Items.Clear();
        }
        /// <summary>
        /// With more than 13 customer rows, the name column is narrowed by the system scrollbar
        /// width so the columns still fit beside the vertical scrollbar. Otherwise the column goes
        /// back to 103.
        /// </summary>
        private void ClearCustomerSB()
        {
            if (lvwCustomers.Items.Count > 13)
            {
                colCustomerName.Width = 103 - SystemInformation.VerticalScrollBarWidth;
            }
            else
            {
                colCustomerName.Width = 103;
            }
        }
        private void ClearShop()
        {
            lvwShops.Items.Clear();
        }
        /// <summary>
        /// Rebuilds the friend list from MyFriends in its current order and puts the head count in
        /// the group caption. The name column shrinks by the scrollbar width past 24 rows, the same
        /// way as the customer list.
        /// </summary>
        private void ShowFriend()
        {
            lvwFriends.Items.Clear();
            grpFriends.Text = "朋友列表(" + MyFriends.Count + "人)";
            for (int i = 0; i < MyFriends.Count; i++)
            {
                ListViewItem lvi = new ListViewItem(MyFriends[i].name);
                lvi.SubItems.Add(MyFriends[i].level.ToString());
                lvwFriends.Items.Add(lvi);
            }
            if (lvwFriends.Items.Count > 24)
            {
                colFriendName.Width = 140 - SystemInformation.VerticalScrollBarWidth;
            }
            else
            {
                colFriendName.Width = 140;
            }
        }
        /// <summary>
        /// Registers the configured modifier and key as a global hotkey on this window's handle
        /// under the HOTKEY id. FormClosing unregisters the same id.
        /// </summary>
        private void SetHotKey()
        {
            HotKeyHelper.RegisterHotKey(this.Handle, HOTKEY, UserConfig.HotKey.modi, UserConfig.HotKey.key);
        }

        /// <summary>
        /// Holds one uid so that Find can be used as a predicate for List.Find-style searches over
        /// QFriend lists.
        /// </summary>
        internal class FindQFriendClass
        {
            private int id = 0;
            public FindQFriendClass(int id)
            {
                this.id = id;
            }
            public bool Find(QFriend f)
            {
                if (f.uid == id)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Predicate holder that matches a Good by its id.
        /// </summary>
        internal class FindGoodClass
        {
            private int id = 0;
            public FindGoodClass(int id)
            {
                this.id = id;
            }
            public bool Find(Good g)
            {
                if (g.id == id)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Matches a Shop by type, not by position, so it returns the first shop of that type even
        /// when several are owned.
        /// </summary>
        internal class FindShopClass
        {
            private int type = 0;
            public FindShopClass(int type)
            {
                this.type = type;
            }
            public bool Find(Shop f)
            {
                if (f.type == type)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Predicate holder that matches a Customer by its id.
        /// </summary>
        internal class FindCustomerClass
        {
            private int id = 0;
            public FindCustomerClass(int id)
            {
                this.id = id;
            }
            public bool Find(Customer c)
            {
                if (c.id == id)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        } 


        #endregion
    }
}
