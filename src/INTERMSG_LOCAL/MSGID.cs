namespace INTERMSG_LOCAL
{
    // Server message ids dispatched through AFEngine.MsgDispatch.
    public enum MSGID : uint
    {
        WND_NPCTALK = 3328,
    }
}
