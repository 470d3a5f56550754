/*
 * The settings frmSet edits. They are read from UserConfig.xml beside the program when first used
 * and written back by Save, so a change outlives the run.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace MimeTec.Shoper
{
    /// <summary>
    /// Field initializers run before the static constructor, so the values written beside the
    /// fields are the defaults kept when no file loads.
    /// </summary>
    public static class UserConfig
    {
        /// <summary>
        /// 每轮扫描好友之间的间隔（秒）
        /// </summary>
        public static int ScanSecend = 60;
        /// <summary>
        /// One shared instance; the static constructor fills its modi and key in place.
        /// </summary>
        public static HotKeyHelper.HotKey HotKey = new HotKeyHelper.HotKey();
        public static bool AutoScan;
        public static bool RushBuy;
        public static bool Delight;
        public static bool Missions;
        public static bool Orders;
        public static int LoginType;
        /// <summary>
        /// 自动扫描开始前的等待（秒）
        /// </summary>
        public static int ScanWait = 10;
        public static bool ScanPart;
        public static int ScanPartNum = 10;
        /// <summary>
        /// 刷新商铺的间隔（秒）
        /// </summary>
        public static int RefreshShop = 60;
        public static bool BuildNewShop;
        public static bool DeliveryUpgrade;

        /// <summary>
        /// The file lives in the program's own folder, the one Application.StartupPath names, not
        /// in a per-user folder.
        /// </summary>
        private static string FileName
        {
            get { return Application.StartupPath + "\\UserConfig.xml"; }
        }

        static UserConfig()
        {
            XmlDocument doc = new XmlDocument();
            // Any load failure is caught here, including malformed XML, not only a missing file.
            try
            {
                doc.Load(FileName);
            }
            catch (Exception)
            {
                // 没有设置文件时使用默认值
                return;
            }
            XmlElement e = doc.DocumentElement;
            // Once the file loads, every attribute is required. GetAttribute returns an empty
            // string for a missing one, which Convert rejects with FormatException, and because
            // this is a static constructor the class then throws TypeInitializationException on
            // every use.
            ScanSecend = Convert.ToInt32(e.GetAttribute("ScanSecend"));
            HotKey.modi = Convert.ToInt32(e.GetAttribute("HotKeyModi"));
            HotKey.key = Convert.ToInt32(e.GetAttribute("HotKeyKey"));
            // Booleans are parsed without regard to case, so the "True" and "False" that Save
            // writes read back.
            AutoScan = Convert.ToBoolean(e.GetAttribute("AutoScan"));
            RushBuy = Convert.ToBoolean(e.GetAttribute("RushBuy"));
            Delight = Convert.ToBoolean(e.GetAttribute("Delight"));
            Missions = Convert.ToBoolean(e.GetAttribute("Missions"));
            Orders = Convert.ToBoolean(e.GetAttribute("Orders"));
            LoginType = Convert.ToInt32(e.GetAttribute("LoginType"));
            ScanWait = Convert.ToInt32(e.GetAttribute("ScanWait"));
            ScanPart = Convert.ToBoolean(e.GetAttribute("ScanPart"));
            ScanPartNum = Convert.ToInt32(e.GetAttribute("ScanPartNum"));
            RefreshShop = Convert.ToInt32(e.GetAttribute("RefreshShop"));
            BuildNewShop = Convert.ToBoolean(e.GetAttribute("BuildNewShop"));
            DeliveryUpgrade = Convert.ToBoolean(e.GetAttribute("DeliveryUpgrade"));
        }

        /// <summary>
        /// Writes a fresh document whose single root element holds every setting as an attribute,
        /// replacing the whole file. The attribute names match those read in the constructor, so a
        /// save followed by a load restores the same values.
        /// </summary>
        public static void Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement e = doc.CreateElement("UserConfig");
            doc.AppendChild(e);
            e.SetAttribute("ScanSecend", ScanSecend.ToString());
            e.SetAttribute("HotKeyModi", HotKey.modi.ToString());
            e.SetAttribute("HotKeyKey", HotKey.key.ToString());
            e.SetAttribute("AutoScan", AutoScan.ToString());
            e.SetAttribute("RushBuy", RushBuy.ToString());
            e.SetAttribute("Delight", Delight.ToString());
            e.SetAttribute("Missions", Missions.ToString());
            e.SetAttribute("Orders", Orders.ToString());
            e.SetAttribute("LoginType", LoginType.ToString());
            e.SetAttribute("ScanWait", ScanWait.ToString());
            e.SetAttribute("ScanPart", ScanPart.ToString());
            e.SetAttribute("ScanPartNum", ScanPartNum.ToString());
            e.SetAttribute("RefreshShop", RefreshShop.ToString());
            e.SetAttribute("BuildNewShop", BuildNewShop.ToString());
            e.SetAttribute("DeliveryUpgrade", DeliveryUpgrade.ToString());
            // Errors such as an unwritable folder are not caught here and reach the caller.
            doc.Save(FileName);
        }
    }
}
