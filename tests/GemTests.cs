/*
 * Tests the window opened as 宝石镶嵌 (XiangQian) and a rank row's clicks against a scripted server.
 * Open loads one shared world for every gem test: items -1 and -2, items 7 and 3, and gem item 5,
 * whose mZipNum each test picks. It then opens the window and gives its objects the components the
 * tests read. Tests act through calls, clicks and sent messages, then either wait with
 * Scene.StepUntil for a reply or check what the server received.
 */
using System;
using UnityEngine;
using Xunit;

public class GemTests
{
    const string Max = "2147483647";

    static XiangQian Open(int zip, string script)
    {
        Scripts.Load(Scripts.Connect + "char\tmGemStone=5\nclient\tmGemStoneMaxLevel=8\n" +
            "item\t-1\tmTypeID=10001\tmUpgradeCount=3\nitem\t-2\tmTypeID=10002\tmStone1=18001\nitem\t7\tmTypeID=10001\nitem\t3\tmTypeID=10002\n" +
            "item\t5\tmTypeID=18001\tmZipNum=" + zip + "\nitemdef\t10001\tmName=剑\tmIconID=1001\tmQuality=3\tmHoldType=1\n" +
            "itemdef\t10002\tmName=盔\tmIconID=1002\tmQuality=5\tmHoldType=2\nitemdef\t18001\tmName=红宝石\tmIconID=1003\tmQuality=1\n\n" + script);
        Assert.True(Scene.Enter());
        Assert.True(Scene.StepUntil(() => Global.mInterClient.mItemDesp2.ContainsKey(18001)));
        // Cleared so that an alert assert sees only what the test itself caused.
        Global.mAlertText = "";
        XiangQian win = Scene.Open<XiangQian>("宝石镶嵌", 4);
        win.ZhuangBeiPrefab = EngineHost.Build<XQZhuangBei>("row", 1, true).gameObject;
        win.ZhuangBeiPrefab.AddComponent<UIButton>();
        win.ZhuangBei.gameObject.AddComponent<UIPanel>();
        win.btnBody.AddComponent<UISprite>();
        win.btnBag.AddComponent<UISprite>();
        win.gameObject.AddComponent<AudioSource>();
        win.gameObject.AddComponent<UIPanel>();
        win.SuccessEffect.AddComponent<RotaryButtonRing>();
        // With a sprite as foreground, setting the scroll bar's value also sets that sprite's
        // fill, because UIProgressBar fills only a UIBasicSprite.
        win.mScrollBar.foregroundWidget = win.mScrollBar.gameObject.AddComponent<UISprite>();
        EngineHost.Step();
        return win;
    }

    static string[] Rows(XiangQian win)
    {
        // Steps one frame, then reports each row as name@localY; the five expected rows fall 122
        // apart, from 205 down to -283.
        EngineHost.Step();
        return Array.ConvertAll(win.ZhuangBei.GetComponentsInChildren<XQZhuangBei>(), r => r.name + "@" + r.transform.localPosition.y);
    }

    [Fact]
    public void GemInlayListsWornGearAndInlaysTheChosenGem()
    {
        // The inlay reply gives item -1 the stone 18001 and sends npctalk 49 1 10?, after which
        // the success alert is expected.
        XiangQian win = Open(1, "on IconTalk\tgemstoneInlay\t\t102\nnpctalk\t49\t101\t1?\n\n" +
            "on DoGemStoneInlay\t5\t" + Max + "\t" + Max + "\t" + Max + "\t-1\nitem\t-1\tmStone1=18001\nnpctalk\t49\t1\t10?\n");
        Assert.True(Scene.StepUntil(() => win.FashionIcon.spriteName == "stoneAtt" && win.EquipTex.mainTexture != null));
        Assert.Equal(new[] { "0_盔@205", "1_剑@83", "empty@-39", "empty@-161", "empty@-283" }, Rows(win));
        Assert.Equal("盔", win.SelectedEquipName.text);
        Assert.Equal("红宝石", win.Gems[0].mGemName.text);
        Assert.Equal("status5", win.LevelState.spriteName);
        Assert.StartsWith("Red", win.EquipEffect.spriteName);
        XQZhuangBei sword = win.ZhuangBei.GetComponentsInChildren<XQZhuangBei>()[1];
        Assert.Equal("shenshang", sword.mState.spriteName);
        EngineHost.Click(sword.gameObject);
        Assert.Equal("剑", win.SelectedEquipName.text);
        // +3 comes from mUpgradeCount=3 on item -1; hole 0 is empty because only item -2 started
        // with mStone1=18001.
        Assert.Equal("+3", win.SelectedEquipUpgrade.text);
        Assert.Equal("", win.Gems[0].mGemName.text);
        win.SelectGemToHole(0, 18001);
        // The script answers only the exact line with 5 in hole 0, int.MaxValue in the other three
        // holes and -1 last, so the alert comes only if that line was sent.
        win.gameObject.SendMessage("InlayButtonClick", null);
        Assert.True(Scene.StepUntil(() => Global.mAlertText == "镶嵌宝石成功"));
        Assert.Equal(18001, win.Gems[0].mStone);
        Assert.Equal(3010, win.GetComponentsInChildren<RotaryButtonRing>()[1].mRenderQueue);
    }

