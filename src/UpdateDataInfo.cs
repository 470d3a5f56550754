/*
 * Small holders that the background threads of frmMain.Commands.cs hand to Invoke: each keeps the
 * values one window update needs and makes it, on the window's thread, through the main window's
 * public methods (frmMain.Display.cs).
 */
using FluorineFx.Json;

namespace MimeTec.Shoper
{
    public class UpdateDataInfo
    {
        /// <summary>
        /// 应答中的 temp_data
        /// </summary>
        public JavaScriptObject userData;
        public Shop shop;
        public Customer customer;
        /// <summary>
        /// 缺货的商品数
        /// </summary>
        public int crisis;
        /// <summary>
        /// 满仓的商品数
        /// </summary>
        public int fillup;

        /// <summary>
        /// 收货后更新帐号的金币、银币、等级和经验
        /// </summary>
        public void GeTempData()
        {
            Program.MainForm.LoadRepo(this.userData);
        }

        /// <summary>
        /// 在商店行上显示缺货或满仓
        /// </summary>
        public void ShowCount()
        {
            string state = "";
            if (this.crisis > 0)
                state = "min_goods";
            else if (this.fillup == this.shop.goods.Count)
                state = "full_goods";
            Program.MainForm.AddShop(this.shop, state);
        }

        /// <summary>
        /// 招待顾客后更新爱心、经验和顾客行
        /// </summary>
        public void UpdateCustomer()
        {
            Program.MainForm.UpdateCustomer(this.customer, this.userData);
        }

        /// <summary>
        /// 星级变化后更新顾客行
        /// </summary>
        public void AfterGetData()
        {
            Program.MainForm.UpdateCustomer(this.customer, this.customer.level);
        }
    }

    /// <summary>
    /// 家族升级时的一位成员
    /// </summary>
    public class FamilyMember
    {
        public Customer customer;

        public void updateCustomerSatMax()
        {
            Program.MainForm.UpdateCustomer(this.customer, this.customer.level);
        }
    }
}
