/// <summary>
/// 系统消息类型 (uiToui).
/// </summary>
public class SysDefines
{
    /// <summary>
    /// Message types handled by UIMsgReceive.uiToui, starting at 0x3001.
    /// </summary>
    public enum MsgType
    {
        LoadingBar = 0x3001,
        NewPlayerTips = 0x3002,
        CleanHurtEffect = 0x3003,
        SetConnectAgainProc = 0x3004,
    }
}