    [Theory]
    [InlineData(2, "5")]
    [InlineData(1, Max)]
    public void GemInlayUsesUpTheStack(int zip, string second)
    {
        XiangQian win = Open(zip, "");
        win.SelectGemToHole(0, 18001);
        win.SelectGemToHole(1, 18001);
        win.gameObject.SendMessage("InlayButtonClick", null);
        Assert.True(Scene.Received("DoGemStoneInlay\t5\t" + second + "\t" + Max + "\t" + Max + "\t-2"));
    }

    [Fact]
    public void GemInlayWithoutGemsAlertsAndSendsNothing()
    {
        XiangQian win = Open(1, "");
        win.gameObject.SendMessage("InlayButtonClick", null);
        Assert.Equal("请先正确放入宝石", Global.mAlertText);
        Assert.DoesNotContain(Scene.Server.Received, l => l.StartsWith("DoGemStoneInlay"));
    }

    [Fact]
    public void GemBagListIsSortedAndPaddedToFiveRows()
    {
        XiangQian win = Open(1, "");
        EngineHost.Click(win.btnBag);
        Assert.Equal(new[] { "0_盔@205", "1_剑@83", "empty@-39", "empty@-161", "empty@-283" }, Rows(win));
        Assert.Equal("beibao", win.ZhuangBei.GetComponentsInChildren<XQZhuangBei>()[0].mState.spriteName);
        Assert.Equal("xuanzhong", win.btnBag.GetComponent<UISprite>().spriteName);
    }

    [Theory]
    [InlineData(2, "10?", "摘取宝石成功")]
    [InlineData(1, "11?", "")]
    public void GemRepliesRefreshAndAlertOnSuccess(int talk, string code, string alert)
    {
        XiangQian win = Open(1, "on IconTalk\tgemstoneInlay\t\t102\nitem\t-2\tmStone1=0\nnpctalk\t49\t" + talk + "\t" + code + "\nchar\tmGameMoney=7\n");
        // Waits on the reply's last line, money 7, as the sign that the reply has been applied.
        Assert.True(Scene.StepUntil(() => Global.mInterClient.mMainCharacter.mGameMoney == 7));
        Assert.Equal(0, win.Gems[0].mStone);
        Assert.Equal("", win.Gems[0].mGemName.text);
        // The alert depends on both numbers: 1 with 10 gave the inlay alert in the first test, 2
        // with 10 gives this one, and 1 with 11 gives none.
        Assert.Equal(alert, Global.mAlertText);
    }

    [Fact]
    public void GemStatusPanelsHelpAndTipOpen()
    {
        XiangQian win = Open(1, "on IconTalk\tgemstoneInlay\t\t101\nnpctalk\t49\t100\t攻击+10?\n");
        win.ClickStatus();
        EngineHost.Step();
        XiangQianDisplayItem[] levels = win.displayPanelTransform.GetComponentsInChildren<XiangQianDisplayItem>();
        // After the progress entry the levels run from 6 to 8, matching mGemStone=5 and
        // mGemStoneMaxLevel=8 from Open.
        Assert.Equal(new[] { "当前进度", "全身6", "全身7", "全身8" }, Array.ConvertAll(levels, i => i.label.text));
        Assert.Equal(354, win.displayPanelTransform.GetComponentsInChildren<XiangQianDisplayPanel>()[0].bg.height);
        win.ClickAttStatus();
        EngineHost.Step();
        // The first ClickAttStatus closes the open status panel, and the second opens the
        // attribute panel.
        Assert.Empty(win.displayPanelTransform.GetComponentsInChildren<XiangQianDisplayPanel>());
        win.ClickAttStatus();
        XiangQianDisplayPanelAtt att = win.displayPanelTransform.GetComponentsInChildren<XiangQianDisplayPanelAtt>()[0];
        // The expected text is the reply's last field with its trailing ? dropped.
        Assert.True(Scene.StepUntil(() => att.AttDesc.text == "攻击+10"));
        win.HelpButton();
        Assert.Equal("镶嵌规则", Scene.UI.HelpPanel.mTitle.text);
        win.ItemClick();
        Assert.Equal("盔", Scene.UI.itemTipPanel.mName.text);
    }

    /// <summary>
    /// Records, in arrival order, the messages a rank row sends to the object given to init.
    /// </summary>
    class RankWindow : MonoBehaviour
    {
        public string Got = "";
        void Select(GameObject row) { Got += row.name + ":"; }
        void RankingName_Click(Getnameandpos p) { Got += p.name; }
    }

    [Fact]
    public void RankRowClickSelectsAndSendsName()
    {
        Scripts.Load(Scripts.Connect);
        RankData row = EngineHost.Build<RankData>("row");
        RankWindow list = new GameObject("list").AddComponent<RankWindow>();
        row.init(list.gameObject);
        row.playerName.text = "张三";
        EngineHost.Click(row.gameObject);
        // Select arrives first with the row, then RankingName_Click carries the label's name.
        Assert.Equal("row:张三", list.Got);
    }
}
