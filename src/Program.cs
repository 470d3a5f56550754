/*
 * Starts the program and holds what every part of it shares: the main window, the HTTP helper
 * that posts form bodies to the game's bridge, the two text conversions the requests and replies
 * go through, and the message boxes.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MimeTec.Shoper
{
    static class Program
    {
        /// <summary>
        /// 程序创建的主窗口，UpdateDataInfo 等类经它更新界面
        /// </summary>
        public static frmMain MainForm;

        public static HttpHelper httpHelper = new HttpHelper();

        /// <summary>
        /// 应用程序的主入口点。命令行由登录器传入：uid sessionkey [QQ]
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Err("请从登录器启动：Shoper.exe uid sessionkey [QQ]");
                return;
            }
            GameVars.uid = Convert.ToInt32(args[0]);
            GameVars.sessionkey = args[1];
            User.uid = GameVars.uid;
            User.QQ = args.Length > 2 ? Convert.ToInt64(args[2]) : GameVars.uid;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
        }

        /// <summary>
        /// 将 JSON 放入表单：非 ASCII 字符及表单保留字符转为 %XX 形式的 UTF-8
        /// </summary>
        public static string WordToUTF8(string str)
        {
            return Uri.EscapeDataString(str);
        }

        /// <summary>
        /// 将 \uXXXX 形式的转义还原为字符
        /// </summary>
        public static string HexToUnicode(string str)
        {
            return Regex.Replace(str, @"\\u([0-9a-fA-F]{4})", delegate(Match m)
            {
                return ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString();
            });
        }

        public static void Err(string msg)
        {
            MessageBox.Show(msg, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void Alert(string msg)
        {
            MessageBox.Show(msg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    public class HttpHelper
    {
        /// <summary>
        /// 以表单方式 POST 到 url，返回应答文本
        /// </summary>
        public string GetHtmls(string url, string post, bool isPost)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = isPost ? "POST" : "GET";
            if (isPost)
            {
                byte[] body = Encoding.UTF8.GetBytes(post);
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
