/*
 * Plain holders for customers, friends, collection sets and missions, with public fields that
 * loaders fill directly. Customer shows itself in the main window through BindPicture. Collection
 * and Mession turn their numeric reward_type text into a display name by looking it up in
 * Parts.xml on every read of reward_name.
 */
namespace MimeTec.Shoper
{
    /// <summary>
    /// 顾客：模板来自 Customers.xml，状态（满意度、星级、家族星级）来自服务器
    /// </summary>
    public class Customer
    {
        public int id;
        public string name;
        public int family_id;
        public string family_name;
        public int family_level;
        /// <summary>
        /// 初始满意度上限
        /// </summary>
        public int maxSat1;
        /// <summary>
        /// 当前满意度上限，按家族星级放大
        /// </summary>
        public int maxSat2;
        public int sat;
        public int level;
        /// <summary>
        /// 各星级的菜谱食材
        /// </summary>
        public int[] goods;

        /// <summary>
        /// 在主窗口的顾客列表中显示此顾客，须在窗口线程上调用
        /// </summary>
        public void BindPicture()
        {
            // Reaches the window through the static Program.MainForm, so that window must already
            // exist.
            Program.MainForm.AddCustomer(this, this.level);
        }
    }

    /// <summary>
    /// 好友
    /// </summary>
    public class QFriend
    {
        public int uid;
        public string name;
        public int level;
        public bool isFriend;

        public QFriend(int uid, string name)
        {
            this.uid = uid;
            this.name = name;
        }
    }

    /// <summary>
    /// 收藏品套装
    /// </summary>
    public class Collection
    {
        public int id;
        public string name;
        /// <summary>
        /// 奖励物品的编号（Parts.xml）
        /// </summary>
        public string reward_type;
        public int reward_quantity;
        /// <summary>
        /// Maps each collectable's id to its name; XmlParas fills it from the set's child nodes,
        /// and a repeated id there throws.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, string> collectables;

        public string reward_name
        {
            // reward_type must be integer text such as "12", and other text throws
            // FormatException; the name comes back null when Parts.xml has no such part.
            get { return XmlParas.GetPartName(System.Convert.ToInt32(this.reward_type)); }
        }
    }

    /// <summary>
    /// 任务
    /// </summary>
    public class Mession
    {
        public int id;
        public string title;
        /// <summary>
        /// 奖励物品的编号（Parts.xml）
        /// </summary>
        public string reward_type;
        public int reward_quantity;

        public string reward_name
        {
            get { return XmlParas.GetPartName(System.Convert.ToInt32(this.reward_type)); }
        }
    }
}
