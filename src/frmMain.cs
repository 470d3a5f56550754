/*
 * Runs the helper's main window and its background loops. A refresh loop posts a shop-detail
 * request to the game bridge, fills the status fields, and starts background threads for events,
 * collectibles, gifts, missions, rush buying and delivery upgrades. Per-shop order threads choose
 * goods, place an order, sleep for its estimated duration and then collect it, while another loop
 * scans friends either all at once or in rotating slices. Worker threads touch controls only
 * through Invoke, and ShowLog writes every message both to the on-screen box and to a per-account
 * daily file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using FluorineFx.Json;
using System.IO;
using System.Reflection;


namespace MimeTec.Shoper
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Holds the friend-scan worker created by StartScanThread; it is a background thread, so
        /// it does not keep the process alive.
        /// </summary>
        private Thread ScanThread = null;
        private Thread RefreshThread = null;
        /// <summary>
        /// Round counter for ScanFriends, incremented at the start of each round so the first round
        /// is 1; it both labels the log lines and chooses which slice of friends a partial scan
        /// covers.
        /// </summary>
        private int ScanTimes = 0;
        private Dictionary<int, Thread> makeOrderThreads = new Dictionary<int, Thread>();
        /// <summary>
        /// Taken by WriteLog, so threads that log at the same moment write the file one at a time.
        /// </summary>
        private readonly object logLock = new object();

        public frmMain()
        {
            InitializeComponent();
            Program.MainForm = this;
        }

        /// <summary>
        /// Intercepts window messages so the registered hotkey can toggle the window even while it
        /// is hidden.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            //监视Windows消息
            //WM_HOTKEY=0x0312
            const int WM_HOTKEY = 0x0312;
            //按快捷键
            switch (m.Msg)
            {
                case WM_HOTKEY:
                    // wParam carries the id the hotkey was registered under, so only that hotkey
                    // toggles the window and any other hotkey message is ignored.
                    if (m.WParam.ToInt32() == HOTKEY) //如果WM_HOTKEY中的wParam参数等于我们定义的常量
                    {
                        if (!this.Visible)
                        {
                            this.Visible = true;
                            // Restoring the normal state matters when the window was minimized
                            // before hiding; otherwise it would reappear only as a minimized
                            // taskbar entry.
                            this.WindowState = FormWindowState.Normal;
                            this.nIcon.Visible = true;
                        }
                        else
                        {
                            // Hiding also hides the tray icon, so the hotkey is the only way to
                            // bring the window back.
                            this.Hide();
                            this.nIcon.Visible = false;
                        }
                    }
                    break;
            }
            // Every message, including WM_HOTKEY, still reaches the base handler, so normal form
            // behaviour is unaffected.
            base.WndProc(ref m);
        }

        private void ShowLog(string msg)
        {
            this.ShowLog(msg, LogStyle.Normal);
        }

        /// <summary>
        /// Safe to call from any thread: Invoke marshals the text-box update to the UI thread and
        /// blocks the caller until it finishes, and the file write then runs on the caller's
        /// thread. DLog writes the line in the style's font and colour.
        /// </summary>
        private void ShowLog(string msg, LogStyle style)
        {
            this.Invoke(new MethodInvoker(delegate
            {
                this.txtLog.SuspendLayout();
                // Keeps the box bounded. Once the text passes 20000 characters the oldest 10000
                // are dropped before appending, so the length stays roughly between 10000 and
                // 20000 plus the newest message.
                if (this.txtLog.Text.Length>20000)
                    this.txtLog.Text = this.txtLog.Text.Remove(0, 10000);
                // DLog appends the time and the message and scrolls the newest line into view.
                this.DLog(msg, style);
                // If the text is still near the limit after appending, the whole box content is
                // also written to the log file in addition to the single message written below.
                if (this.txtLog.Text.Length > 19999)
                    this.WriteLog(this.txtLog.Text);
                this.txtLog.ResumeLayout();
            }));
            // The message is written to the file after the UI update completes, from the calling
            // thread.
            this.WriteLog(msg);
        }

        /// <summary>
        /// Appends one entry to Logs\&lt;User.QQ&gt;\MimeTecManor_&lt;yyyyMMdd&gt;.log under the
        /// startup folder, giving one file per account per day and creating the folder on first
        /// use.
        /// </summary>
        public void WriteLog(string log)
        {
            // All exceptions are swallowed, so a failed log write never interrupts the worker
            // thread that called it.
            try
            {
                string fileName = Application.StartupPath + "\\Logs\\" + User.QQ;
                if (!Directory.Exists(fileName))
                    Directory.CreateDirectory(fileName);
                fileName = fileName + "\\MimeTecManor_" + DateTime.Today.ToString("yyyyMMdd") + ".log";
                // Opened in append mode with UTF-16 encoding; each entry is a blank line, a
                // bracketed timestamp and then the text.
                lock (logLock)
                using (StreamWriter sw = new StreamWriter(fileName, true, Encoding.Unicode))
                {
                    sw.WriteLine("");
                    sw.WriteLine("[" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "]");
                    sw.WriteLine(log);
                    sw.Close();
                }
            }
            catch (Exception er) { }
        }

        /// <summary>
        /// Sets the progress label from any thread; exceptions from Invoke, for example when the
        /// form is already closing, are ignored.
        /// </summary>
        private void ShowProgressTitle(string msg)
        {
            try
            {
                this.Invoke(new MethodInvoker(delegate()
                {
                    this.DStatus(msg);
                }));
            }
            catch (Exception er)
            { }
        }


        /// <summary>
        /// Per-shop order loop that runs on its own thread and never returns normally. It idles
        /// while an order is outstanding, otherwise it builds a goods selection, places it, sleeps
        /// for its estimated duration and collects it. Any exception ends the thread after one log
        /// line, except the abort that ends the program, which ends it quietly.
        /// </summary>
        private void SendOrder(object shop_data)
        {
            try
            { 
                while (true)
                {
                    Shop shop = shop_data as Shop;
                    // Polls every 20 seconds while the shop's order flag is set; this method sets
                    // the flag once it has placed an order.
                    if (shop.order)
                    {
                        Thread.Sleep(20000);
                        continue;
                    }
                    // delivery is a per-good cap derived from shop level. A good whose packs
                    // already reach it is skipped, and otherwise it can be picked up to (delivery
                    // − packs) times. For example, level 2 gives 5, so a good with 3 packs can be
                    // chosen at most twice.
                    int delivery = shop.level + 3;
                    //优先做持续时间短的
                    shop.goods.Sort(CompareGoods);
                    // 获取配单方案
                    Dictionary<int, int> selectGoods = new Dictionary<int, int>();
                    // time sums timePerPack for every pick, i counts picked packs against
                    // shop.delivery, and last remembers i after the previous pass so a pass that
                    // adds nothing can be detected.
                    int time = 0, i = 0, last = 0;
                    // Each pass over the sorted goods adds at most one pack per good. Example with
                    // shop.delivery 3: A (half 1) and B (half 3) give A1, B1 on pass one (i=2),
                    // then B2 on pass two (i=3), so the order is A×1, B×2.
                    while (true)
                    {
                        for (int j = 0; j < shop.goods.Count; j++)
                        {
                            int half = delivery - shop.goods[j].packs;
                            if (half > 0)
                            {
                                if (!selectGoods.ContainsKey(shop.goods[j].id))
                                {
                                    selectGoods.Add(shop.goods[j].id, 1);
                                    i++;
                                    time += shop.goods[j].timePerPack;
                                }
                                else
                                    if (half > selectGoods[shop.goods[j].id])
                                    {
                                        selectGoods[shop.goods[j].id]++;
                                        time += shop.goods[j].timePerPack;
                                        i++;
                                    }
                            }
                            // Stops mid-pass as soon as every slot is filled, so earlier goods in
                            // the sorted list win the last slot.
                            if (i == shop.delivery)
                                break;
                        }
                        // No good had a positive allowance; after waiting one shop-refresh
                        // interval, break returns to the outer loop to sort and try again.
                        if (selectGoods.Count == 0)
                        {
                            ShowLog("[订单]" + shop.name + " 无合适订单，10秒后重新获取订单", LogStyle.Events);
                            Thread.Sleep(UserConfig.RefreshShop * 1000);
                            break;
                        }
                        // Placing the order happens when the slots are full or when a pass added
                        // nothing new (i unchanged), meaning the caps are exhausted.
                        if (i == shop.delivery || i == last) 
                        {
                            if (!shop.order)
                            {
                                string str = "";
                                // Builds the "name x count" summary for the log; each good is
                                // looked up again by id with FindGoodClass. The Substring below
                                // removes the leading comma, which is safe because selectGoods is
                                // non-empty here.
                                foreach (KeyValuePair<int, int> kp in selectGoods)
                                {
                                    FindGoodClass findGood = new FindGoodClass(kp.Key);
                                    Good good = shop.goods.Find(findGood.Find);
                                    str = str + "," + good.name + "x" + kp.Value;
                                }
                                str = str.Substring(1);
                                // The order is sent with the shop's index in the server's shop
                                // list (set during refresh), not its id.
                                this.MakeOrder(shop.position, selectGoods);

                                string timestr = "";
                                // time is treated as seconds: one second is 10,000,000 ticks. For
                                // example, 3725 seconds formats as 1时2分5秒, with zero parts
                                // omitted.
                                TimeSpan ts = new TimeSpan(time * TimeSpan.TicksPerSecond);
                                if (ts.Hours != 0)
                                    timestr = timestr + ts.Hours + "时";
                                if (ts.Minutes != 0)
                                    timestr = timestr + ts.Minutes + "分";
                                if (ts.Seconds != 0)
                                    timestr = timestr + ts.Seconds + "秒";
                                this.ShowLog("[订单]" + shop.name + " 订单，" + str + " ， 预计" + timestr + "完成", LogStyle.MakeOrder);
                                // The flag is set before sleeping so that the outer loop waits in
                                // the 20-second poll after this order is collected.
                                shop.order = true;
                                // The thread sleeps for the full estimated duration and then
                                // collects, so collection timing relies entirely on the summed
                                // timePerPack.
                                Thread.Sleep(ts);
                                ReciveOrder(shop);
                            }
                            break;
                        }
                        // Records the pack count so the next pass can tell whether it made
                        // progress.
                        last = i;
                    }
                }
            }
            catch (ThreadAbortException) { }
            catch (KeyNotFoundException) { ShowLog("获取订单失败(给阿木的错误，请附带GameVars保留LOG，并联系ZETA，FROM：XX" + 5*3+1 + ")"); }
            catch (Exception er)
            {
                ShowLog("获取订单失败。发布或领取订单时发生未知错误。" + er.Message);
            }
        }

        /// <summary>
        /// Expects an object[] holding the shop and a due time convertible to DateTime; it collects
        /// at once if the time has passed, otherwise it sleeps until then and collects.
        /// </summary>
        private void CheckRecive(object data)
        {

            object[] arr = data as object[];
            Shop shop = arr[0] as Shop;
            DateTime time = Convert.ToDateTime(arr[1]);
            DateTime now = DateTime.Now;
            if (now >= time)
            {
                ReciveOrder(shop);
            }
            else
            {
                TimeSpan span = time - now;
                Thread.Sleep(span);
                ReciveOrder(shop);
            }
        }

        /// <summary>
        /// Credits a received gift: types 1–4 add quantity to the silver, love, gold and exp fields,
        /// type 5 only logs, and type 6 or any other value does nothing.
        /// </summary>
        private void ShowGift(int type, int quantity, int wareid)
        {
            switch (type)
            {
                case 1:
                    this.Invoke(new MethodInvoker(delegate()
                    {
                        // The field's current text is parsed as an integer on the UI thread
                        // before quantity is added.
                        this.AddSB(quantity);
                    }));
                    ShowLog("[赠送]干了票体积四级的三文鱼，获得福寿币" + quantity);
                    break;
                case 2:
                    this.Invoke(new MethodInvoker(delegate()
                    {
                        this.AddLove(quantity);
                    }));
                    ShowLog("[赠送]终于通过了阿木的考验，获得首页推荐机会，获得黑珍珠" + quantity);
                    break;
                case 3:
                    this.Invoke(new MethodInvoker(delegate()
                    {
                        this.AddGB(quantity);
                    }));
                    ShowLog("[赠送]找酸菜鱼鱼汤泡馍摸到了金币，获得游戏币" + quantity);
                    break;
                case 4:
                    this.Invoke(new MethodInvoker(delegate()
                    {
                        this.AddXp(quantity);
                    }));
                    ShowLog("[赠送]装修引发的超新星爆炸揭示宇宙演化秘密获得犀牛角，经验值" + quantity);
                    break;
                case 5:
                    ShowLog("[赠送]请阿木吃了碗鱼汤泡馍，获得点卷" + quantity);
                    break;
                case 6:
                    break;
            }
        }

        /// <summary>
        /// Claims each free gift in the array by posting a geiveFreeGifts request carrying that
        /// gift's type, and credits the display only when the server answers errNO 0.
        /// </summary>
        private void GetGift(object data)
        {
            try
            {
                JavaScriptArray arr = data as JavaScriptArray;

                // Returns silently when the refresh response's gifts value is not an array.
                if (arr == null)
                    return;

                string url = GameVars.bridgeUrl;

                for (int i = 0; i < arr.Count; i++)
                {
                    JavaScriptObject data2 = arr[i] as JavaScriptObject;
                    JavaScriptObject data1 = new JavaScriptObject();
                    data1.Add("action", "service.gift.geiveFreeGifts");
                    int type = Convert.ToInt32(data2["type"]);
                    JavaScriptObject data3 = new JavaScriptObject();
                    data3.Add("type", type);
                    data3.Add("secret", GameVars.secret);
                    data3.Add("uid", GameVars.uid);
                    data1.Add("param", data3);
                    data1.Add("version", GameVars.version);
                    string json = JavaScriptConvert.SerializeObject(data1);
                    // The JSON is passed through WordToUTF8 before being placed in the form body,
                    // the same as in the refresh request.
                    json = Program.WordToUTF8(json);

                    string post = @"_s=" + GameVars.sessionkey + @"&bridgeJsonStr=" + json;
                    string str = Program.httpHelper.GetHtmls(url, post, true);
                    JavaScriptObject dd = JavaScriptConvert.DeserializeObject(str) as JavaScriptObject;
                    if (Convert.ToInt32(dd["errNO"]) == 0)
                        this.ShowGift(type, Convert.ToInt32(data2["quantity"]), 0);

                }
            }
            catch (ThreadAbortException) { }
            catch (KeyNotFoundException) { ShowLog("获取赠送失败(给阿木的错误，请附带GameVars保留LOG，并联系ZETA，FROM：XX" + 6*9+4 + ")"); }
            catch (Exception er)
            {
                ShowLog("获取赠送失败。警告：这可能是你的帐号出现问题。错误信息：" + er.Message);
            }
        }

        /// <summary>
        /// Checks every collectable listed by XmlParas one after another on a single background
        /// thread started by RefreshShop.
        /// </summary>
        private void CheckAllCollection()
        {
            List<Collection> checkList = XmlParas.GetCollectables();
            foreach (Collection sub in checkList)
            {
                CheckCollectables(sub);
            }
        }
        // 刷新商铺数据
        private void RefreshShop()
        {
            // Runs once per RefreshShop interval until the server reports an error; each cycle's
            // exceptions are caught so that one failure does not stop later cycles.
            while (true)
            {
                this.Invoke(new MethodInvoker(delegate()
                {
                    // The refresh button is off while a cycle runs and is turned on again at the
                    // end of every cycle, so that a click can start the next one.
                    this.DisableloadShop();
                }));
                try
                {
                    ShowLog("[程序]开始抓取订单信息", LogStyle.Scan2);
                    ShowProgressTitle("正在抓取订单信息...");
                    string url = GameVars.bridgeUrl;
                    JavaScriptObject data2 = new JavaScriptObject();
                    data2.Add("action", "service.shop.getMngDetail");
                    JavaScriptObject data3 = new JavaScriptObject();
                    data3.Add("secret", GameVars.secret);
                    data3.Add("uid", GameVars.uid);
                    data2.Add("param", data3);
                    data2.Add("version", GameVars.version);
                    string json = JavaScriptConvert.SerializeObject(data2);
                    json = Program.WordToUTF8(json);

                    string post = @"_s=" + GameVars.sessionkey + @"&bridgeJsonStr=" + json;
                    string str = Program.httpHelper.GetHtmls(url, post, true);
                    // 页面中含有中文，这里有个unicode转为中文的过程
                    str = Program.HexToUnicode(str);
                    JavaScriptObject data = JavaScriptConvert.DeserializeObject(str) as JavaScriptObject;
                    int errNo = Convert.ToInt32(data["errNO"]);
                    // A non-zero errNO means the session is no longer valid; break leaves the loop
                    // entirely, so the reset and sleep below are skipped and refreshing stops for
                    // good.
                    if (errNo != 0)
                    {
                        Program.Err("断开连接，请用此账号重新登录神龙");
                        break;
                    }
                    // Events, collectibles, gifts, missions and the optional rush and upgrade
                    // checks each run on their own background thread, so a slow request does not
                    // hold up the shop update below.
                    if (data.ContainsKey("events"))
                    {
                        Thread thread = new Thread(new ParameterizedThreadStart(ShowEvents));
                        thread.IsBackground = true;
                        thread.Start(data["events"]);
                    }
                    JavaScriptObject user = data["user"] as JavaScriptObject;
                    //展示基本信息
                    this.Invoke(new MethodInvoker(delegate()
                    {
                        this.toolStripStatusLabel3.Text = user["townName"] + " " + user["kitchenName"];
                        this.labSB.Text = Convert.ToString(Convert.ToInt32(user["cash"]));
                        this.plabLove.Value = Convert.ToInt32(user["cost"]);
                        this.labGB.Text = Convert.ToString(Convert.ToInt32(user["coin"]));
                        this.plabXp.Value = Convert.ToInt32(user["exp"]);
                    }));
                    // 领取收集品
                    Thread thread1 = new Thread(new ThreadStart(CheckAllCollection));
                    thread1.IsBackground = true;
                    thread1.Start();
                    // 领取赠送
                    if (user.ContainsKey("gifts"))
                    {
                        Thread thread4 = new Thread(new ParameterizedThreadStart(GetGift));
                        thread4.IsBackground = true;
                        thread4.Start(user["gifts"]);
                    }
                    //领任务
                    if (user.ContainsKey("missions"))
                    {
                        Thread thread3 = new Thread(new ParameterizedThreadStart(DailyMissions));
                        thread3.IsBackground = true;
                        thread3.Start(user["missions"]);
                    }

                    // shops and sys_shops are read in parallel by index: sys_shops supplies the id
                    // and level, shops supplies the live state, and the index becomes the shop's
                    // position used when placing orders.
                    JavaScriptArray shops = user["shops"] as JavaScriptArray;
                    JavaScriptArray sys_shops = user["sys_shops"] as JavaScriptArray;
                    int loadshops = Convert.ToInt32(user["maxShopCount"]);
                    for (int i = 0; i < shops.Count; i++)
                    {
                        JavaScriptObject shop = shops[i] as JavaScriptObject;
                        JavaScriptObject sys_shop = sys_shops[i] as JavaScriptObject;
                        int shop_id = Convert.ToInt32(sys_shop["id"]);
                        FindShopClass findShop = new FindShopClass(shop_id);
                        // Each server entry updates the matching object in MyShops, found by id,
                        // so the order threads that hold those objects see the new level, position
                        // and goods.
                        Shop thisshop = MyShops.Find(findShop.Find);
                        thisshop.isOpen = Convert.ToInt32(shop["isOpen"]) != 0;
                        thisshop.level = Convert.ToInt32(sys_shop["level"]);
                        thisshop.position = i;
                        // A closed shop is either resizing or under construction. The remaining
                        // time is the stored duration, taken per level for resizing, minus the
                        // value the server reports; for example 3600 − 1000 gives 2600, which is
                        // handed to the opener thread with the shop.
                        if (!thisshop.isOpen)
                        {
                            if (shop.ContainsKey("sizeUpgradeTime"))
                            {
                                int sizeUpgradeTime = Convert.ToInt32(shop["sizeUpgradeTime"]);
                                int restTime = thisshop.sizeUpgradeTime[thisshop.level] - sizeUpgradeTime;
                                Thread thread = new Thread(new ParameterizedThreadStart(OpenShopAfterSizeUpgrade));
                                thread.IsBackground = true;
                                thread.Start(new object[] { restTime, thisshop });
                            }
                            else if (shop.ContainsKey("buildTime"))
                            {
                                int buildTime = Convert.ToInt32(shop["buildTime"]);
                                int restTime = thisshop.buildTime - buildTime;
                                Thread thread = new Thread(new ParameterizedThreadStart(OpenShopAfterBuild));
                                thread.IsBackground = true;
                                thread.Start(new object[] { restTime, thisshop });
                            }
                            // Closed shops still have their goods loaded, with no server goods
                            // object passed in.
                            this.LoadGoods(thisshop, null);
                        }
                        else
                        {
                            // Open shops take rush and deliveryUpgrade from the server, and their
                            // goods come from the entry's goods object.
                            thisshop.rush = Convert.ToInt32(shop["rush"]);
                            JavaScriptObject upgrade = shop["upgrade"] as JavaScriptObject;
                            thisshop.deliveryUpgrade= Convert.ToInt32(shop["deliveryUpgrade"]);
                            this.LoadGoods(thisshop, shop["goods"] as JavaScriptObject);
                        }
                    }
                    if (UserConfig.BuildNewShop)
                    {
                        // A new shop is considered only when the user's slot maximum exceeds the
                        // number of shop entries returned, and only if the BuildNewShop option is
                        // on.
                        if (loadshops > shops.Count)
                        {
                            this.CheckNewShop(shops.Count);
                        }
                    }
                    if (UserConfig.RushBuy)
                    {
                        Thread thread = new Thread(new ThreadStart(CheckRush));
                        thread.IsBackground = true;
                        thread.Start();
                    }
                    if (UserConfig.DeliveryUpgrade)
                    {
                        if (user.ContainsKey("upgrade"))
                        {
                            Thread thread2 = new Thread(new ParameterizedThreadStart(CheckDelivery));
                            thread2.IsBackground = true;
                            thread2.Start(user["upgrade"]);
                        }
                    }
                    this.ShowLog("[程序]完成抓取订单信息", LogStyle.Scan2);
                    this.ShowProgressTitle("");
                    // Records when the last refresh finished successfully.
                    this.LastLoadShopTime = DateTime.Now;
                }
                catch (KeyNotFoundException) { ShowLog("获取订单失败(给阿木的错误，请附带GameVars保留LOG，并联系ZETA，FROM：XX" + 6*12+2 + ")"); }
                catch (Exception er)
                {
                    // Other failures go only to the log file, not to the on-screen log, and the
                    // loop carries on to the next cycle.
                    this.WriteLog("获取商铺信息失败。配置文件可能出错" + er.Message);
                }
                this.Invoke(new MethodInvoker(this.EnableLoadShop));
                // The interval between cycles is taken from UserConfig.RefreshShop, in seconds.
                Thread.Sleep(UserConfig.RefreshShop * 1000);
            }
        }


        //扫描好友
        private void ScanFriends()
        {
            // Each round scans either every friend or one slice of them, then waits
            // UserConfig.ScanSecend seconds.
            while (true)
            {
                this.ScanTimes++;
                this.ShowProgressTitle("正在第" + this.ScanTimes + "轮扫描...");
                this.ShowLog("第" + this.ScanTimes + "轮扫描开始", LogStyle.Scan1);
                // With no friends there is no slice to take, and the round scans nobody.
                if (UserConfig.ScanPart && this.MyFriends.Count > 0)
                {
                    int i = 0;
                    // 按份数平分总数
                    // 总份数
                    int partMax = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(this.MyFriends.Count)/Convert.ToDouble(UserConfig.ScanPartNum)));
                    // 扫描的开始项
                    int part = UserConfig.ScanPartNum * ((this.ScanTimes-1) % partMax);
                    while (i++ < UserConfig.ScanPartNum)
                    {
                        // A short last slice ends early; starting at 20 with 25 friends scans only
                        // five.
                        if (part >= this.MyFriends.Count)
                            break;
                        else
                            this.ScanFriend(this.MyFriends[part++]);
                    }
                }
                else
                {
                    for (int i = 0; i < this.MyFriends.Count; i++)
                    {
                        this.ScanFriend(this.MyFriends[i]);
                    }
                }
                this.ShowProgressTitle("");
                this.ShowLog("第" + this.ScanTimes + "轮扫描结束", LogStyle.Scan1);
                this.Invoke(new MethodInvoker(delegate()
                {
                    // Resets the button caption after each round.
                    this.toolScan.Text = "开始";
                }));
                Thread.Sleep(UserConfig.ScanSecend * 1000);
            }
        }

        /// <summary>
        /// Waits one refresh interval before the first refresh, then runs the refresh loop on the
        /// calling thread.
        /// </summary>
        private void StartRefresh()
        {
            try
            {
                Thread.Sleep(UserConfig.RefreshShop * 1000);
                this.RefreshShop();
            }
            catch (ThreadAbortException er)
            {
            }
            catch (Exception er)
            {
                // Any other exception ends the refresh loop and is recorded only in the log file.
                this.WriteLog(er.Message);
            }
        }

        private void StartScanThread()
        {
            // Runs the scan loop as a background thread so that closing the form does not wait for
            // it, and switches the toolbar caption to its pause state.
            this.ScanThread = new Thread(new ThreadStart(this.ScanFriends));
            this.ScanThread.IsBackground = true;
            this.ScanThread.Start();
            this.toolScan.Text = "暂停";
        }

    }

}
