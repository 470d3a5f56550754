/*
 * Runs a shop's life cycle through the game's bridge service. BuildShop requests construction,
 * logs the build time and starts a thread that waits that long and then calls OpenShopAfterBuild;
 * OpenShopAfterSizeUpgrade does the same wait-then-open step after a size upgrade. Every request
 * has the same shape: a requestName plus a params object holding the shop position or type with
 * GameVars.secret and GameVars.uid, serialized to JSON and posted as id=sessionkey&message=json.
 * Only a status of 0 moves on, and a successful opening updates the Shop, reloads its goods and
 * starts threads for events, order checks, order sending and rushes. UnlockGood adds one product
 * to a shop, and RefreshFriend merges the server's friend list into MyFriends.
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
        /// 升级店铺大小
        /// </summary>
        private void OpenShopAfterSizeUpgrade(object data)
        {
            try
            {
                // data is an object[] of {seconds to wait, Shop}, because a thread start takes one
                // object; any other shape throws and ends up in the general catch.
                int second = Convert.ToInt32((data as object[])[0]);
                Shop shop = (data as object[])[1] as Shop;
                // Blocks only this worker thread: 90 seconds sleeps 90000 ms, and zero or a
                // negative value skips the wait.
                if (second > 0) Thread.Sleep(second * 1000);
                // If the shop was opened by other code during the wait, no request is sent.
                if (shop.isOpen) return;
                string url = GameVars.bridgeUrl;
                JavaScriptObject para = new JavaScriptObject();
                // Same request name as BuildShop, but this names the existing shop by positionId
                // rather than by positionType.
                para.Add("requestName", "delivery.repositoryUp");
                JavaScriptObject pms = new JavaScriptObject();
                pms.Add("positionId", shop.position);
                pms.Add("secret", GameVars.secret);
                pms.Add("uid", GameVars.uid);
                para.Add("params", pms);
                para.Add("version", GameVars.version);
                string param = JavaScriptConvert.SerializeObject(para);
                param = Program.WordToUTF8(param);
                string arg = "id=" + GameVars.sessionkey + "&message=" + param;
                // Unlike UnlockGood and BuildShop, this reply is parsed without
                // Program.HexToUnicode.
                string json = Program.httpHelper.GetHtmls(url, arg, true);
                JavaScriptObject result = JavaScriptConvert.DeserializeObject(json) as JavaScriptObject;
                int status = Convert.ToInt32(result["status"]);
                // A nonzero status ends quietly, leaving the shop closed and its fields unchanged.
                if (status != 0) return;
                ShowLog("" + shop.name + " 建造完成!", LogStyle.Events);
                if (result.ContainsKey("events"))
                {
                    // Events are shown on their own background thread so that updating the shop
                    // does not wait for them.
                    Thread th = new Thread(ShowEvents);
                    th.IsBackground = true;
                    th.Start(result["events"]);
                }
                JavaScriptObject d = (result["data"] as JavaScriptObject)["delivery"] as JavaScriptObject;
                // An upgrade raises the level by one, while OpenShopAfterBuild sets it to 0.
                shop.level += 1;
                shop.isOpen = true;
                shop.rush = Convert.ToInt32(d["rush"]);
                shop.deliveryUpgrade = Convert.ToInt32(d["deliveryUpgrade"]);
                LoadGoods(shop, d["repositories"] as JavaScriptObject);
                if (d.ContainsKey("order"))
                {
                    // An order in the reply marks the shop and hands the order value, as a string,
                    // to a CheckRecive thread.
                    shop.order = true;
                    string ordertime = d["order"].ToString();
                    Thread th = new Thread(CheckRecive);
                    th.IsBackground = true;
                    th.Start(new object[] { shop, ordertime });
                }
                // makeOrderThreads keys SendOrder threads by shop type, so only the first shop of
                // a type to open starts one; its lock keeps shops that open at once from both
                // starting one.
                lock (makeOrderThreads)
                if (!makeOrderThreads.ContainsKey(shop.type))
                {
                    Thread th = new Thread(SendOrder);
                    th.IsBackground = true;
                    th.Start(shop);
                    makeOrderThreads.Add(shop.type, th);
                }
                // A SendRush thread starts on every successful opening, with no per-type check.
                Thread thRush = new Thread(SendRush);
                thRush.IsBackground = true;
                thRush.Start(shop);
            }
            catch (KeyNotFoundException)
            {
                // A missing reply key (status, data, delivery, rush, deliveryUpgrade) lands here,
                // possibly after some shop fields were already set.
                ShowLog("出现了异常情况！无法判断店铺是否启用。");
            }
            catch (Exception ex)
            {
                WriteLog("升级完成后开店出现异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 解锁物品
        /// </summary>
        private void UnlockGood(int good_id, Shop shop)
        {
            try
            {
                string url = GameVars.bridgeUrl;
                JavaScriptObject para = new JavaScriptObject();
                para.Add("requestName", "product.add");
                JavaScriptObject pms = new JavaScriptObject();
                pms.Add("positionId", shop.position);
                // productId is the id of the good to unlock in the shop at positionId.
                pms.Add("productId", good_id);
                pms.Add("secret", GameVars.secret);
                pms.Add("uid", GameVars.uid);
                para.Add("params", pms);
                para.Add("version", GameVars.version);
                string param = JavaScriptConvert.SerializeObject(para);
                param = Program.WordToUTF8(param);
                string arg = "id=" + GameVars.sessionkey + "&message=" + param;
                string json = Program.httpHelper.GetHtmls(url, arg, true);
                json = Program.HexToUnicode(json);
                JavaScriptObject result = JavaScriptConvert.DeserializeObject(json) as JavaScriptObject;
                int status = Convert.ToInt32(result["status"]);
                if (status != 0) return;
                // Details come from XmlParas.GetGood, and the quantity comes from the repositories
                // map keyed by the id as a string: good_id 12 reads p["12"].
                Good good = XmlParas.GetGood(good_id);
                JavaScriptObject d = (result["data"] as JavaScriptObject)["delivery"] as JavaScriptObject;
                JavaScriptObject p = d["repositories"] as JavaScriptObject;
                good.quantity = Convert.ToInt32(p[good_id.ToString()]);
                // Nothing checks shop.goods for the good first, so every successful call appends
                // one entry.
                shop.goods.Add(good);
                ShowLog("" + shop.name + " 已解锁：" + good.name, LogStyle.Events);
                this.Invoke(new MethodInvoker(delegate()
                {
                }));
                // Events are optional; without them the method ends after logging the unlock.
                if (!result.ContainsKey("events")) return;
                JavaScriptArray events = result["events"] as JavaScriptArray;
                Thread th = new Thread(ShowEvents);
                th.IsBackground = true;
                th.Start(events);
            }
            catch (KeyNotFoundException)
            {
                ShowLog("出现了异常情况！无法判断店铺是否宠幸商品。");
            }
            catch (Exception ex)
            {
                WriteLog("完成解锁店铺物品时出现异常：" + ex.Message);
            }
        }

        private void RefreshFriend()
        {
            // Only the empty-list path repeats the loop, after a five-minute (300000 ms) sleep;
            // success, failure and both catches all reach a break and end the method.
            while (true)
            {
                try
                {
                    // Friend requests go to bridgeUrl2, not to the bridgeUrl used for shop
                    // requests.
                    string url = GameVars.bridgeUrl2;
                    JavaScriptObject para = new JavaScriptObject();
                    para.Add("requestName", "user.friendlist");
                    JavaScriptObject pms = new JavaScriptObject();
                    pms.Add("secret", GameVars.secret);
                    pms.Add("uid", GameVars.uid);
                    para.Add("params", pms);
                    para.Add("version", GameVars.version);
                    string param = JavaScriptConvert.SerializeObject(para);
                    param = Program.WordToUTF8(param);
                    string arg = "id=" + GameVars.sessionkey + "&message=" + param;
                    string json = Program.httpHelper.GetHtmls(url, arg, true);
                    json = Program.HexToUnicode(json);
                    JavaScriptObject result = JavaScriptConvert.DeserializeObject(json) as JavaScriptObject;
                    int status = Convert.ToInt32(result["status"]);
                    // A nonzero status logs the failure and leaves MyFriends untouched.
                    if (status != 0)
                    {
                        ShowLog("抓取好友列表失败。", LogStyle.Events);
                        break;
                    }
                    JavaScriptObject d_frds = result["data"] as JavaScriptObject;
                    if (!d_frds.ContainsKey("friends"))
                    {
                        ShowLog("你的好友列表为空。", LogStyle.Events);
                        Thread.Sleep(300000);
                        continue;
                    }
                    JavaScriptObject frds = d_frds["friends"] as JavaScriptObject;
                    // friends is enumerated as a dictionary whose keys are friend ids as strings
                    // and whose values hold each friend's fields.
                    Dictionary<string, object>.Enumerator paIt = frds.GetEnumerator();
                    while (paIt.MoveNext())
                    {
                        int id = Convert.ToInt32(paIt.Current.Key);
                        JavaScriptObject obj = paIt.Current.Value as JavaScriptObject;
                        // Looks up an existing entry by numeric id through FindQFriendClass.
                        QFriend frd = MyFriends.Find(new FindQFriendClass(id).Find);
                        if (frd != null)
                        {
                            // For a known friend, the realName value in brackets is appended to
                            // the stored name; level and isFriend are not touched.
                            frd.name += "(" + obj["realName"] + ")";
                        }
                        else
                        {
                            // An unknown id becomes a new QFriend named by nick, with its level
                            // and isFriend set to true.
                            frd = new QFriend(id, obj["nick"].ToString());
                            frd.level = Convert.ToInt32(obj["level"]);
                            frd.isFriend = true;
                            MyFriends.Add(frd);
                        }
                    }
                    // The list is redrawn once, after all entries are merged.
                    ShowFriendList();
                    ShowLog("刷新好友列表完成。", LogStyle.Events);
                }
                catch (KeyNotFoundException)
                {
                    ShowLog("出现了异常情况！无法判断你是否好友。", LogStyle.Events);
                    // This sleep delays the break by five minutes, so a missing key ends the
                    // method late.
                    Thread.Sleep(300000);
                }
                catch (Exception ex)
                {
                    WriteLog("抓取好友列表时出现异常：" + ex.Message);
                }
                break;
            }
        }

        /// <summary>
        /// 建造商铺
        /// </summary>
        private void BuildShop(Shop shop)
        {
            // There is no try/catch here, so network and parse failures, including a missing
            // status key, pass to the caller.
            string url = GameVars.bridgeUrl;
            JavaScriptObject para = new JavaScriptObject();
            para.Add("requestName", "delivery.repositoryUp");
            JavaScriptObject pms = new JavaScriptObject();
            // A new shop has no position yet, so it is named by its type.
            pms.Add("positionType", shop.type);
            pms.Add("secret", GameVars.secret);
            pms.Add("uid", GameVars.uid);
            para.Add("params", pms);
            para.Add("version", GameVars.version);
            string param = JavaScriptConvert.SerializeObject(para);
            param = Program.WordToUTF8(param);
            string arg = "id=" + GameVars.sessionkey + "&message=" + param;
            string json = Program.httpHelper.GetHtmls(url, arg, true);
            json = Program.HexToUnicode(json);
            JavaScriptObject result = JavaScriptConvert.DeserializeObject(json) as JavaScriptObject;
            int status = Convert.ToInt32(result["status"]);
            // On failure nothing is logged and no opening thread starts.
            if (status != 0) return;
            string btstr = "";
            // buildTime is in seconds and a tick is 100 ns, hence times 10,000,000; 3725 seconds
            // becomes 1小时2分5秒, and parts equal to zero are left out.
            TimeSpan bt = new TimeSpan(shop.buildTime * TimeSpan.TicksPerSecond);
            if (bt.Hours != 0) btstr += "" + bt.Hours + "小时";
            if (bt.Minutes != 0) btstr += "" + bt.Minutes + "分";
            if (bt.Seconds != 0) btstr += "" + bt.Seconds + "秒";
            ShowLog("" + shop.name + " (" + btstr + "后可营业)", LogStyle.BuildShop);
            // Goods are loaded with no repositories object while the shop is still under
            // construction.
            LoadGoods(shop, null);
            Thread th = new Thread(OpenShopAfterBuild);
            th.IsBackground = true;
            // Packs the wait and the shop in the {seconds, Shop} order that OpenShopAfterBuild
            // unpacks.
            th.Start(new object[]{shop.buildTime, shop});
        }

        /// <summary>
        /// 建造后开业
        /// </summary>
        private void OpenShopAfterBuild(object data)
        {
            try
            {
                int second = Convert.ToInt32((data as object[])[0]);
                Shop shop = (data as object[])[1] as Shop;
                // Waits out the build time sent by BuildShop before asking to open.
                if (second > 0) Thread.Sleep(second * 1000);
                if (shop.isOpen) return;
                string url = GameVars.bridgeUrl;
                JavaScriptObject para = new JavaScriptObject();
                // The delivery.rapair request opens the newly built shop at its position.
                para.Add("requestName", "delivery.rapair");
                JavaScriptObject pms = new JavaScriptObject();
                pms.Add("positionId", shop.position);
                pms.Add("secret", GameVars.secret);
                pms.Add("uid", GameVars.uid);
                para.Add("params", pms);
                para.Add("version", GameVars.version);
                string param = JavaScriptConvert.SerializeObject(para);
                param = Program.WordToUTF8(param);
                string arg = "id=" + GameVars.sessionkey + "&message=" + param;
                string json = Program.httpHelper.GetHtmls(url, arg, true);
                JavaScriptObject result = JavaScriptConvert.DeserializeObject(json) as JavaScriptObject;
                int status = Convert.ToInt32(result["status"]);
                if (status != 0) return;
                ShowLog("" + shop.name + " 已开业!", LogStyle.BuildShop);
                if (result.ContainsKey("events"))
                {
                    Thread th = new Thread(ShowEvents);
                    th.IsBackground = true;
                    th.Start(result["events"]);
                }
                JavaScriptObject d = (result["data"] as JavaScriptObject)["delivery"] as JavaScriptObject;
                // A newly opened shop starts at level 0.
                shop.level = 0;
                shop.isOpen = true;
                shop.rush = Convert.ToInt32(d["rush"]);
                shop.deliveryUpgrade = Convert.ToInt32(d["deliveryUpgrade"]);
                LoadGoods(shop, d["repositories"] as JavaScriptObject);
                if (d.ContainsKey("order"))
                {
                    shop.order = true;
                    string ordertime = d["order"].ToString();
                    Thread th = new Thread(CheckRecive);
                    th.IsBackground = true;
                    th.Start(new object[] { shop, ordertime });
                }
                // Same per-type rule as after an upgrade: one SendOrder thread per shop type.
                lock (makeOrderThreads)
                if (!makeOrderThreads.ContainsKey(shop.type))
                {
                    Thread th = new Thread(SendOrder);
                    th.IsBackground = true;
                    th.Start(shop);
                    makeOrderThreads.Add(shop.type, th);
                }
                // As after an upgrade, a SendRush thread starts every time.
                Thread thRush = new Thread(SendRush);
                thRush.IsBackground = true;
                thRush.Start(shop);
            }
            catch (KeyNotFoundException)
            {
                // Reached when the reply lacks an expected key, so the shop may stay closed or be
                // only partly updated.
                ShowLog("出现了异常情况！无法判断店铺是否启用。");
            }
            catch (Exception ex)
            {
                WriteLog("建造后开店出现异常：" + ex.Message);
            }
        }
		
	}
}
