/*
 * Imports the Windows calls that register and release a system-wide hotkey for a window handle. It
 * also describes one hotkey as a modifier bit mask plus a key code, which ToString renders for
 * display.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MimeTec.Shoper
{
    /// <summary>
    /// 注册全局快捷键
    /// </summary>
    public static class HotKeyHelper
    {
        [DllImport("user32.dll")]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, int modi, int key);

        [DllImport("user32.dll")]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// 快捷键：modi 为 Alt=1、Ctrl=2、Shift=4 之和，key 为键值
        /// </summary>
        public class HotKey
        {
            public int modi;
            public int key;

            public override string ToString()
            {
                string str = "";
                if ((modi & 0x0001) != 0) str += "Alt + ";
                if ((modi & 0x0002) != 0) str += "Ctrl + ";
                if ((modi & 0x0004) != 0) str += "Shift + ";
                // With key 0 only the modifiers show, so modi 3 gives "Alt + Ctrl + "; modi 6 with
                // key 70 gives "Ctrl + Shift + F".
                if (key != 0) str += ((Keys)key).ToString();
                return str;
            }
        }
    }
}
