/*
 * Fixed texts for loading progress, load errors and the hotkey tip; because they are const
 * strings, their values are copied into each calling assembly when it is compiled.
 */
namespace MimeTec.Shoper
{
    /// <summary>
    /// 载入帐号时显示的提示
    /// </summary>
    public static class Constant
    {
        public const string WrongData = "服务器返回的数据有误，请重新登录。";
        public const string LoadData = "正在载入数据...";
        public const string LoadCollect = "正在载入收藏品...";
        public const string LoadShop = "正在载入餐厅...";
        public const string LoadFriend = "正在载入好友...";
        public const string RefreshFriends = "正在刷新好友列表...";
        public const string DataError = "载入数据失败，服务器可能繁忙，请稍后再试。";
        public const string LoadException = "载入数据时出现异常：";
        public const string ScanTipWithHotKey = "按快捷键显示或隐藏窗口：";
    }
}
