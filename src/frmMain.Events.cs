/*
 * Automates the player's restaurant account from a background scan thread: game event arrays go to
 * ShowEvents, which logs them, records new customers and unlocks their ingredients, counts shop
 * openings and accepts missions. Most work runs off the UI thread, so any form update goes through
 * Invoke. Shared state on the form (MyShops, MyCustomers, Collectables, userData) is read and
 * changed by both the scan thread and threads started here. Server calls send a JSON "call" plus
 * "params" object, with the session key, to GameVars.bridgeUrl. A successful reply replaces
 * userData and re-runs the user button handler to refresh the display.
 */
#region using

using System;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;
using FluorineFx.Json;
using System.Reflection;

#endregion using

namespace MimeTec.Shoper
{
    /// <summary>
    /// 开心餐厅扫描宝
    /// </summary>
    public partial class frmMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Stops the scan thread and restores the toolbar, so it must only run while ScanThread has
        /// been started.
        /// </summary>
        private void StopScan()
        {
            ScanThread.Abort();
            // Waits by polling the thread instead of calling Join, so the UI thread keeps pumping
            // messages. Scan code calls Invoke, which would block forever if the UI thread were
            // blocked here. An aborted thread's state keeps AbortRequested beside Stopped under
            // Mono, so IsAlive is what tells it has ended.
            while (ScanThread.IsAlive)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }

