/// <summary>
/// 更新已打开的全屏窗口: 在 menu 窗口上调用 method(param).
/// </summary>
public class FullShieldUpdateMsg
{
    public string menu;
    public string submenu;
    public string method;
    public object param;

    /// <summary>
    /// FullShieldMgr.UpdateWindow sends method by name to the menu's window, with param as its one
    /// argument.
    /// </summary>
    public FullShieldUpdateMsg(string menu, string submenu, string method, object param)
    {
        this.menu = menu;
        this.submenu = submenu;
        this.method = method;
        this.param = param;
    }
}
