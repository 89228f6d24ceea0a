/*
 * Keeps task text by id and whether the left panel shows tasks; TaskButtonClick switches it back
 * to tasks and, while the team view is showing, sends one message through Global.uiMsgReceive.
 */
using System.Collections.Generic;

/// <summary>
/// 任务数据(由任务 xml 解析)及左侧任务/组队切换.
/// </summary>
public class XmlDataParse
{
    public static bool BeginPickUp = false;
    public static bool mIsFirstOpenTask = true;
    public Dictionary<int, string> mTaskData = new Dictionary<int, string>();
    public bool mShowTask = true;

    public void CleanData()
    {
        mTaskData.Clear();
    }

    //左侧面板切回任务页
    public void TaskButtonClick()
    {
        mShowTask = true;
        if (Team.IsShowingTeam())
        {
            InterSource.Msgparam param = new InterSource.Msgparam();
            param.msgType = (int)UIManager.UI_TYPE.TEAM_PANEL + 1;
            Global.uiMsgReceive.uiToui(param);
        }
    }
}
