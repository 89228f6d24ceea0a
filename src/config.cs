#pragma warning disable CS8981
// Build settings.
public static class config
{
    // The reviewed-release layout (moves QWFW's portrait).
    public static bool SongShen = false;
}
