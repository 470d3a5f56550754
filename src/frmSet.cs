/*
 * Loads the saved settings into the dialog's controls, lets the user capture a hotkey and edit
 * intervals and switches, then checks the values and writes them back to UserConfig. Intervals are
 * stored as whole seconds and shown split across hour, minute and second spinners, converted
 * through TimeSpan in both directions. The key field carries the hotkey between Load, the KeyDown
 * capture and the save handler. Saving checks the scan and refresh intervals, assigns every
 * setting, calls UserConfig.Save and closes the form; button2 closes without writing anything.
 */
using System;
using System.Windows.Forms;

namespace MimeTec.Shoper
{
    public partial class frmSet : Form
    {
        /// <summary>
        /// Hotkey being edited: it starts empty, is replaced by the stored hotkey in Load, is
        /// rewritten on every key press in txtKey and is stored on save.
        /// </summary>
        HotKeyHelper.HotKey key = new HotKeyHelper.HotKey();
        public frmSet()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 输入快捷键Key
        /// </summary>        
        private void txtKey_KeyDown(object sender, KeyEventArgs e)
        {

            // Suppressing the key press keeps the typed character out of the text box, so only the
            // text from key.ToString() is shown.
            e.SuppressKeyPress = true;

            // Modifiers.ToString() gives a comma-separated list of flags such as "Shift, Control".
            // After lowercasing, splitting and trimming, each known name adds its bit, so
            // Ctrl+Shift gives 2 + 4 = 6; any other name adds nothing.
            string modifiers = e.Modifiers.ToString().ToLower();

            string[] md = modifiers.Split(',');

            int modiKey = 0;

            foreach (string m in md)
            {
                switch (m.Trim())
                {
                    case "alt":
                        modiKey += 0x0001;
                        break;
                    case "control":
                        modiKey += 0x0002;
                        break;
                    case "shift":
                        modiKey += 0x0004;
                        break;

                    default:
                        modiKey += 0;
                        break;
                }
            }
            // A new object, so that the stored hotkey Load handed in changes only on save.
            key = new HotKeyHelper.HotKey();
            key.modi = modiKey;
            key.key = 0;
            // Pressing only a modifier key leaves key.key at 0, so the box shows just the
            // modifiers until a non-modifier key arrives. KeyCode is the key without its
            // modifiers (Mono's KeyValue keeps them).
            bool isOk = e.KeyCode == Keys.ControlKey ||
                        e.KeyCode == Keys.Menu ||
                        e.KeyCode == Keys.ShiftKey ||
                        e.KeyCode == Keys.LWin || e.KeyCode == Keys.RWin;

            if (!isOk) key.key = (int)e.KeyCode;

            txtKey.Text = key.ToString();
        }

        private void frmSet_Load(object sender, EventArgs e)
        {
            // Stored seconds times 10,000,000 ticks per second give a TimeSpan whose parts fill
            // the spinners; for example, 3725 becomes 1 h, 2 min and 5 s.
            TimeSpan ts = new TimeSpan(UserConfig.ScanSecend * TimeSpan.TicksPerSecond);

            this.numS_Hour.Value = ts.Hours;
            this.numS_Minute.Value = ts.Minutes;
            this.numS_Secend.Value = ts.Seconds;

            key = UserConfig.HotKey;

            this.txtKey.Text = key.ToString();

            this.chkAutoScan.Checked = UserConfig.AutoScan;
            this.chkRush.Checked = UserConfig.RushBuy;
            this.chkDelight.Checked = UserConfig.Delight;
            this.chkMissions.Checked = UserConfig.Missions;
            this.chkOrders.Checked = UserConfig.Orders;

            this.cmbLoginType.SelectedIndex = UserConfig.LoginType;

            ts = new TimeSpan(UserConfig.ScanWait * TimeSpan.TicksPerSecond);

            this.numScanWaitHour.Value = ts.Hours;
            this.numScanWaitMinute.Value = ts.Minutes;
            this.numScanWaitSecend.Value = ts.Seconds;

            this.chkScanPart.Checked = UserConfig.ScanPart;

            this.numScanPartNum.Value = UserConfig.ScanPartNum;

            ts = new TimeSpan(UserConfig.RefreshShop * TimeSpan.TicksPerSecond);

            this.numR_Hour.Value = ts.Hours;
            this.numR_Minute.Value = ts.Minutes;
            this.numR_Secend.Value = ts.Seconds;

            this.chkBuildShop.Checked = UserConfig.BuildNewShop;

            this.chkDeliveryUpgrade.Checked = UserConfig.DeliveryUpgrade;
        }              

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The spinners are capped at 23, 59 and 59, so the total is between 0 and 86399
            // seconds. A zero scan or refresh total is refused with an alert before anything is
            // assigned.
            TimeSpan ts = new TimeSpan(Convert.ToInt32(numS_Hour.Value), Convert.ToInt32(numS_Minute.Value), Convert.ToInt32(numS_Secend.Value));
            int sec = Convert.ToInt32(ts.TotalSeconds);

            if (sec == 0)
            {
                Program.Alert("扫描时间不能为0!");
                return;
            }

            TimeSpan rts = new TimeSpan(Convert.ToInt32(numR_Hour.Value), Convert.ToInt32(numR_Minute.Value), Convert.ToInt32(numR_Secend.Value));

            if (rts.TotalSeconds == 0)
            {
                Program.Alert("刷新时间不能为0!");
                return;
            }

            UserConfig.ScanSecend = sec;

            UserConfig.HotKey = key;

            UserConfig.AutoScan = this.chkAutoScan.Checked;

            UserConfig.RushBuy = this.chkRush.Checked;
            UserConfig.Delight = this.chkDelight.Checked;
            UserConfig.Missions = this.chkMissions.Checked;
            UserConfig.Orders = this.chkOrders.Checked;

            UserConfig.LoginType = this.cmbLoginType.SelectedIndex;

            // Unlike the scan and refresh intervals, the wait interval has no zero check.
            TimeSpan wts = new TimeSpan(Convert.ToInt32(numScanWaitHour.Value), Convert.ToInt32(numScanWaitMinute.Value), Convert.ToInt32(numScanWaitSecend.Value));
            sec = Convert.ToInt32(wts.TotalSeconds);

            UserConfig.ScanWait = sec;

            sec = Convert.ToInt32(rts.TotalSeconds);

            UserConfig.RefreshShop = sec;

            UserConfig.ScanPart = this.chkScanPart.Checked;

            UserConfig.ScanPartNum = Convert.ToInt32(this.numScanPartNum.Value);

            UserConfig.BuildNewShop = this.chkBuildShop.Checked;

            UserConfig.DeliveryUpgrade = this.chkDeliveryUpgrade.Checked;

            UserConfig.Save();

        
            Program.Alert("保存设置成功！");
            
            this.Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {       

            this.Close();
        }

        private void chkAutoScan_CheckedChanged(object sender, EventArgs e)
        {
            // The wait spinners can be edited only while auto scan is checked. Load fires this
            // when the stored value differs from the designer's default of checked.
            this.numScanWaitSecend.Enabled = this.numScanWaitMinute.Enabled = this.numScanWaitHour.Enabled = this.chkAutoScan.Checked;
        }

        private void chkScanPart_CheckedChanged(object sender, EventArgs e)
        {
            // The count spinner is enabled only while the partial-scan box is checked.
            this.numScanPartNum.Enabled = this.chkScanPart.Checked;
        }
    }
}