            ShowLog("已经成功停止扫描！", LogStyle.Events);
            ShowProgressTitle("");
            toolScan.Text = "开始监察";
        }

        /// <summary>
        /// 显示新顾客当前的已解锁食材
        /// </summary>
        private void CustomerGood(Customer cus)
        {
            // Walks the customer's recipe from index 0 up to and including its level. For example,
            // level 2 checks goods[0], goods[1] and goods[2].
            for (int i = 0; i <= cus.level; i++)
            {
                // The test uses the customer's level, not i, so a level beyond the last recipe
                // index stops the loop on its first pass. For example, level 5 with five goods
                // processes nothing.
                if (cus.level > cus.goods.Length - 1)
                {
                    // 高于菜谱
                    break;
                }

                int goodId = cus.goods[i];
                Good good = XmlParas.GetGood(goodId);

                // Finds the owned shop whose type sells this ingredient; the ingredient is skipped
                // if no such shop is owned or the shop is not open yet.
                FindShopClass fsc = new FindShopClass(good.shopType);
                Shop shop = MyShops.Find(fsc.Find);

                if (shop == null)
                {
                    continue;
                }

                if (!shop.isOpen)
                {
                    // 未开放
                    continue;
                }

                // An ingredient is unlocked only when it is missing from the open shop's goods
                // list that LoadGoods built.
                FindGoodClass fgc = new FindGoodClass(goodId);
                Good findGood = shop.goods.Find(fgc.Find);

                if (findGood == null)
                {
                    UnlockGood(goodId, shop);
                }
            }
        }

        /// <summary>
        /// 新开店
        /// </summary>
        private void CheckNewShop(object position)
        {
            // Takes an object so it can serve as a thread start routine, and maps a shop slot
            // position to the shop to build.
            Shop shop;
            int pos = Convert.ToInt32(position);
            int id = 0;

            // Positions 0 and 1 always give shops 1 and 2. Positions 2 to 4 take the first id from
            // 3 to 5 not yet owned, 5 to 7 search 6 to 8, and 8 and 9 search 9 and 10. Any other
            // position returns without building.
            switch (pos)
            {
                case 0:
                    shop = XmlParas.GetShop(1);
                    break;
                case 1:
                    shop = XmlParas.GetShop(2);
                    break;
                case 2:
                case 3:
                case 4:
                    // For example, if shops 3 and 4 are owned, j stops at 5. If all three are
                    // owned, id stays 0 and GetShop(0) is what gets requested.
                    for (int j = 3; j <= 5; j++)
                    {
                        Shop findShop = MyShops.Find(new FindShopClass(j).Find);

                        if (findShop == null)
                        {
                            id = j;
                            break;
                        }
                    }

                    shop = XmlParas.GetShop(id);
                    break;
                case 5:
                case 6:
                case 7:
                    for (int j = 6; j <= 8; j++)
                    {
                        Shop findShop = MyShops.Find(new FindShopClass(j).Find);

                        if (findShop == null)
                        {
                            id = j;
                            break;
                        }
                    }

                    shop = XmlParas.GetShop(id);
                    break;
                case 8:
                case 9:
                    for (int j = 9; j <= 10; j++)
                    {
                        Shop findShop = MyShops.Find(new FindShopClass(j).Find);

                        if (findShop == null)
                        {
                            id = j;
                            break;
                        }
                    }

                    shop = XmlParas.GetShop(id);
                    break;
                default:
                    return;
            }

            // The new shop is stamped with the slot and marked closed before BuildShop is given
            // it.
            shop.position = pos;
            shop.isOpen = false;
            BuildShop(shop);
        }

        /// <summary>
        /// Fills a shop's goods list from a JSON object of ingredient id to quantity, shows a
        /// status line and the shop's row for it and registers it in MyShops.
        /// </summary>
        private void LoadGoods(Shop shop, JavaScriptObject jso_goods)
        {
            try
            {
                string state = "";
                // The same result in the row state AddShop shows.
                string goodsState = "";

                // Closed shops keep their goods untouched and get an empty status text.
                if (shop.isOpen)
                {
                    int unlock_no = 0;
                    int lock_no = 0;
                    int max_no = 0;

                    Dictionary<string, object>.Enumerator dict = jso_goods.GetEnumerator();
                    // The list is rebuilt from scratch, so ingredients not in jso_goods disappear
                    // from the shop.
                    shop.goods = new List<Good>();

                    while (dict.MoveNext())
                    {
                        int goodId = Convert.ToInt32(dict.Current.Key);
                        int quantity = Convert.ToInt32(dict.Current.Value);
                        Good good = XmlParas.GetGood(goodId);
                        good.quantity = quantity;

                        // Sorts each ingredient by packs: 0 counts as unlocked, shop level + 3 as
                        // maxed, anything else as locked. For example, at shop level 2 a packs
                        // value of 5 is maxed.
                        if (good.packs == 0)
                        {
                            unlock_no++;
                        }
                        else if (good.packs == shop.level + 3)
                        {
                            max_no++;
                        }
                        else
                        {
                            lock_no++;
                        }

                        shop.goods.Add(good);
                    }

                    // Unlocked goods take priority for the status text. The maxed text appears
                    // only when every ingredient is maxed, and any mix otherwise gives the
                    // not-updated text.
                    if (unlock_no > 0)
                    {
                        state = "（已撤销进货任务）";
                        goodsState = "min_goods";
                    }
                    else if (max_no == shop.goods.Count)
                    {
                        state = "（进货已满级）";
                        goodsState = "full_goods";
                    }
                    else
                    {
                        state = "（未更新进货任务）";
                    }
                }

                // Runs on the UI thread because this method is called from a worker thread.
                Invoke(new MethodInvoker(delegate
                        {
                            ShowProgressTitle("新餐厅：" + shop.name + state);
                            pBar.Visible = false;
                            AddShop(shop, goodsState);
                        }
                ));

                // The Contains check stops a reloaded shop from being listed twice.
                if (!MyShops.Contains(shop))
                {
                    MyShops.Add(shop);
                }
            }
            catch (KeyNotFoundException)
            {
                // 服务器中断
                ShowLog("服务器可能繁忙，三小时之后再试吧！");
            }
            catch (Exception ex)
            {
                string text = "出现异常，可能是API改变，请更新数据或与我们联系。异常信息：" + ex.Message;
                WriteLog(text);
            }
        }

        /// <summary>
        /// Spends reported ingredient counts on delivery lift upgrades, repeatedly upgrading the
        /// shop chosen below while the current level's requirements can be paid.
        /// </summary>
        private void CheckDelivery(object data)
        {
            JavaScriptObject jso = data as JavaScriptObject;

            if (jso == null)
            {
                return;
            }

            // Copies the JSON object of ingredient id to count into a typed dictionary that the
            // loop below decrements.
            Dictionary<string, object>.Enumerator dict = jso.GetEnumerator();
            Dictionary<int, int> damages = new Dictionary<int, int>();

            // 计算每种食材损失总和
            while (dict.MoveNext())
            {
                damages.Add(Convert.ToInt32(dict.Current.Key), Convert.ToInt32(dict.Current.Value));
            }

            // The deliveryUpgrade parameter is a JSON array indexed by the current lift level.
            // Each entry is a list of [ingredient id, quantity] pairs required for the next level.
            string deliveryParm = XmlParas.GetShopParams("deliveryUpgrade");
            JavaScriptArray levelRequirements = JavaScriptConvert.DeserializeObject(deliveryParm) as JavaScriptArray;

            while (true)
            {
                // 找出电梯效率最低的餐厅
                int num = -1;

                // num starts at 0 on the first shop and then moves to any later shop with a
                // strictly lower deliveryUpgrade, so ties keep the earlier shop.
                for (int i = 0; i < MyShops.Count; i++)
                {
                    if (num == -1)
                    {
                        num = 0;
                    }
                    else if (MyShops[i].deliveryUpgrade < MyShops[num].deliveryUpgrade)
                    {
                        num = i;
                    }
                }

                // 电梯已满级: the parameter list has no entry for the lowest shop's level.
                if (num == -1 || MyShops[num].deliveryUpgrade >= levelRequirements.Count)
                {
                    break;
                }

                // The selected shop's current lift level picks the requirement list for its next
                // upgrade.
                Shop shop = MyShops[num];

                // 电梯升级条件
                JavaScriptArray jarr = levelRequirements[shop.deliveryUpgrade] as JavaScriptArray;
                bool up = true;

                // Every pair must be covered by the remaining counts; a single missing or short
                // ingredient ends the whole loop.
                for (int i = 0; i < jarr.Count; i++)
                {
                    JavaScriptArray jargs = jarr[i] as JavaScriptArray;
                    int goodid = Convert.ToInt32(jargs[0]);
                    int quantity = Convert.ToInt32(jargs[1]);

                    if (!(damages.ContainsKey(goodid) && damages[goodid] >= quantity))
                    {
                        // 食材数不满足更新条件
                        up = false;
                        break;
                    }
                }

                if (!up)
                {
                    break;
                }

                // 直接更新电梯等级
                DeliveryUpgrade(shop);

                // 更新食材数量
                for (int i = 0; i < jarr.Count; i++)
                {
                    JavaScriptArray jargs = jarr[i] as JavaScriptArray;
                    int goodid = Convert.ToInt32(jargs[0]);
                    int quantity = Convert.ToInt32(jargs[1]);

                    // Subtracts the cost so the next pass checks against what is left. For
                    // example, with {101: 7} and a cost of [101, 3], 4 remain for the next level.
                    damages[goodid] -= quantity;
                }
            }
        }

        /// <summary>
        /// List comparison that orders friends by level, highest first, and treats equal levels as
        /// equal.
        /// </summary>
        private int CompareFriends(QFriend f1, QFriend f2)
        {
            int rslt;

            if (f1.level > f2.level)
            {
                rslt = -1;
            }
            else if (f1.level == f2.level)
            {
                rslt = 0;
            }
            else
            {
                rslt = 1;
            }

            return rslt;
        }
        
        /// <summary>
        /// List comparison that orders goods by quantity, smallest first.
        /// </summary>
        private int CompareGoods(Good g1, Good g2)
        {
            int rslt;

            if (g1.quantity > g2.quantity)
            {
                rslt = 1;
            }
            else if (g1.quantity == g2.quantity)
            {
                rslt = 0;
            }
            else
            {
                rslt = -1;
            }

            return rslt;
        }

        /// <summary>
        /// List comparison for customers: lower level first; on equal level, higher family_id
        /// first; then smaller remaining satisfaction (maxSat2 minus sat) first.
        /// </summary>
        private int CompareCustomer(Customer c1, Customer c2)
        {
            int rslt = c1.level.CompareTo(c2.level);

            if (rslt > 0)
            {
                rslt = 1;
            }
            else if (rslt == 0)
            {
                // The sign is inverted here, so a larger family_id returns -1 and sorts earlier.
                rslt = c1.family_id.CompareTo(c2.family_id);

                if (rslt > 0)
                {
                    rslt = -1;
                }
                else if (rslt == 0)
                {
                    // For example, customers with maxSat2 10 and sat 4 (gap 6) and maxSat2 8 and
                    // sat 5 (gap 3) sort with the gap-3 customer first.
                    rslt = (c1.maxSat2 - c1.sat).CompareTo((c2.maxSat2 - c2.sat));

                    if (rslt > 0)
                    {
                        rslt = 1;
                    }
                    else if (rslt == 0)
                    {
                        rslt = 0;
                    }
                    else
                    {
                        rslt = -1;
                    }
                }
                else
                {
                    rslt = 1;
                }
            }
            else
            {
                rslt = -1;
            }

            return rslt;
        }

        /// <summary>
        /// Dispatches each event object in the array on its "event" string; a missing field throws
        /// KeyNotFoundException, which the catch below reports as a busy server.
        /// </summary>
        private void ShowEvents(object data)
        {
            try
            {
                JavaScriptArray jarr = data as JavaScriptArray;

                for (int i = 0; i < jarr.Count; i++)
                {
                    JavaScriptObject jso = jarr[i] as JavaScriptObject;

                    // 事件描述
                    string event_desc = jso["event"].ToString();
                    switch (event_desc)
                    {
                        case "myshop_adjust_price":     // 定下价格
                            ShowLog("已经将商店价格调整到合适的位置！", LogStyle.Events);
                            break;
                        case "upgrade_dish_safety":
                            ShowLog(jso["text"].ToString(), LogStyle.Events);
                            break;
                        case "report":
                            {
                                // The report line is filled from date, customer count, total income
                                // and the rounded value of total_income / num_customers * 100.
                                DateTime date = Convert.ToDateTime(jso["date"]);
                                int n_customer = Convert.ToInt32(jso["num_customers"]);
                                double total_income = Convert.ToDouble(jso["total_income"]);
                                double total_customers = Convert.ToDouble(jso["num_customers"]);
                                string str = "在{0}，您成功招募了{1}位顾客，获得了{2}金币。超过{3}%的开心牧场好友被您击败了。";
                                str = string.Format(str, date, n_customer, total_income, Convert.ToInt32(total_income / total_customers * 100));
                                ShowLog(str, LogStyle.Report);
                            }
                            break;
                        case "myshop_adjust_dish":      // 更新餐厅菜式
                            break;
                        case "mission_updated":         // 更新任务
                            // When missions are enabled in the user config, the updated contract
                            // is accepted at once through AchieveMission; otherwise the event is
                            // only logged.
                            if (UserConfig.Missions)
                            {
                                int mid = Convert.ToInt32(jso["contract_id"]);

                                AchieveMission(mid);
                            }
                            else
                            {
                                ShowLog("新任务已经生成！", LogStyle.Events);
                            }
                            break;
                        case "new_customer":            // 撞上新顾客
                            int customer_id = Convert.ToInt32(jso["customer_id"]);
                            int customer_sat = Convert.ToInt32(jso["sat"]);
                            // An unknown customer id ends this event quietly.
                            Customer find = XmlParas.GetCustomer(customer_id);

                            if (find == null)
                            {
                                break;
                            }

                            // The newly met customer starts at satisfaction and level 0 with the
                            // first satisfaction cap, which CustomerGood and CompareCustomer then
                            // read.
                            find.sat = 0;
                            find.level = 0;
                            find.maxSat2 = find.maxSat1;

                            // The customer is added before the family check below, so it counts
                            // toward its own family.
                            MyCustomers.Add(find);
                            // BindPicture runs on the UI thread through Invoke because this method
                            // runs on the scan thread.
                            Invoke(new MethodInvoker(find.BindPicture));

                            ShowLog("遇到新朋友：" + find.name + "。（满意度：" + customer_sat, LogStyle.Customer);
                            // Unlocks the ingredients for the customer's level 0 recipe in any
                            // open shop that lacks them.
                            CustomerGood(find);

                            // The family message is logged only when every member id returned for
                            // the family is already in MyCustomers.
                            bool familyComplete = true;
                            int[] familyMembers = XmlParas.GetCustomerFamily(find.family_id);

                            for (int j = 0; j < familyMembers.Length; j++)
                            {
                                FindCustomerClass fcc = new FindCustomerClass(familyMembers[j]);
                                Customer c = MyCustomers.Find(fcc.Find);

                                if (c == null)
                                {
                                    familyComplete = false;
                                    break;
                                }
                            }
                            if (familyComplete)
                            {
                                ShowLog("遇到新朋友所在家庭：" + find.family_name + "。", LogStyle.Customer);
                            }

                            break;
                        case "myshop_open":        // 餐厅开业
                            Shop shop = null;
                            // The event names the shop either by "id" (searched in MyShops) or by
                            // "idx" (a direct index into MyShops); with neither, shop stays null
                            // and nothing is counted.
                            if (jso.ContainsKey("id"))
                            {
                                FindShopClass fsc = new FindShopClass(Convert.ToInt32(jso["id"]));
                                shop = MyShops.Find(fsc.Find);
                            }
                            else if (jso.ContainsKey("idx"))
                            {
                                shop = MyShops[Convert.ToInt32(jso["idx"])];
                            }

                            int shopPosition = Convert.ToInt32(jso["position"]);

                            if (shop != null)
                            {
                                string shop_name = shop.name;

                                // Collectables counts shop openings per position, starting a
                                // position at 1 the first time it is seen. Its lock keeps the
                                // threads that count and claim at the same time apart.
                                lock (Collectables)
                                if (Collectables.ContainsKey(shopPosition))
                                {
                                    Collectables[shopPosition]++;
                                }
                                else
                                {
                                    Collectables.Add(shopPosition, 1);
                                }

                                // If a collection exists for this position, a background thread
                                // checks whether it can now be claimed.
                                Collection col = XmlParas.GetCollection(shopPosition);
                                if (col != null)
                                {
                                    ShowLog("餐厅[" + shop_name + "]开启！可以在「开新餐厅」中领取奖励 " + col.collectables[shopPosition] + "。", LogStyle.Collection);
                                    Thread thr = new Thread(CheckCollectables);
                                    thr.IsBackground = true;
                                    thr.Start(col);
                                }
                            }
                            break;
                        case "collection_finished": // 开启餐厅任务结束
                            break;
                        case "myshop_adjust_level":     // 厨师升级
                            int level = Convert.ToInt32(jso["level"]);
                            ShowLog("经过科学家修改基因，现在厨师等级为" + level + "！赶快升级餐厅吧！", LogStyle.Events);
                            // Runs FastFetch on the UI thread after the level change is logged.
                            Invoke(FastFetch);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (KeyNotFoundException)
            {
                // 服务器中断
                ShowLog("服务器可能繁忙，三小时之后再试吧！");
            }
            catch (Exception ex)
            {
                string text = "出现异常，可能是API改变，请更新数据或与我们联系。异常信息：" + ex.Message;
                WriteLog(text);
            }
        }

        /// <summary>
        /// Claims a collection reward once every position it lists has at least one counted opening
        /// in Collectables; otherwise it returns without a server call.
        /// </summary>
        private void CheckCollectables(object data)
        {
            try
            {
                Collection collection = data as Collection;
                Dictionary<int, string>.Enumerator dict = collection.collectables.GetEnumerator();
                bool complete = true;
                lock (Collectables)
                while (dict.MoveNext())
                {
                    int key = dict.Current.Key;
                    if (!Collectables.ContainsKey(key) || Collectables[key] == 0)
                    {
                        complete = false;
                        break;
                    }
                }
                if (!complete)
                {
                    return;
                }

                // NOTE: 若有足够数量的收集物则自动领取
                string url = GameVars.bridgeUrl;
                // Request body: call name, the collection id with the session's secret and uid,
                // and GameVars.version sent as session_id.
                JavaScriptObject jso = new JavaScriptObject();
                jso.Add("call", "adhoc_finish_collection");

                JavaScriptObject parms = new JavaScriptObject();
                parms.Add("collection_id", collection.id);
                parms.Add("secret", GameVars.secret);
                parms.Add("uid", GameVars.uid);

                jso.Add("params", parms);
                jso.Add("session_id", GameVars.version);
                string param = JavaScriptConvert.SerializeObject(jso);
                param = Program.WordToUTF8(param);
                // Posted form-style as session_key plus the UTF-8 converted JSON in p.
                string post = "session_key=" + GameVars.sessionkey + "&p=" + param;
                string result = Program.httpHelper.GetHtmls(url, post, true);

                JavaScriptObject fc = JavaScriptConvert.DeserializeObject(result) as JavaScriptObject;
                // A nonzero rslt returns early, leaving the counters untouched so a later opening
                // can try again.
                int rslt = Convert.ToInt32(fc["rslt"]);
                if (rslt != 0)
                {
                    return;
                }

                JavaScriptObject js = fc["data"] as JavaScriptObject;

                // The returned user data replaces the form's copy, and the user button handler
                // then refreshes the display on the UI thread.
                userData = (js["result"] as JavaScriptObject)["userData"] as JavaScriptObject;

                Invoke(new MethodInvoker(delegate
                {
                    toolUser_Click(this, EventArgs.Empty);
                }
                ));

                ShowLog("领取奖励餐厅[" + collection.name + "]成功！获得 " + collection.reward_name + " " + collection.reward_quantity + "，请查看背包。", LogStyle.FinishCollection);

                // NOTE: 清除
                Dictionary<int, string>.Enumerator dict_col = collection.collectables.GetEnumerator();
                // Uses up one opening per listed position, so each opening counts toward only one
                // claim.
                lock (Collectables)
                while (dict_col.MoveNext())
                {
                    Collectables[dict_col.Current.Key]--;
                }

            }
            catch (KeyNotFoundException)
            {
                // 服务器中断
                ShowLog("服务器可能繁忙，三小时之后再试吧！");
            }
            catch (Exception ex)
            {
                string text = "出现异常，可能是API改变，请更新数据或与我们联系。异常信息：" + ex.Message;
                WriteLog(text);
            }
        }

        /// <summary>
        /// Sends an accept request for a mission contract id, refreshes user data from the reply
        /// and logs the mission's title and reward when known.
        /// </summary>
        private void AchieveMission(int id)
        {
            try
            {
                string url = GameVars.bridgeUrl;
                JavaScriptObject jso = new JavaScriptObject();
                jso.Add("call", "adhoc_accept_contract");

                JavaScriptObject parms = new JavaScriptObject();
                parms.Add("contract_id", id);
                parms.Add("secret", GameVars.secret);
                parms.Add("uid", GameVars.uid);

                jso.Add("params", parms);
                jso.Add("session_id", GameVars.version);
                string param = JavaScriptConvert.SerializeObject(jso);
                param = Program.WordToUTF8(param);
                string post = "session_key=" + GameVars.sessionkey + "&p=" + param;
                string result = Program.httpHelper.GetHtmls(url, post, true);

                // The reply has no rslt check; when data or userData is missing,
                // KeyNotFoundException is treated below as a full mission list.
                JavaScriptObject fc = JavaScriptConvert.DeserializeObject(result) as JavaScriptObject;

                userData = (fc["data"] as JavaScriptObject)["userData"] as JavaScriptObject;
                Invoke(new MethodInvoker(delegate
                {
                    toolUser_Click(this, EventArgs.Empty);
                }
                ));

                // A contract id with no local mission entry still logs a generic acceptance.
                Mession mession = XmlParas.GetMession(id);

                if (mession == null)
                {
                    ShowLog("接受了下一个任务！", LogStyle.Events);
                }
                else
                {
                    ShowLog(string.Format("接受了下一个任务【{0}】，完成后可获得{1} × {2}，奖励我的背包。", mession.title, mession.reward_name, mession.reward_quantity), LogStyle.Events);
                }
            }
            catch (KeyNotFoundException)
            {
                // 服务器中断
                ShowLog("任务已满，等朋友的任务完成后自动接受。");
            }
            catch (Exception ex)
            {
                string text = "出现异常，可能是API改变，请更新数据或与我们联系。异常信息：" + ex.Message;
                WriteLog(text);
            }
        }

    }
}
