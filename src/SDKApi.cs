// The platform SDK's reminder calls, forwarded to the Java support class.
public static class SDKApi
{
    /// <summary>
    /// Schedules a daily-time reminder; the arguments reach the library in this order.
    /// </summary>
    public static void addNotifyAt(int hour, int minute, string title, string msg)
    {
        AndroidNotification.U3D_SendToLibrary("addNotifyAt", hour, minute, title, msg);
    }

    /// <summary>
    /// Here the title and the message come before the delay in seconds.
    /// </summary>
    public static void addNotifyAfter(string title, string msg, int secs)
    {
        AndroidNotification.U3D_SendToLibrary("addNotifyAfter", title, msg, secs);
    }

    public static void setNotifyEnabled(bool enabled)
    {
        AndroidNotification.U3D_SendToLibrary("setNotifyEnabled", enabled);
    }

    public static void clearOnceTimeNotify()
    {
        AndroidNotification.U3D_SendToLibrary("clearOnceTimeNotify");
    }
}
