/*
 * Sends the player's game commands and folds the server's replies back into the form. Each request
 * builds a JSON object with a cmd name, a data object carrying the secret and uid from GameVars,
 * and the game version, then posts it with the session key to GameVars.bridgeUrl through
 * Program.httpHelper. Replies are parsed into JavaScriptObject trees. Changes to controls are
 * marshalled onto the form thread with Invoke, while event lists are handed to ShowEvents on
 * background threads. The methods share MyShops, MyCustomers and the Shop, Good and Customer
 * objects they change, and report failures through ShowLog for missing keys and WriteLog for any
 * other exception.
 */
#undef ADSHOW
#define TALKSHOW
#define EVENTSHOW

#region 引用命名空间

using System;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;

using System.Collections.Generic;

using FluorineFx;

using FluorineFx.Json;

#endregion

namespace MimeTec.Shoper
{
    partial class frmMain
    {
        #region 订货

        /// <summary>
        /// Places one stock order for the shop at shop_position, where orders maps a goods index to
        /// the amount requested. The result is true only when the reply has a CLIENT_ERROR key; any
        /// other reply, and every exception, gives false.
        /// </summary>
        private bool MakeOrder(int shop_position, Dictionary<int, int> orders)
        {
            try
            {
                String btUrl = GameVars.bridgeUrl;
                var jsonObject = new JavaScriptObject();
                jsonObject.Add("cmd", "SendGoodsToShop");

                var jsonData = new JavaScriptObject();
                var goodsData = new JavaScriptObject();
                // JSON object keys are strings, so each goods index is turned into text, for
                // example {3: 10} is sent as "3": 10.
                foreach (var o in orders)
                {
                    goodsData.Add(o.Key.ToString(), o.Value);
                }

                jsonData.Add("goods_to_shop", goodsData);
                jsonData.Add("shop_position", shop_position);
                jsonData.Add("secret", GameVars.secret);
                jsonData.Add("uid", GameVars.uid);
                jsonObject.Add("data", jsonData);
                jsonObject.Add("version", GameVars.version);

                // The serialized JSON goes through Program.WordToUTF8 and then becomes the
                // request_data field. The form body fixes its own version=1.2, separate from the
                // GameVars.version inside the JSON.
                String jsonString = JavaScriptConvert.SerializeObject(jsonObject);
                jsonString = Program.WordToUTF8(jsonString);
                String playUrl = "session_id="
                       + GameVars.sessionkey
                       + "&version=1.2&request_data="
                       + jsonString;

                String response = Program.httpHelper.GetHtmls(btUrl, playUrl, true);

                // 处理返回的数据
                var responseObject = JavaScriptConvert.DeserializeObject(response) as JavaScriptObject;
                // A reply that parses to something other than a JSON object leaves responseObject
                // null, and the resulting exception lands in the general catch, which returns
                // false.
                if (responseObject.ContainsKey("CLIENT_ERROR"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (KeyNotFoundException)
            {
                ShowLog("订货失败！");
                return false;
            }
            catch (Exception e)
            {
                WriteLog("订货失败：" + e.Message);
                return false;
            }
        }

        #endregion

        #region 收货

        /// <summary>
        /// Collects delivered goods for one shop and recounts its shelves. The argument is typed
        /// object and cast to Shop, so a null or non-Shop argument throws on first use and ends in
        /// the general catch.
        /// </summary>
        private void ReciveOrder(object shop_data)
        {
            try
            {
                Shop shop = shop_data as Shop;
                // Blocks the calling thread in ten-minute steps (600000 ms) until the shop is
                // open, so this should not run on the form thread.
                while (!shop.isOpen)
                {
                    Thread.Sleep(600000);
                }

                String btUrl = GameVars.bridgeUrl;
                var jsonObject = new JavaScriptObject();
                jsonObject.Add("cmd", "RecvGoodsFromShop");

                var jsonData = new JavaScriptObject();
                jsonData.Add("shop_position", shop.position);
                jsonData.Add("secret", GameVars.secret);
                jsonData.Add("uid", GameVars.uid);
                jsonObject.Add("data", jsonData);
                jsonObject.Add("version", GameVars.version);

                String jsonString = JavaScriptConvert.SerializeObject(jsonObject);
                jsonString = Program.WordToUTF8(jsonString);
                String playUrl = "session_id="
                       + GameVars.sessionkey
                       + "&version=1.2&request_data="
                       + jsonString;

                // The shop's order flag is cleared as soon as any reply arrives, before the reply
                // is checked, so it is cleared even when the collection did not go through.
                String response = Program.httpHelper.GetHtmls(btUrl, playUrl, true);

                shop.order = false;

                // 处理返回的数据
                var responseObject = JavaScriptConvert.DeserializeObject(response) as JavaScriptObject;
                // Processing continues only when the reply carries a CLIENT_ERROR key, the same
                // test MakeOrder uses for its true result.
                if (!responseObject.ContainsKey("CLIENT_ERROR"))
                {
                    return;
                }

                int delivered = 0;
                // The reply must hold a non-empty events array that contains an event with the
                // delivery title shown. Its delivered count is kept for the log line, and if no
                // such event exists the method returns without updating anything.
                if (responseObject["events"] as JavaScriptArray != null && (responseObject["events"] as JavaScriptArray).Count != 0)
                {
                    bool issuccess = false;
                    foreach (JavaScriptObject o in (responseObject["events"] as JavaScriptArray))
                    {
                        if (o != null && o["title"].ToString() == "商品发货完成")
                        {
                            issuccess = true;
                            delivered = Convert.ToInt32(o["delivered"]);
                            break;
                        }
                    }

                    if (!issuccess)
                        return;
                }
                else
                {
                    return;
                }

                // Each step down from user to temp_data to shops returns quietly when the value is
                // missing or is not an object.
                JavaScriptObject userObj = responseObject["user"] as JavaScriptObject;
                if (userObj == null)
                    return;
                UpdateDataInfo data = new UpdateDataInfo();
                data.shop = shop;
                data.userData = userObj["temp_data"] as JavaScriptObject;

                if (data.userData == null)
                    return;

                //数据更新     
                this.Invoke(new MethodInvoker(data.GeTempData));

                JavaScriptObject shopObj = userObj["shops"] as JavaScriptObject;
                if (shopObj == null)
                    return;

                JavaScriptObject shopData = shopObj[shop.position.ToString()] as JavaScriptObject;

                // Walks the shop's goods-index to quantity pairs. Quantities are written onto
                // goods already in shop.goods, and indexes not found there are skipped.
                var enumerator = shopData.GetEnumerator();
                data.crisis = 0;
                int normal = 0;
                data.fillup = 0;
                while (enumerator.MoveNext())
                {
                    var keyValuePair = enumerator.Current;
                    int goodsIndex = Convert.ToInt32(keyValuePair.Key);
                    int quantity = Convert.ToInt32(keyValuePair.Value);
                    Good good;

                    FindGoodClass fgc = new FindGoodClass(goodsIndex);
                    good = shop.goods.Find(fgc.Find);

                    if (good != null)
                        good.quantity = quantity;

                    if (good == null)
                        continue;

                    // Shelves are sorted by packs. Zero is counted as crisis, and shop level plus
                    // three is counted as full: a level 2 shop counts a good with 5 packs as full
                    // and one with 0 as crisis.
                    if (good.packs == 0)
                    {
                        data.crisis++;
                    }
                    else if (good.packs == shop.level + 3)
                    {
                        data.fillup++;
                    }
                    else
                    {
                        normal++;
                    }
                }

                // The counts are shown on the form thread only after the whole loop has run, so a
                // missing shop entry above throws before any count is shown.
                this.Invoke(new MethodInvoker(data.ShowCount));
                ShowLog(shop.name + " " + delivered, frmMain.LogStyle.ReciveOrder);
                if (responseObject.ContainsKey("events"))
                {
                    Thread ts = new Thread(new ParameterizedThreadStart(ShowEvents));
                    ts.IsBackground = true;
                    ts.Start(responseObject["events"]);
                }
            }
            catch (KeyNotFoundException)
            {
                ShowLog("收货失败！");
            }
            catch (Exception e)
            {
                WriteLog("收货失败：" + e.Message);
            }
        }

        #endregion

        #region 服务顾客

        /// <summary>
        /// Serves one customer. It sends AchieveCustomer, raises the customer's satisfaction, and
        /// on reaching maxSat2 raises its star level and may then raise the whole family. Any
        /// non-zero reply code logs the raw reply and stops before local state changes.
        /// </summary>
        private void DelightCustomer(object data)
        {
            try
            {
                Customer customer = data as Customer;

                String btUrl = GameVars.bridgeUrl;
                var jsonObject = new JavaScriptObject();
                jsonObject.Add("cmd", "AchieveCustomer");

                var jsonData = new JavaScriptObject();
                jsonData.Add("customer_id", customer.id);
                jsonData.Add("secret", GameVars.secret);
                jsonData.Add("uid", GameVars.uid);
                jsonObject.Add("data", jsonData);
                jsonObject.Add("version", GameVars.version);

                String jsonString = JavaScriptConvert.SerializeObject(jsonObject);
                jsonString = Program.WordToUTF8(jsonString);
                String playUrl = "session_id="
                       + GameVars.sessionkey
                       + "&version=1.2&request_data="
                       + jsonString;

                String response = Program.httpHelper.GetHtmls(btUrl, playUrl, true);

                // 处理返回的数据
                var responseObject = JavaScriptConvert.DeserializeObject(response) as JavaScriptObject;

                int code = Convert.ToInt32(responseObject["code"]);
                if (code != 0)
                {
                    WriteLog("代码:" + response);

                    return;
                }

                // The events are passed on to ShowEvents on a background thread, so they are
                // processed at the same time as the updates below.
                if (responseObject.ContainsKey("events"))
                {
                    Thread ts = new Thread(new ParameterizedThreadStart(ShowEvents));
                    ts.IsBackground = true;
                    ts.Start(responseObject["events"]);
                }


                UpdateDataInfo udi = new UpdateDataInfo();
                udi.customer = customer;
                udi.userData = (responseObject["user"] as JavaScriptObject)["temp_data"] as JavaScriptObject;

                customer.sat += 1;
                ShowLog("招待" + customer.name, frmMain.LogStyle.DelightCustomer);

                // Locking the form object keeps concurrent serving threads from marshalling their
                // UI updates at the same moment, although each Invoke still runs on the form
                // thread.
                lock (this)
                {
                    this.Invoke(new MethodInvoker(udi.UpdateCustomer));
                }

                // The test is exact equality, so level-up happens only on the serve that brings
                // sat to exactly maxSat2.
                if (customer.sat == customer.maxSat2)
                {
                    customer.level += 1;
                    ShowLog("提升" + customer.name + "至最高" + customer.level + "星级", frmMain.LogStyle.UpdateCustomer);

                    CustomerGood(customer);

                    bool isConform = true;
                    // The family counts as ready only when every member id listed by
                    // XmlParas.GetCustomerFamily is present in MyCustomers at the new level. One
                    // missing or lower member cancels the family step.
                    int[] familyMembers = XmlParas.GetCustomerFamily(customer.family_id);

                    for (int i = 0; i < familyMembers.Length; i++)
                    {
                        FindCustomerClass fcc = new FindCustomerClass(familyMembers[i]);
                        Customer rCustomer = MyCustomers.Find(fcc.Find);
                        if (rCustomer == null)
                        {
                            isConform = false;
                            break;
                        }
                        else if (rCustomer.level != customer.level)
                        {
                            isConform = false;
                            break;
                        }
                    }

                    if (isConform)
                    {
                        int familyLevel = customer.level;
                        ShowLog("尝试提升家族" + customer.family_name + "至最高" + customer.level + "星级", frmMain.LogStyle.UpdateCustomer);
                        // The family level is capped at 2, so a customer reaching level 3 still
                        // sets family_level to 2.
                        if (familyLevel > 2) familyLevel = 2;
                        // Every customer in the family, including the one just served, has sat
                        // reset to 0 and its target rescaled. For example, maxSat1 6 at family
                        // level 2 gives maxSat2 6 × 2² = 24.
                        for (int i = 0; i < MyCustomers.Count; i++)
                        {
                            FamilyMember member = new FamilyMember();
                            member.customer = MyCustomers[i];
                            if (member.customer.family_id == customer.family_id)
                            {
                                member.customer.family_level = familyLevel;
                                member.customer.sat = 0;
                                member.customer.maxSat2 = Convert.ToInt32(member.customer.maxSat1 * Math.Pow(2, familyLevel));
                                this.Invoke(new MethodInvoker(member.updateCustomerSatMax));
                            }
                        }
                    }
                }

                // AfterGetData runs on the form thread after any level and family changes,
                // whichever path was taken above.
                lock (this)
                {
                    this.Invoke(new MethodInvoker(udi.AfterGetData));
                }
            }
            catch (KeyNotFoundException)
            {
                ShowLog("顾客服务失败");
            }
            catch (Exception e)
            {
                WriteLog("顾客服务失败：" + e.Message);
            }
        }

        #endregion

        #region 取得每日任务
        
        /// <summary>
        /// Claims the daily mission with the given id and returns a short status text with the
        /// level. Unknown statuses and any failure give an empty string.
        /// </summary>
        private string AchieveDailyMission(int id)
        {
            try
            {
                String btUrl = GameVars.bridgeUrl;

                var jsonObject = new JavaScriptObject();
                jsonObject.Add("cmd", "AchieveDailyMission");

                var jsonData = new JavaScriptObject();
                // The id is sent as a string, unlike the numeric ids in the other requests.
                jsonData.Add("id", id.ToString());
                jsonData.Add("secret", GameVars.secret);
                jsonData.Add("uid", GameVars.uid);
                jsonObject.Add("data", jsonData);
                jsonObject.Add("version", GameVars.version);

                String jsonString = JavaScriptConvert.SerializeObject(jsonObject);
                jsonString = Program.WordToUTF8(jsonString);
                String playUrl = "session_id="
                       + GameVars.sessionkey
                       + "&version=1.2&request_data="
                       + jsonString;

                String response = Program.httpHelper.GetHtmls(btUrl, playUrl, true);

                // 处理返回的数据
                var responseObj = JavaScriptConvert.DeserializeObject(response) as JavaScriptObject;
                int code = Convert.ToInt32(responseObj["code"]);
                var dataObj = responseObj["data"] as JavaScriptObject;
                var indu = dataObj["indu"] as JavaScriptObject;

                var duty = dataObj["duty"] as JavaScriptObject;


                // The status and level come from data.indu, and a reply without data, indu or
                // these keys throws and is reported by one of the catches.
                string status = indu["status"].ToString();
                int level = Convert.ToInt32(indu["level"]);

                switch (status)
                {
                    case "announced":
                        return "已经宣布" + level;
                    case "accomplished":
                        return "已经取得成功" + level;
                    case "cashed":
                        return "已经完成任务" + level;
                    default:
                        return "";
                }
            }
            catch (KeyNotFoundException)
            {
                ShowLog("取得每日任务失败！");
            }
            catch (Exception e)
            {
                WriteLog("取得每日任务失败：" + e.Message);
            }

            return "";
        }

        #endregion

        #region 获取每日任务

        /// <summary>
        /// Goes through the daily missions array and claims each of the three titled mission kinds
        /// once it is both unclaimed and complete. Data that is not a JavaScriptArray does nothing.
        /// </summary>
        private void DailyMissions(object data)
        {
            try
            {
                JavaScriptArray missions = data as JavaScriptArray;
                if (missions != null)
                {
                    for (int i = 0; i < missions.Count; i++)
                    {
                        JavaScriptObject o = missions[i] as JavaScriptObject;
                        String type = o["title"].ToString();
                        int cur_level = Convert.ToInt32(o["cur_level"]);
                        int level = Convert.ToInt32(o["level"]);
                        int status = Convert.ToInt32(o["status"]);
                        int duty_id = Convert.ToInt32(o["duty_id"]);

                        switch (type)
                        {
                            case "干劲任务":
                                // A mission is claimed only when status is 0 and cur_level has
                                // reached level. For example, 3/3 with status 0 is claimed, while
                                // 2/3 or a non-zero status is left alone.
                                if (status == 0 && cur_level == level)
                                {
                                    // The claim is sent on this thread before the loop moves on,
                                    // so missions are claimed one after another in array order.
                                    String result = AchieveDailyMission(duty_id);
                                    ShowLog("干劲任务：" + cur_level + "/" + level + " " + result,frmMain.LogStyle.Events);
                                }
                                break;
                            case "动力任务":
                                if (status == 0 && cur_level == level)
                                {
                                    String result = AchieveDailyMission(duty_id);
                                    ShowLog("动力任务：" + cur_level + "/" + level + " " + result, frmMain.LogStyle.Events);
                                }
                                break;
                            case "魔力任务":
                                if (status == 0 && cur_level == level)
                                {
                                    String result = AchieveDailyMission(duty_id);
                                    ShowLog("魔力任务：" + cur_level + "/" + level + " " + result, frmMain.LogStyle.Events);
                                }
                                break;
                        }
                    }
                }
            }
            catch (KeyNotFoundException)
            {
                // One entry missing a field stops the whole loop, so missions after it in the
                // array are not checked in that pass.
                ShowLog("获取每日任务失败！");
            }
            catch (Exception e)
            {
                WriteLog("取得消息事件失败：" + e.Message);
            }
        }

        #endregion

        #region 补充柜台

        /// <summary>
        /// Refills counters by calling SendRush for each shop in MyShops in list order on the
        /// calling thread. It does nothing when there are no shops.
        /// </summary>
        private void CheckRush()
        {
            for (int i = 0; i < MyShops.Count; i++)
            {
                SendRush(MyShops[i]);
            }
        }

        #endregion
    }
}
