/*
 * Drives the game client's UI message receiver through scripted sessions and a stepped scene, then
 * checks the activity-time button, daily and one-off reminders, reconnect handling, the delayed
 * session-closed tip and assorted receiver helpers. Each test loads a script that yields the
 * receiver, waits for the scene or a condition, and then asserts on UI state. The schedule tests
 * temporarily repoint the static content URL and save path at a temp tree and restore them in a
 * finally block. The reflected loaded flag is polled before entering the scene so schedule data is
 * in place first.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

public class SystemTests
{
    // HDTS reads server time as local time from this epoch.
    static readonly DateTime Epoch = new DateTime(1970, 1, 1).ToLocalTime();
    /// <summary>
    /// Reads a private instance flag by reflection; if the field is renamed, GetField returns null
    /// and the polls that use it throw instead of waiting.
    /// </summary>
    static readonly FieldInfo Loaded = typeof(HDTSController).GetField("LoadXmlDown", BindingFlags.NonPublic | BindingFlags.Instance);

    [Fact]
    public void EventButtonCountsDownOpensDetailsAndClears()
    {
        // Replaces the fixed number in the shared script with seconds from the local epoch to
        // 11:30, so the countdown below is computed against that scripted moment.
        UIMsgReceive ui = Scripts.Load(HudTests.Me.Replace("1767267000", "" + (long)(new DateTime(2026, 1, 1, 11, 30, 0) - Epoch).TotalSeconds));
        HDTSController hd = ui._HDTSController;
        Assert.True(Scene.StepUntil(() => (bool)Loaded.GetValue(hd)));
        Assert.True(Scene.Enter());
        // 24:59 is 25 minutes less one second, so this waits until the countdown has ticked at
        // least once from its starting value.
        Assert.True(Scene.StepUntil(() => hd.TimeCountLabel.text == "24:59"));
        Assert.True(hd.HDTSButton.activeSelf);
        Assert.True(ui.hdtsPanel.activeSelf);
        // Hides the panel first so the click's reopening is what the next assertion observes.
        ui.hdtsPanel.SetActive(false);
        hd.SendMessage("HDTSButton_Click", null);
        Assert.True(ui.hdtsPanel.activeSelf);
        Assert.Equal("混沌魔王再临人世，击杀魔王夺取宝物。", ui.hdtsDesp.text);
        Assert.Equal("经验,元宝", ui.hdtsDrop.text);
        // Closing must both hide the button and blank the label.
        hd.ClearClose();
        Assert.False(hd.HDTSButton.activeSelf);
        Assert.Equal("", hd.TimeCountLabel.text);
    }

    /// <summary>
    /// Columns are version, pre-cached, hour, minute, level, reborn, war state and expected label;
    /// the label is the time left to the window's end, e.g. 12:15 − 11:10 = 65:00 and 12:15 − 10:45
    /// = 90:00.
    /// </summary>
    [Theory]
    [InlineData("10", false, 11, 10, 52, 0, 0, "65:00")] // downloaded and cached; middle hour of 10:30-12:15
    [InlineData("9", true, 10, 45, 52, 0, 0, "90:00")]   // cached copy, no download; start hour
    [InlineData("10", false, 12, 20, 52, 0, 0, "")]      // outside the downloaded windows (inside a bundled one)
    [InlineData("9", false, 12, 15, 45, 0, 0, "")]       // bundled: below Lv.50
    [InlineData("9", false, 12, 15, 45, 1, 0, "15:00")]  // bundled: reborn passes the level gate
    [InlineData("9", false, 20, 50, 70, 0, 0, "")]       // bundled: event 3 needs war state 1
    [InlineData("9", false, 21, 10, 70, 0, 1, "10:00")]  // bundled: end hour of 20:20-21:20
    public void EventButtonFollowsScheduleSourceTimeLevelAndWarState(string version, bool cached, int h, int m, int lv, int reborn, int war, string label)
    {
        // The static URL and save path are shared with other tests, so their values are kept here
        // for the finally block.
        string dir = Directory.CreateTempSubdirectory().FullName, url = StaticData.MAINURL, save = StaticData.SavePath;
        // Item 4 has no time window; item 5 carries the 1030-1215 window that the downloaded rows
        // test against.
        byte[] xml = Encoding.UTF8.GetBytes("<xml><item><hdtsid>4</hdtsid></item><item><hdtsid>5</hdtsid><hdtstime>1030-1215</hdtstime><position>龙城_1_2_0_使者</position>" +
            "<level>Lv.30</level><reward>经验</reward><desp>五</desp></item></xml>");
        // The last assertion expects the cache file only when this version is "10" or a copy was
        // pre-cached, so "9" must not trigger a download.
        Global.WriteBytes(dir + "/content/data/xml/TesewanfaXml/activityversion.inf", Encoding.UTF8.GetBytes(version));
        Global.WriteBytes(dir + "/content/data/xml/TesewanfaXml/rchd.xml", xml);
        if (cached) Global.WriteBytes(dir + "/save/cache1/data/xml/TesewanfaXml/rchd.xml", xml);
        StaticData.MAINURL = "file://" + dir + "/content/";
        StaticData.SavePath = dir + "/save";
        try
        {
            // Seconds from the local epoch, matching how the controller reads server time.
            long t = (long)(new DateTime(2026, 1, 1, h, m, 0) - Epoch).TotalSeconds;
            // Script lines are connect, tab-separated character fields, client war state and map.
            UIMsgReceive ui = Scripts.Load("connect\nchar\tmName=a\tmJob=100\tmLevel=" + lv + "\tmRebornLevel=" + reborn + "\tmLoadtime=" + t +
                "\nclient\tmWarState=" + war + "\nmap\tm1\n");
            Assert.True(Scene.StepUntil(() => (bool)Loaded.GetValue(ui._HDTSController)));
            Assert.True(Scene.Enter());
            // Under a second of play, so the label still shows the whole-minute value it started
            // with.
            EngineHost.Run(0.2f);
            Assert.Equal(label, ui._HDTSController.TimeCountLabel.text);
            // The button is visible exactly when a countdown is shown.
            Assert.Equal(label != "", ui._HDTSController.HDTSButton.activeSelf);
            Assert.Equal(version == "10" || cached, File.Exists(dir + "/save/cache1/data/xml/TesewanfaXml/rchd.xml"));
        }
        finally
        {
            StaticData.MAINURL = url;
            StaticData.SavePath = save;
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void RemindersScheduledAtStartEnabledWhilePausedOfflineOneAfterQuit()
    {
        Scripts.Load(Scripts.Connect);
        EngineHost.Build<AndroidNotification>("AndroidNotification");
        EngineHost.Step();
        // Four daily reminders, in this order, each titled with the product name.
        Assert.Equal(new[] { "11:25", "12:10", "12:30", "20:20" }, SupportClass.Daily.Select(r => r.Hour + ":" + r.Minute));
        Assert.All(SupportClass.Daily, r => Assert.Equal(Application.productName, r.Title));
        // Pausing enables reminders and resuming disables them again.
        EngineHost.Pause(true);
        Assert.True(SupportClass.Enabled);
        EngineHost.Pause(false);
        Assert.False(SupportClass.Enabled);
        EngineHost.Quit();
        // Quitting twice still leaves one one-off reminder, 450 seconds out.
        EngineHost.Quit();
        Assert.Equal(450, Assert.Single(SupportClass.Once).Secs);
        // The clear call must empty the one-off list.
        AndroidNotification.U3D_GetFromLibrary<object>("clearOnceTimeNotify");
        Assert.Empty(SupportClass.Once);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LostConnectionReconnectsOnValidSessionElseShowsNoNetworkPrompt(bool valid)
    {
        UIMsgReceive ui = Scripts.Load(HudTests.Me);
        // Supplies the prefab the receiver instantiates when the session is not valid.
        EngineHost.RegisterPrefab("UI/NoNetworkTips", EngineHost.Build<UILabel>("NoNetworkTips", 1, true).gameObject);
        Assert.True(Scene.Enter());
        // Opens a panel and seeds activity and function-level state that a lost connection must
        // clear.
        Scene.Open<HelpPanel>("帮助");
        ui.mActivityNum[3] = 1;
        ui.FunctionLevel.Add(10);
        SupportClass.SessionValid = valid;
        Scene.Server.DropClients();
        // Waits for the second connection and, for a valid session, the rebuilt target.
        Assert.True(Scene.StepUntil(() => Scene.Server.Connections == 2 && (!valid || DisplayMap.mTarget != null)));
        // One more step so UI changes that follow the reconnect have been applied.
        EngineHost.Step();
        Assert.Equal(valid, DisplayMap.mTarget != null);
        Assert.Equal(valid, ui.leftTopController.gameObject.activeSelf);
        Assert.Equal(valid, ui._LoginController.mCheckNet);
        GameObject tips = GameObject.Find("NoNetworkTips");
        Assert.Equal(!valid, tips != null);
        if (!valid) Assert.Equal("网络连接已断开，请重新登录", tips.GetComponent<UILabel>().text);
        // Whatever the session state, the help panel is closed and both collections are emptied.
        Assert.False(ui.fullShiledMgr.isOpen("帮助", null));
        Assert.Empty(ui.mActivityNum);
        Assert.Empty(ui.FunctionLevel);
    }

    [Fact]
    public void SessionClosedShowsItsTipASecondLater()
    {
        UIMsgReceive ui = Scripts.Load(HudTests.Me);
        Assert.True(Scene.Enter());
        float sent = Time.time;
        Scene.Server.Send("closed\t账号在别处登录");
        Assert.True(Scene.StepUntil(() => ui._LoginController.mAuthenTips.activeSelf));
        // The tip must not appear until at least one second after the server message.
        Assert.True(Time.time - sent >= 1f);
        Assert.Equal("账号在别处登录", ui._LoginController.tipsText.text);
    }

    [Fact]
    public void ReceiverHelpersShowHideLayerRefreshAndTrim()
    {
        UIMsgReceive ui = Scripts.Load(HudTests.Me);
        Assert.True(Scene.Enter());
        UIPanel bar = ui.loadController.GetComponent<UIPanel>();
        ui.ShowLoadingBar(0, 7);
        Assert.True(ui.loadController.gameObject.activeSelf);
        Assert.Equal(7, bar.depth);
        // Render queue follows depth: 3000 + 7 = 3007.
        Assert.Equal(3007, bar.startingRenderQueue);
        // After 1.2 seconds the bar has hidden itself.
        EngineHost.Run(1.2f);
        Assert.False(ui.loadController.gameObject.activeSelf);
        UIPanel ring = ui.JiaZai.GetComponent<UIPanel>();
        ui.ShowLoadingTip(8, new Vector3(1, 2, 0));
        Assert.True(ui.JiaZai.activeSelf);
        Assert.Equal(8, ring.depth);
        ui.HideLoadingTip();
        Assert.False(ui.JiaZai.activeSelf);
        // Hiding the loading ring also resets its position to zero.
        Assert.Equal(Vector3.zero, ui.JiaZai.transform.localPosition);
        ui.ShowLeftTaskPanel(false);
        // The left task panel and the 2_ShouFang child are both hidden.
        Assert.False(ui.LeftTaskPanel.activeSelf || ui.transform.FindChild("2_ShouFang").gameObject.activeSelf);
        ui.mActivityNum[4] = 1;
        ui.mActivityNum[5] = 1;
        ui.mDisposeFlag[4] = 1;
        // With activities 4 and 5 set and 4 flagged, handling 4 clears every dispose flag and
        // leaves the little-map count at 1.
        ui.ActivityNumHangder(4);
        Assert.Empty(ui.mDisposeFlag);
        Assert.Equal("1", ui.littleMap.mActivityNumLabel.text);
        ui.CallGCCollect();
        Assert.True(ui.isGCCollecting);
        // The collecting flag clears itself within 0.3 seconds.
        EngineHost.Run(0.3f);
        Assert.False(ui.isGCCollecting);
        ui.PlaySucceedEffect(new Vector3(3, 4, 0));
        Assert.True(ui.SucceedEffect.activeSelf);
        Assert.Equal(new Vector3(3, 4, 0), ui.SucceedEffect.transform.localPosition);
        ui.SelectOnePlayer(true);
        // Selecting with true sets every cloth flag on the target.
        Assert.All(DisplayMap.mTarget.mClothUseLast, Assert.True);
        Assert.Equal("abcd", ui.RemoveNumber("ab12cd3"));
        Assert.Equal("123", ui.RemoveNotNumber("ab12cd3"));
        // Only trailing digits go, so an all-digit string becomes empty.
        Assert.Equal("ab12cd", ui.RemoveLastNum("ab12cd34"));
        Assert.Equal("", ui.RemoveLastNum("1234"));
    }
}
