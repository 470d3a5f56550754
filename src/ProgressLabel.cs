/*
 * A label that paints its own background as a bar; every property setter invalidates the control,
 * so the next paint shows the new value or colour.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MimeTec.Shoper
{
    /// <summary>
    /// 进度标签：按 Value/MaxValue 的比例以 ValueColor 填充，其余部分为 BgColor，文字在上
    /// </summary>
    public class ProgressLabel : Label
    {
        private int _value;
        private int _maxValue = 100;
        private Color _bgColor = Color.Maroon;
        private Color _valueColor = Color.Orange;

        public int Value
        {
            get { return this._value; }
            set { this._value = value; this.Invalidate(); }
        }

        public int MaxValue
        {
            get { return this._maxValue; }
            set { this._maxValue = value; this.Invalidate(); }
        }

        public Color BgColor
        {
            get { return this._bgColor; }
            set { this._bgColor = value; this.Invalidate(); }
        }

        public Color ValueColor
        {
            get { return this._valueColor; }
            set { this._valueColor = value; this.Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // base.OnPaint is not called, so Label's own drawing and any Paint event handlers are
            // skipped; the text is drawn last instead.
            e.Graphics.Clear(this._bgColor);
            // A MaxValue of zero or less avoids dividing by zero, and a Value of zero or less
            // shows only BgColor.
            if (this._maxValue > 0 && this._value > 0)
            {
                // Integer math with the multiplication first: width 200, Value 30, MaxValue 100
                // gives 60, and Value 150 is clamped to 100, giving the full 200.
                int width = this.ClientSize.Width * System.Math.Min(this._value, this._maxValue) / this._maxValue;
                using (SolidBrush brush = new SolidBrush(this._valueColor))
                {
                    e.Graphics.FillRectangle(brush, 0, 0, width, this.ClientSize.Height);
                }
            }
            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, this.ClientRectangle, this.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
