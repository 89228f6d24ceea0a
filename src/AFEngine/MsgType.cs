namespace AFEngine
{
    // Engine event ids. GAME_MOUSE_BEGIN carries the int input state (11: a touch began).
    public static class MsgType
    {
        public const uint GAME_MOUSE_BEGIN = 4096;
    }
}
