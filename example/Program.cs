using System;
using UnityEngine;

// The host's part: builds the scene, starts the server stand-in with the script given on the command
// line, presses enter, opens the fund window, buys the first offer and prints what the widgets show.
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: dotnet run --project example -- <server script>");
            return 2;
        }
        UIMsgReceive ui = Scene.Load(args[0]);
        Scene.StepUntil(() => false, 0.5); // the login screen is up a moment: the event schedule loads
        if (!Scene.Enter()) return Fail("no character from the server");
        InterMsg.InterGhost me = Global.mInterClient.mMainCharacter;
        Console.WriteLine("connected to 127.0.0.1:" + Scene.Server.Port + " as " + me.mName + " Lv." + me.mLevel);

        JiJin win = Scene.Open<JiJin>("基金", 9);
        if (win == null) return Fail("the fund window did not open");
        if (!Scene.StepUntil(() => win.mLab[0].text != string.Empty)) return Fail("no fund data");
        Print("fund window", win);

        // Buy the first offer: its button calls GouMai1.
        win.gameObject.SendMessage("GouMai1", null);
        if (!Scene.Received("IconTalk\tfoundation\t\t" + win.BTMsg[0])) return Fail("no purchase request");
        Scene.StepUntil(() => !win.E[0].activeSelf, 2);
        Print("after GouMai1", win);
        EngineHost.Run(1f);
        Console.WriteLine("HUD: " + ui.leftTopController.Level.text + ", event button " + (ui._HDTSController.HDTSButton.activeSelf ? "shown " + ui._HDTSController.TimeCountLabel.text : "hidden"));

        Console.WriteLine("server received:");
        foreach (string line in Scene.Server.Received) Console.WriteLine("  " + line.Replace("\t", "\\t"));
        Global.mInterClient.DestroyTheEnd();
        Scene.Server.Dispose();
        return 0;
    }

    static void Print(string title, JiJin win)
    {
        Console.WriteLine(title + ":");
        for (int i = 0; i < 3; i++)
        {
            Console.WriteLine(string.Format("  offer {0}: price {1}, return {2}, {3}, key {4}, state {5}",
                i + 1, win.mLab[i * 3].text, win.mLab[i * 3 + 1].text, win.mLab[i * 3 + 2].text, win.BTMsg[i],
                win.E[i].activeSelf ? "E (buyable)" : win.D[i].activeSelf ? "D (bought)" : "-"));
        }
    }

    static int Fail(string why)
    {
        Console.WriteLine("failed: " + why + "; server received: " + string.Join(" | ", Scene.Server.Received));
        return 1;
    }
}
