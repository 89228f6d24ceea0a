using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

// The host's part: the scene as the engine would load it (objects built with the engine stand-in's
// prefab-like builder), the server stand-in on loopback, and the frame loop.
public static class Scene
{
    public static GameServerStandIn Server;
    public static UIMsgReceive UI;

    /// <summary>Resets the engine, starts the server with the script file and builds the scene.</summary>
    public static UIMsgReceive Load(string script)
    {
        if (Global.mInterClient != null) Global.mInterClient.DestroyTheEnd();
        if (Server != null) Server.Dispose();
        Global.mInterClient = null;
        EngineHost.Reset();
        SupportClass.Install();
        Server = new GameServerStandIn(script);
        Server.Start();
        StaticData.ServerPort = Server.Port;

        UI = EngineHost.Build<UIMsgReceive>("UI Root", 6);
        UI.m_Recieve.gameObject.name = "AF_Recieve";
        // Scene parts the code finds by name or component rather than by a field.
        GameObject cam = new GameObject("UI Camera");
        cam.AddComponent<Camera>();
        cam.AddComponent<UICamera>();
        UI._tenLoopSound.AddComponent<AudioSource>();
        UI._HDTSController.HDTSButton.SetActive(false);
        UI.JiaZai.AddComponent<UIPanel>();
        UI.loadController.gameObject.AddComponent<UIPanel>();
        UI.leftTopController.mLeftTopBG2.alpha = 0;
        new GameObject("2_ShouFang").transform.parent = UI.LeftTaskPanel.transform.parent;
        foreach (string n in new[] { "newvipLevel1", "newvipLevel2" })
        {
            GameObject g = new GameObject(n);
            g.AddComponent<UISprite>();
            g.transform.parent = UI.leftTopController.NewVipButtonBg.transform;
        }
        EngineHost.Build<EquipUtilHelper>("EquipUtilHelper");
        EngineHost.Build<NetLoad>("NetLoad");
        return UI;
    }

    /// <summary>Presses the login screen's enter button and waits for the character.</summary>
    public static bool Enter()
    {
        EngineHost.Step();
        EngineHost.Click(UI._LoginController.mEnterButton);
        return StepUntil(() => Global.mInterClient.mMainCharacter.mLevel > 0 && DisplayMap.mTarget != null);
    }

    /// <summary>Registers the window T as the prefab of a full-screen menu and opens it as the HUD does (uiToui type 1).</summary>
    public static T Open<T>(string menu, int listCount = 6) where T : Component
    {
        T win = EngineHost.Build<T>(menu, listCount, true);
        // The scene's receiver, wired as the host would; the builder's own stays off.
        foreach (System.Reflection.FieldInfo f in typeof(T).GetFields())
            if (f.FieldType == typeof(UIMsgReceive)) { ((UIMsgReceive)f.GetValue(win)).gameObject.SetActive(false); f.SetValue(win, UI); }
        EngineHost.RegisterPrefab("FullShield/" + menu, win.gameObject);
        UI.uiToui(new InterSource.Msgparam(1, new FullShieldWindowMsg(menu)));
        GameObject go = GameObject.Find(menu);
        return go == null ? null : go.GetComponent<T>();
    }

    /// <summary>Steps frames (with a little real time for the network) until done or the time runs out.</summary>
    public static bool StepUntil(Func<bool> done, double seconds = 5)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (!done())
        {
            if (sw.Elapsed.TotalSeconds > seconds) return false;
            EngineHost.Step();
            Thread.Sleep(5);
        }
        EngineHost.Step();
        return true;
    }

    /// <summary>Waits until the server stand-in has received the line.</summary>
    public static bool Received(string line)
    {
        return StepUntil(() => Array.IndexOf(Server.Received, line) >= 0);
    }
}
