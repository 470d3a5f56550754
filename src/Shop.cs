/*
 * Shop holds one shop's state as plain properties with no validation. The only derived value is
 * delivery, which is computed from deliveryUpgrade. Every other property returns exactly what was
 * last assigned. The type number is what frmMain matches against each lvwShops row's Tag to find
 * that shop's row. The two int arrays stay null until they are assigned, so readers must check
 * them before indexing.
 */
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;

namespace MimeTec.Shoper
{
    public class Shop
    {
        private int _position;
        private bool _isOpen;
        private int _type;
        private string _name;
        private int _level;
        private List<Good> _goods;
        private int _deliveryUpgrade;
        private int _rush;
        private int[] _rushLevels;
        private bool _order;
        private int[] _sizeUpgradeTime;
        private int _buildTime;

        public Shop()
        {
            // The goods list is created here so that a new Shop never has a null list, unless the
            // setter later assigns null.
            this._goods = new List<Good>();
        }

        public int position
        {
            get { return this._position; }
            set { this._position = value; }
        }

        public bool isOpen
        {
            get { return this._isOpen; }
            set { this._isOpen = value; }
        }

        public int type
        {
            get { return this._type; }
            set { this._type = value; }
        }

        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        public int level
        {
            get { return this._level; }
            set { this._level = value; }
        }

        public List<Good> goods
        {
            get { return this._goods; }
            set { this._goods = value; }
        }

        /// <summary>
        /// 配送员升级级别，实际级别是+1
        /// </summary>
        public int deliveryUpgrade
        {
            get { return this._deliveryUpgrade; }
            set { this._deliveryUpgrade = value; }
        }

        /// <summary>
        /// 配送员数量
        /// </summary>
        public int delivery
        {
            // Two per upgrade step, counting from a base of one: deliveryUpgrade 0 gives 2 and
            // deliveryUpgrade 2 gives 6.
            get { return 2 * (this.deliveryUpgrade + 1); }
        }

        public int rush
        {
            get { return this._rush; }
            set { this._rush = value; }
        }

        public int[] rushLevels
        {
            get { return this._rushLevels; }
            set { this._rushLevels = value; }
        }

        public bool order
        {
            get { return this._order; }
            set { this._order = value; }
        }

        public int[] sizeUpgradeTime
        {
            get { return this._sizeUpgradeTime; }
            set { this._sizeUpgradeTime = value; }
        }

        public int buildTime
        {
            get { return this._buildTime; }
            set { this._buildTime = value; }
        }
    }
}
