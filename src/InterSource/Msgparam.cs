namespace InterSource
{
    // A UI message for UIMsgReceive.uiToui: its type, the window it comes from, and a payload.
    public class Msgparam
    {
        public int msgType;
        public int msgDirection;
        public object param;

        public Msgparam() { }
        public Msgparam(int msgType, int msgDirection) { this.msgType = msgType; this.msgDirection = msgDirection; }
        public Msgparam(int msgType, object param) { this.msgType = msgType; this.param = param; }
        public Msgparam(int msgType, int msgDirection, object param) { this.msgType = msgType; this.msgDirection = msgDirection; this.param = param; }
    }
}
