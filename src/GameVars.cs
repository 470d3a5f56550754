/*
 * The session the login launcher hands over (uid and session key, from the command line), the
 * secret the game's init reply adds, and the bridge addresses and game version from the
 * program's settings.
 */
using System.Configuration;

namespace MimeTec.Shoper
{
    public static class GameVars
    {
        public static string bridgeUrl = ConfigurationManager.AppSettings["bridgeUrl"];
        public static string bridgeUrl2 = ConfigurationManager.AppSettings["bridgeUrl2"];
        public static string adUrl = ConfigurationManager.AppSettings["adUrl"];
        public static string version = ConfigurationManager.AppSettings["version"];
        public static string secret;
        public static string sessionkey;
        public static int uid;
    }

    /// <summary>
    /// 当前帐号
    /// </summary>
    public static class User
    {
        public static long QQ;
        public static string name;
        public static string rank;
        public static int uid;
    }
}
