namespace MimeTec.Shoper {
    public partial class frmMain : System.Windows.Forms.Form {
        private const int HOTKEY = 99885;
        private System.Windows.Forms.Label label1;
        private ProgressLabel plabXp;
        private ProgressLabel plabLove;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labCode;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox grpFriends;
        private System.Windows.Forms.ListView lvwFriends;
        private System.Windows.Forms.ColumnHeader colFriendName;
        private System.Windows.Forms.ColumnHeader cLevel;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ListView lvwShops;
        private System.Windows.Forms.ColumnHeader colShopName;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.RichTextBox txtLog;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel4;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.ListView lvwCustomers;
        private System.Windows.Forms.ColumnHeader colCustomerName;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ToolStrip tool;
        private System.Windows.Forms.ToolStripButton toolScan;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripButton toolStripButton4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.Label labSB;
        private System.Windows.Forms.Label labGB;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label labMaster;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label labLevel;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ToolStripStatusLabel tlabTitle;
        private System.Windows.Forms.ProgressBar pBar;
        private System.Windows.Forms.Panel pnlProgress;
        private System.Windows.Forms.Label labProgressTitle;
        private System.Windows.Forms.NotifyIcon nIcon;
        private System.Windows.Forms.ContextMenuStrip cMenu;
        private System.Windows.Forms.ToolStripMenuItem tmnuQuit;
        private System.Windows.Forms.ToolStripButton toolRefresh;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.WebBrowser webAD;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Collections.Generic.List<QFriend> MyFriends;
        private System.Collections.Generic.List<Customer> MyCustomers;
        private System.Collections.Generic.List<Shop> MyShops;
        private System.Collections.Generic.Dictionary<int, int> Collectables;
        private System.DateTime LastLoadShopTime;

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
