/// <summary>
/// 界面类型 (uiToui); 类型 + 1 为其关闭或子页.
/// </summary>
public class UIManager
{
    public enum UI_TYPE
    {
        MAIN_INTERFACE = 0x4000,
        TEAM_PANEL = 0x4010,
        PERSON_INFO = 0x4020,
        SMALL_ASSISTANT = 0x4030,
    }
}
