/// <summary>
/// 打开全屏窗口: 菜单名, 子菜单, 参数.
/// </summary>
public class FullShieldWindowMsg
{
    public string menu;
    public object submenu;
    public object param;

    /// <summary>
    /// submenu and param default to null. Open then records an empty submenu and skips the Init
    /// call.
    /// </summary>
    public FullShieldWindowMsg(string menu, object submenu = null, object param = null)
    {
        this.menu = menu;
        this.submenu = submenu;
        this.param = param;
    }
}
