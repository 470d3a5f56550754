/*
 * Starts the account's jobs once the window is up, and sends the requests the other parts call:
 * the game's init, a friend's visit, a counter refill and a delivery upgrade. Also shows the
 * account in the window's fields and fills the customer list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using FluorineFx.Json;

namespace MimeTec.Shoper
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// 帐号数据（金币、银币、等级、经验、爱心），由 toolUser_Click 显示
        /// </summary>
        private JavaScriptObject userData;

        /// <summary>
        /// 状态栏标题
        /// </summary>
        private string MyTitle
        {
            // Rebuilt on every read, so the title follows any later change to User.QQ.
            get { return "商家园 [" + User.QQ + "]"; }
        }

        /// <summary>
        /// 厨师升级后立即重新抓取商铺，与刷新按钮相同
        /// </summary>
        private MethodInvoker FastFetch
        {
            // Each read returns a new delegate that calls the toolbar's click handler as if
            // toolRefresh had been clicked, with tool as the sender.
            get { return delegate { toolStrip1_ItemClicked(tool, new ToolStripItemClickedEventArgs(toolRefresh)); }; }
        }

        /// <summary>
        /// 载入帐号，开启工具栏，再开始刷新、订单和自动扫描
        /// </summary>
        private void InitData()
        {
            // Both lists are replaced before LoadShop runs, so entries from any earlier load are
            // dropped and later code finds lists rather than null.
            MyCustomers = new List<Customer>();
            // A load that stops before the friends leaves the scan an empty list.
            MyFriends = new List<QFriend>();
            LoadShop();
            // LoadShop has closed the window when the server refused the session.
            if (IsDisposed)
                return;
            // Invoke waits until the UI thread has run EnableMenu, so the menu is already on
            // before the refresh thread starts.
            Invoke(new MethodInvoker(EnableMenu));
            // StartRefresh runs on a background thread, so it does not keep the process alive
            // after the window closes.
            RefreshThread = new Thread(new ThreadStart(StartRefresh));
            RefreshThread.IsBackground = true;
            RefreshThread.Start();
            // Order threads start only when orders are enabled and LoadShop left a shop list. A
            // copy of the list is walked, so changes to MyShops on other threads do not disturb
            // the loop.
            if (UserConfig.Orders && MyShops != null)
            {
                // One SendOrder thread per open shop type, as after an opening.
                foreach (Shop shop in MyShops.ToArray())
                {
                    // The lock is taken for each shop, so the check and the later Add happen as
                    // one step against the opening threads that use the same dictionary.
                    lock (makeOrderThreads)
                    if (shop.isOpen && !makeOrderThreads.ContainsKey(shop.type))
                    {
                        Thread th = new Thread(SendOrder);
                        th.IsBackground = true;
                        th.Start(shop);
                        makeOrderThreads.Add(shop.type, th);
                    }
                }
            }
            if (UserConfig.AutoScan)
            {
                // ScanWait is in seconds, so a value of 30 sleeps 30000 ms on this thread before
                // StartScanThread runs on the UI thread.
                Thread.Sleep(UserConfig.ScanWait * 1000);
                Invoke(new MethodInvoker(StartScanThread));
            }
        }

        /// <summary>
        /// 初始化游戏：取得帐号的全部数据，LoadShop 读取其应答
        /// </summary>
        private JavaScriptObject InitGame(int type)
        {
            string url = GameVars.bridgeUrl;
            JavaScriptObject data2 = new JavaScriptObject();
            data2.Add("action", "service.user.init");
            JavaScriptObject data3 = new JavaScriptObject();
            data3.Add("type", type);
            data3.Add("uid", GameVars.uid);
            data2.Add("param", data3);
            data2.Add("version", GameVars.version);
            string json = JavaScriptConvert.SerializeObject(data2);
            json = Program.WordToUTF8(json);

            // This request uses action and param in the body and _s and bridgeJsonStr in the post,
            // unlike the id and message form of the shop requests.
            string post = @"_s=" + GameVars.sessionkey + @"&bridgeJsonStr=" + json;
            string str = Program.httpHelper.GetHtmls(url, post, true);
            str = Program.HexToUnicode(str);
            JavaScriptObject response = JavaScriptConvert.DeserializeObject(str) as JavaScriptObject;
            // The account's fields are shown from the user object by ShowUserName.
            if (response.ContainsKey("data"))
                userData = (response["data"] as JavaScriptObject)["user"] as JavaScriptObject;
            // A reply without data leaves userData as it was, and the whole reply is returned
            // either way.
            return response;
        }

        /// <summary>
        /// 载入已遇到的顾客及其状态，排序后显示在顾客列表
        /// </summary>
        private void LoadCustomers(object data)
        {
            try
            {
                // data must be a JavaScriptArray of JavaScriptObject entries; any other shape
                // throws, and the general catch logs it.
                foreach (JavaScriptObject jso in data as JavaScriptArray)
                {
                    Customer customer = XmlParas.GetCustomer(Convert.ToInt32(jso["id"]));
                    // Ids that XmlParas does not know are skipped without a log.
                    if (customer == null)
                        continue;
                    customer.sat = Convert.ToInt32(jso["sat"]);
                    customer.level = Convert.ToInt32(jso["level"]);
                    customer.family_level = Convert.ToInt32(jso["family_level"]);
                    // maxSat2 doubles maxSat1 once per family level. With maxSat1 50 and
                    // family_level 2, this is 50 * 2^2 = 200.
                    customer.maxSat2 = Convert.ToInt32(customer.maxSat1 * Math.Pow(2, customer.family_level));
                    // Entries are appended without checking MyCustomers for the same id.
                    MyCustomers.Add(customer);
                }
                MyCustomers.Sort(CompareCustomer);
                // The list view is rebuilt on the UI thread: it is cleared, then one row is added
                // per customer in sorted order.
                Invoke(new MethodInvoker(delegate
                {
                    ClearCustomer();
                    foreach (Customer customer in MyCustomers)
                        AddCustomer(customer, customer.level);
                }));
            }
            catch (KeyNotFoundException)
            {
                // A missing id, sat, level or family_level key stops the load. Customers added
                // before that point stay in MyCustomers, but the list view is not redrawn.
                ShowLog(Constant.DataError);
            }
            catch (Exception ex)
            {
                WriteLog(Constant.LoadException + ex.Message);
            }
        }

        /// <summary>
        /// 显示帐号的号码、名称和各项数值
        /// </summary>
        private void ShowUserName()
        {
            labCode.Text = User.QQ.ToString();
            // The remaining fields are filled the same way the user toolbar button fills them.
            toolUser_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// 在帐号栏显示 userData
        /// </summary>
        private void toolUser_Click(object sender, EventArgs e)
        {
            // Passes the stored userData, so the values shown are those from the last reply that
            // set it.
            LoadUser(userData);
        }

        /// <summary>
        /// 拜访一位好友：事件交 ShowEvents；开启招待时，招待在那里遇到的自己的顾客
        /// </summary>
        private void ScanFriend(QFriend friend)
        {
            try
            {
                var jsonObject = new JavaScriptObject();
                jsonObject.Add("cmd", "VisitFriend");
                var jsonData = new JavaScriptObject();
                jsonData.Add("friend_uid", friend.uid);
                jsonData.Add("secret", GameVars.secret);
                jsonData.Add("uid", GameVars.uid);
                jsonObject.Add("data", jsonData);
                jsonObject.Add("version", GameVars.version);
                String jsonString = JavaScriptConvert.SerializeObject(jsonObject);
                jsonString = Program.WordToUTF8(jsonString);
                // VisitFriend uses a third format: cmd and data in the body, posted as session_id,
                // a fixed version of 1.2 and request_data.
                String playUrl = "session_id="
                       + GameVars.sessionkey
                       + "&version=1.2&request_data="
                       + jsonString;
                String response = Program.httpHelper.GetHtmls(GameVars.bridgeUrl, playUrl, true);
                // The reply is parsed without Program.HexToUnicode, and success here is code 0
                // rather than status 0.
                var responseObject = JavaScriptConvert.DeserializeObject(response) as JavaScriptObject;
                if (Convert.ToInt32(responseObject["code"]) != 0)
                {
                    WriteLog("拜访好友失败：" + friend.name);
                    return;
                }
                ShowLog("拜访好友：" + friend.name, LogStyle.Scan2);
                // The events are shown on the scan thread, so a customer met here is in
                // MyCustomers before the serving below.
                if (responseObject.ContainsKey("events"))
                    ShowEvents(responseObject["events"]);
                if (UserConfig.Delight)
                {
                    // If customers is missing while Delight is on, the KeyNotFoundException catch
                    // logs a failed visit even though the events were already shown.
                    foreach (object id in responseObject["customers"] as JavaScriptArray)
                    {
                        // Only customers already in MyCustomers are served; ids are matched as
                        // integers through FindCustomerClass.
                        Customer customer = MyCustomers.Find(new FindCustomerClass(Convert.ToInt32(id)).Find);
                        if (customer != null)
                            DelightCustomer(customer);
                    }
                }
            }
            catch (KeyNotFoundException)
            {
                ShowLog("拜访好友失败！");
            }
            catch (Exception e)
            {
                WriteLog("拜访好友失败：" + e.Message);
            }
        }

        /// <summary>
        /// 补充柜台：营业中的店铺在 rush 低于本级上限时逐次补充
        /// </summary>
        private void SendRush(object data)
        {
            Shop shop = data as Shop;
            try
            {
                // shop.level must be a valid index into rushLevels. For example, rush 3 against a
                // cap of 5 sends requests until a reply reports rush 5, because each reply
                // supplies the new rush.
                while (shop.isOpen && shop.rush < shop.rushLevels[shop.level])
                {
                    JavaScriptObject result = PostShopRequest("delivery.rush", shop);
                    // A nonzero status stops the refills without a log.
                    if (Convert.ToInt32(result["status"]) != 0)
                        return;
                    JavaScriptObject d = (result["data"] as JavaScriptObject)["delivery"] as JavaScriptObject;
                    shop.rush = Convert.ToInt32(d["rush"]);
                    ShowLog("[柜台]" + shop.name + " 补充柜台 " + shop.rush + "/" + shop.rushLevels[shop.level], LogStyle.Events);
                }
            }
            catch (KeyNotFoundException)
            {
                ShowLog("补充柜台失败！");
            }
            catch (Exception ex)
            {
                WriteLog("补充柜台时出现异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 升级店铺的配送员（电梯）
        /// </summary>
        private void DeliveryUpgrade(Shop shop)
        {
            try
            {
                JavaScriptObject result = PostShopRequest("delivery.upgrade", shop);
                if (Convert.ToInt32(result["status"]) != 0)
                    return;
                // The level is counted locally rather than read from the reply. The log shows one
                // more than the count, so going from 1 to 2 logs level 3.
                shop.deliveryUpgrade += 1;
                ShowLog("[电梯]" + shop.name + " 配送员升级至" + (shop.deliveryUpgrade + 1) + "级", LogStyle.Events);
            }
            catch (KeyNotFoundException)
            {
                ShowLog("升级配送员失败！");
            }
            catch (Exception ex)
            {
                WriteLog("升级配送员时出现异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Posts a shop request in the requestName form and returns the parsed reply.
        /// </summary>
        private JavaScriptObject PostShopRequest(string requestName, Shop shop)
        {
            // Builds the same body as the shop requests in the other part: requestName, params
            // with positionId, secret and uid, and version.
            JavaScriptObject para = new JavaScriptObject();
            para.Add("requestName", requestName);
            JavaScriptObject pms = new JavaScriptObject();
            pms.Add("positionId", shop.position);
            pms.Add("secret", GameVars.secret);
            pms.Add("uid", GameVars.uid);
            para.Add("params", pms);
            para.Add("version", GameVars.version);
            string param = JavaScriptConvert.SerializeObject(para);
            param = Program.WordToUTF8(param);
            string arg = "id=" + GameVars.sessionkey + "&message=" + param;
            // There is no Program.HexToUnicode step and no status check here. Callers read status
            // themselves and catch the KeyNotFoundException that a missing key raises.
            string json = Program.httpHelper.GetHtmls(GameVars.bridgeUrl, arg, true);
            // A reply that is not a JSON object comes back as null through the as cast.
            return JavaScriptConvert.DeserializeObject(json) as JavaScriptObject;
        }
    }
}
