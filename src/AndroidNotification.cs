/*
 * Schedules device notifications through SDKApi. Start registers four daily reminders titled with
 * the product name, and the pause flag turns notifications on or off. Quitting replaces one-shot
 * reminders with a single one 450 seconds later. The two static helpers forward a named call to a
 * static method on a Java support class.
 */
using UnityEngine;

public class AndroidNotification : MonoBehaviour {
    private const string SUPPORT_CLASS = "com.brivania.library.SupportClass";

    private string mGame;

	// Use this for initialization
	void Start () {
        mGame = Application.productName;
        SendInit(mGame, "混沌魔王再临人世，各路豪杰已在路上，速来除魔夺宝！", 11, 25);
        SendInit(mGame, "武林争霸即将开启！谁能问鼎武林，技压群雄？", 12, 10);
        SendInit(mGame, "巨额经验，熊熊烈火，快来把酒言欢吧！", 12, 30);
        SendInit(mGame, "皇城争霸即将开启！皇城之巅，谁才是真正王者？", 20, 20);
	}

    private void SendInit(string title, string message, int hour, int minute)
    {
        SDKApi.addNotifyAt(hour, minute, title, message);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // True on pause enables notifications, and false on resume disables them.
        SDKApi.setNotifyEnabled(pauseStatus);
    }
    void OnApplicationQuit()
    {
        AddOfflineExpNotify();
    }

    void AddOfflineExpNotify()
    {
        SDKApi.clearOnceTimeNotify();

        int secs = 450;
        SDKApi.addNotifyAfter(mGame, "经验大餐已经备好，是时候上线领取离线经验啦！", secs);
    }

    public static void U3D_SendToLibrary(string method, params object[] args)
    {
        using (AndroidJavaClass sc = new AndroidJavaClass(SUPPORT_CLASS))
        {
            sc.CallStatic(method, args);
        }
    }

    public static T U3D_GetFromLibrary<T>(string method, params object[] args)
    {
        using (AndroidJavaClass sc = new AndroidJavaClass(SUPPORT_CLASS))
        {
            return sc.CallStatic<T>(method, args);
        }
    }
}
