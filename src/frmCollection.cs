/*
 * frmCollection lists collected items grouped by collection, using a dictionary handed in by the
 * caller that maps an item key to its count. On Load, each key is looked up with
 * XmlParas.GetCollection. That collection's name picks or creates a ListView group. The item's
 * display name comes from the collection's collectables looked up by the same key, and its count
 * fills the second column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MimeTec.Shoper
{
    public class frmCollection : System.Windows.Forms.Form
    {
        private Dictionary<int, int> Collectables;

        public frmCollection(Dictionary<int, int> collectables)
        {
            // Only stored here; the dictionary is read later, in the Load handler.
            this.Collectables = collectables;
            this.InitializeComponent();
        }

        private void frmCollection_Load(object sender, EventArgs e)
        {
            // A null dictionary leaves the list empty and does not throw.
            if (this.Collectables == null)
                return;
            Dictionary<int, int>.Enumerator enumerator = this.Collectables.GetEnumerator();
            while (enumerator.MoveNext())
            {
                int key = enumerator.Current.Key;
                int num = enumerator.Current.Value;
                Collection collection = XmlParas.GetCollection(key);
                // A key that the collections config file does not list is left out of the list.
                if (collection == null || !collection.collectables.ContainsKey(key))
                    continue;
                string name = collection.name;
                // Groups[name] returns null when no group has that key, so each new collection
                // name creates a group once, using the name as both key and header.
                ListViewGroup group = this.lvwCollection.Groups[name];
                if (group == null)
                {
                    group = this.lvwCollection.Groups.Add(name, name);
                }
                // The same key both selects the collection and indexes its collectables.
                ListViewItem listViewItem = new ListViewItem(collection.collectables[key]);
                listViewItem.SubItems.Add(num.ToString());
                listViewItem.Group = group;
                this.lvwCollection.Items.Add(listViewItem);
            }
        }

        private ListView lvwCollection;
        private ColumnHeader colName;
        private ColumnHeader columnHeader2;
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lvwCollection = new System.Windows.Forms.ListView();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            this.lvwCollection.Columns.AddRange(new System.Windows.Forms.ColumnHeader[2]
      {
        this.colName,
        this.columnHeader2
      });
            this.lvwCollection.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvwCollection.Location = new System.Drawing.Point(14, 12);
            this.lvwCollection.Name = "lvwCollection";
            this.lvwCollection.Size = new System.Drawing.Size(285, 429);
            this.lvwCollection.TabIndex = 0;
            this.lvwCollection.UseCompatibleStateImageBehavior = false;
            this.lvwCollection.View = System.Windows.Forms.View.Details;
            this.colName.Text = "名称";
            this.colName.Width = 165;
            this.columnHeader2.Text = "数量";
            this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader2.Width = 70;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(313, 452);
            this.Controls.Add(this.lvwCollection);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmCollection";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "收藏品";
            this.Load += new EventHandler(this.frmCollection_Load);
            this.ResumeLayout(false);
        }
    }
}
