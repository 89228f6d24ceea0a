using System;

// Settings of the client: the game server's address, the content server and the local save folder.
public static class StaticData
{
    public static string ServerHost = "127.0.0.1";
    public static int ServerPort = 7100;
    // The content server (icons data/i/N.png, data/xml/...): the folder stubs/content, copied beside the program.
    public static string MAINURL = "file://" + AppContext.BaseDirectory + "content/";
    public static string SavePath = AppContext.BaseDirectory + "save";
}
