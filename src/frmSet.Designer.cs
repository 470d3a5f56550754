namespace MimeTec.Shoper
{
    partial class frmSet
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.numS_Hour = new System.Windows.Forms.NumericUpDown();
            this.numS_Minute = new System.Windows.Forms.NumericUpDown();
            this.numS_Secend = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.chkAutoScan = new System.Windows.Forms.CheckBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.txtKey = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.chkRush = new System.Windows.Forms.CheckBox();
            this.chkDelight = new System.Windows.Forms.CheckBox();
            this.chkMissions = new System.Windows.Forms.CheckBox();
            this.chkOrders = new System.Windows.Forms.CheckBox();
            this.chkGoods = new System.Windows.Forms.CheckBox();
            this.chkBuildShop = new System.Windows.Forms.CheckBox();
            this.chkDeliveryUpgrade = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbLoginType = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.numR_Hour = new System.Windows.Forms.NumericUpDown();
            this.numR_Minute = new System.Windows.Forms.NumericUpDown();
            this.numR_Secend = new System.Windows.Forms.NumericUpDown();
            this.numScanWaitMinute = new System.Windows.Forms.NumericUpDown();
            this.numScanWaitSecend = new System.Windows.Forms.NumericUpDown();
            this.numScanPartNum = new System.Windows.Forms.NumericUpDown();
            this.chkScanPart = new System.Windows.Forms.CheckBox();
            this.numScanWaitHour = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.numS_Hour)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numS_Minute)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numS_Secend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numR_Hour)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numR_Minute)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numR_Secend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScanWaitMinute)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScanWaitSecend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScanPartNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScanWaitHour)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(33, 64);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(275, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "";
            // 
            // numS_Hour
            // 
            this.numS_Hour.Location = new System.Drawing.Point(121, 60);
            this.numS_Hour.Maximum = new decimal(new int[] { 23, 0, 0, 0 });
            this.numS_Hour.Name = "numS_Hour";
            this.numS_Hour.Size = new System.Drawing.Size(36, 21);
            this.numS_Hour.TabIndex = 1;
            // 
            // numS_Minute
            // 
            this.numS_Minute.Location = new System.Drawing.Point(189, 60);
            this.numS_Minute.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.numS_Minute.Name = "numS_Minute";
            this.numS_Minute.Size = new System.Drawing.Size(36, 21);
            this.numS_Minute.TabIndex = 1;
            // 
            // numS_Secend
            // 
            this.numS_Secend.Location = new System.Drawing.Point(254, 60);
            this.numS_Secend.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.numS_Secend.Name = "numS_Secend";
            this.numS_Secend.Size = new System.Drawing.Size(36, 21);
            this.numS_Secend.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(235, 63, 5);
            this.label3.Location = new System.Drawing.Point(340, 100);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(173, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "";
            // 
            // chkAutoScan
            // 
            this.chkAutoScan.AutoSize = true;
            this.chkAutoScan.Checked = true;
            this.chkAutoScan.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAutoScan.Location = new System.Drawing.Point(35, 24);
            this.chkAutoScan.Name = "chkAutoScan";
            this.chkAutoScan.Size = new System.Drawing.Size(372, 16);
            this.chkAutoScan.TabIndex = 3;
            this.chkAutoScan.Text = "";
            this.chkAutoScan.UseVisualStyleBackColor = true;
            this.chkAutoScan.CheckedChanged += new System.EventHandler(this.chkAutoScan_CheckedChanged);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(369, 247);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(504, 247);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 4;
            this.button2.Text = "";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // txtKey
            // 
            this.txtKey.Location = new System.Drawing.Point(121, 248);
            this.txtKey.Name = "txtKey";
            this.txtKey.Size = new System.Drawing.Size(158, 21);
            this.txtKey.TabIndex = 91;
            this.txtKey.Text = "";
            this.txtKey.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtKey_KeyDown);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(33, 252);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(89, 12);
            this.label5.TabIndex = 90;
            this.label5.Text = "";
            // 
            // chkRush
            // 
            this.chkRush.AutoSize = true;
            this.chkRush.Checked = true;
            this.chkRush.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRush.Location = new System.Drawing.Point(240, 176);
            this.chkRush.Name = "chkRush";
            this.chkRush.Size = new System.Drawing.Size(72, 16);
            this.chkRush.TabIndex = 3;
            this.chkRush.Text = "";
            this.chkRush.UseVisualStyleBackColor = true;
            // 
            // chkDelight
            // 
            this.chkDelight.AutoSize = true;
            this.chkDelight.Checked = true;
            this.chkDelight.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDelight.Location = new System.Drawing.Point(342, 176);
            this.chkDelight.Name = "chkDelight";
            this.chkDelight.Size = new System.Drawing.Size(120, 16);
            this.chkDelight.TabIndex = 3;
            this.chkDelight.Text = "";
            this.chkDelight.UseVisualStyleBackColor = true;
            // 
            // chkMissions
            // 
            this.chkMissions.AutoSize = true;
            this.chkMissions.Checked = true;
            this.chkMissions.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkMissions.Location = new System.Drawing.Point(33, 176);
            this.chkMissions.Name = "chkMissions";
            this.chkMissions.Size = new System.Drawing.Size(120, 16);
            this.chkMissions.TabIndex = 3;
            this.chkMissions.Text = "";
            this.chkMissions.UseVisualStyleBackColor = true;
            // 
            // chkOrders
            // 
            this.chkOrders.AutoSize = true;
            this.chkOrders.Checked = true;
            this.chkOrders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkOrders.Location = new System.Drawing.Point(487, 176);
            this.chkOrders.Name = "chkOrders";
            this.chkOrders.Size = new System.Drawing.Size(96, 16);
            this.chkOrders.TabIndex = 3;
            this.chkOrders.Text = "";
            this.chkOrders.UseVisualStyleBackColor = true;
            // 
            // chkGoods
            // 
            this.chkGoods.AutoSize = true;
            this.chkGoods.Checked = true;
            this.chkGoods.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkGoods.Location = new System.Drawing.Point(33, 136);
            this.chkGoods.Name = "chkGoods";
            this.chkGoods.Size = new System.Drawing.Size(96, 16);
            this.chkGoods.TabIndex = 3;
            this.chkGoods.Text = "";
            this.chkGoods.UseVisualStyleBackColor = true;
            // 
            // chkBuildShop
            // 
            this.chkBuildShop.AutoSize = true;
            this.chkBuildShop.Checked = true;
            this.chkBuildShop.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBuildShop.Location = new System.Drawing.Point(240, 136);
            this.chkBuildShop.Name = "chkBuildShop";
            this.chkBuildShop.Size = new System.Drawing.Size(108, 16);
            this.chkBuildShop.TabIndex = 3;
            this.chkBuildShop.Text = "";
            this.chkBuildShop.UseVisualStyleBackColor = true;
            // 
            // chkDeliveryUpgrade
            // 
            this.chkDeliveryUpgrade.AutoSize = true;
            this.chkDeliveryUpgrade.Checked = true;
            this.chkDeliveryUpgrade.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDeliveryUpgrade.Location = new System.Drawing.Point(385, 136);
            this.chkDeliveryUpgrade.Name = "chkDeliveryUpgrade";
            this.chkDeliveryUpgrade.Size = new System.Drawing.Size(96, 16);
            this.chkDeliveryUpgrade.TabIndex = 3;
            this.chkDeliveryUpgrade.Text = "";
            this.chkDeliveryUpgrade.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font(this.label2.Font.FontFamily, 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(33, 216);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(70, 12);
            this.label2.TabIndex = 92;
            this.label2.Text = "";
            // 
            // cmbLoginType
            // 
            this.cmbLoginType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLoginType.FormattingEnabled = true;
            this.cmbLoginType.Items.AddRange(new object[] {
            "",
            "",
            ""});
            this.cmbLoginType.Location = new System.Drawing.Point(103, 212);
            this.cmbLoginType.Name = "cmbLoginType";
            this.cmbLoginType.Size = new System.Drawing.Size(121, 20);
            this.cmbLoginType.TabIndex = 93;
            // 
            // label4
            // 
            this.label4.ForeColor = System.Drawing.Color.FromArgb(235, 63, 5);
            this.label4.Location = new System.Drawing.Point(238, 208);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(357, 29);
            this.label4.TabIndex = 94;
            this.label4.Text = "";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(33, 100);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(275, 12);
            this.label6.TabIndex = 0;
            this.label6.Text = "";
            // 
            // numR_Hour
            // 
            this.numR_Hour.Location = new System.Drawing.Point(121, 96);
            this.numR_Hour.Maximum = new decimal(new int[] { 23, 0, 0, 0 });
            this.numR_Hour.Name = "numR_Hour";
            this.numR_Hour.Size = new System.Drawing.Size(36, 21);
            this.numR_Hour.TabIndex = 1;
            // 
            // numR_Minute
            // 
            this.numR_Minute.Location = new System.Drawing.Point(189, 96);
            this.numR_Minute.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.numR_Minute.Name = "numR_Minute";
            this.numR_Minute.Size = new System.Drawing.Size(36, 21);
            this.numR_Minute.TabIndex = 1;
            // 
            // numR_Secend
            // 
            this.numR_Secend.Location = new System.Drawing.Point(254, 96);
            this.numR_Secend.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.numR_Secend.Name = "numR_Secend";
            this.numR_Secend.Size = new System.Drawing.Size(36, 21);
            this.numR_Secend.TabIndex = 1;
            // 
            // numScanWaitMinute
            // 
            this.numScanWaitMinute.Location = new System.Drawing.Point(189, 22);
            this.numScanWaitMinute.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.numScanWaitMinute.Name = "numScanWaitMinute";
            this.numScanWaitMinute.Size = new System.Drawing.Size(36, 21);
            this.numScanWaitMinute.TabIndex = 1;
            // 
            // numScanWaitSecend
            // 
            this.numScanWaitSecend.Location = new System.Drawing.Point(254, 22);
            this.numScanWaitSecend.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.numScanWaitSecend.Name = "numScanWaitSecend";
            this.numScanWaitSecend.Size = new System.Drawing.Size(36, 21);
            this.numScanWaitSecend.TabIndex = 1;
            // 
            // numScanPartNum
            // 
            this.numScanPartNum.Location = new System.Drawing.Point(413, 60);
            this.numScanPartNum.Maximum = new decimal(new int[] { 2000, 0, 0, 0 });
            this.numScanPartNum.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numScanPartNum.Name = "numScanPartNum";
            this.numScanPartNum.Size = new System.Drawing.Size(57, 21);
            this.numScanPartNum.TabIndex = 1;
            this.numScanPartNum.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // chkScanPart
            // 
            this.chkScanPart.AutoSize = true;
            this.chkScanPart.Checked = true;
            this.chkScanPart.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkScanPart.Location = new System.Drawing.Point(342, 62);
            this.chkScanPart.Name = "chkScanPart";
            this.chkScanPart.Size = new System.Drawing.Size(174, 16);
            this.chkScanPart.TabIndex = 3;
            this.chkScanPart.Text = "";
            this.chkScanPart.UseVisualStyleBackColor = true;
            this.chkScanPart.CheckedChanged += new System.EventHandler(this.chkScanPart_CheckedChanged);
            // 
            // numScanWaitHour
            // 
            this.numScanWaitHour.Location = new System.Drawing.Point(121, 22);
            this.numScanWaitHour.Maximum = new decimal(new int[] { 23, 0, 0, 0 });
            this.numScanWaitHour.Name = "numScanWaitHour";
            this.numScanWaitHour.Size = new System.Drawing.Size(36, 21);
            this.numScanWaitHour.TabIndex = 1;
            // 
            // frmSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(626, 294);
            this.Controls.Add(this.numScanPartNum);
            this.Controls.Add(this.numScanWaitMinute);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbLoginType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtKey);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.chkDelight);
            this.Controls.Add(this.chkOrders);
            this.Controls.Add(this.chkDeliveryUpgrade);
            this.Controls.Add(this.chkBuildShop);
            this.Controls.Add(this.chkGoods);
            this.Controls.Add(this.chkMissions);
            this.Controls.Add(this.chkRush);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numR_Secend);
            this.Controls.Add(this.numScanWaitSecend);
            this.Controls.Add(this.numS_Secend);
            this.Controls.Add(this.numR_Minute);
            this.Controls.Add(this.numS_Minute);
            this.Controls.Add(this.numR_Hour);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.numScanWaitHour);
            this.Controls.Add(this.numS_Hour);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkScanPart);
            this.Controls.Add(this.chkAutoScan);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmSet";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "";
            this.Load += new System.EventHandler(this.frmSet_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numS_Hour)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numS_Minute)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numS_Secend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numR_Hour)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numR_Minute)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numR_Secend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScanWaitMinute)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScanWaitSecend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScanPartNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScanWaitHour)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numS_Hour;
        private System.Windows.Forms.NumericUpDown numS_Minute;
        private System.Windows.Forms.NumericUpDown numS_Secend;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkAutoScan;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.TextBox txtKey;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox chkRush;
        private System.Windows.Forms.CheckBox chkDelight;
        private System.Windows.Forms.CheckBox chkMissions;
        private System.Windows.Forms.CheckBox chkOrders;
        private System.Windows.Forms.CheckBox chkGoods;
        private System.Windows.Forms.CheckBox chkBuildShop;
        private System.Windows.Forms.CheckBox chkDeliveryUpgrade;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbLoginType;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown numR_Hour;
        private System.Windows.Forms.NumericUpDown numR_Minute;
        private System.Windows.Forms.NumericUpDown numR_Secend;
        private System.Windows.Forms.NumericUpDown numScanWaitMinute;
        private System.Windows.Forms.NumericUpDown numScanWaitSecend;
        private System.Windows.Forms.NumericUpDown numScanPartNum;
        private System.Windows.Forms.CheckBox chkScanPart;
        private System.Windows.Forms.NumericUpDown numScanWaitHour;
    }
}
