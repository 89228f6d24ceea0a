/*
 * Drives the top-left HUD through scripted server sessions. Each test loads a script with
 * Scripts.Load, then enters the scene. It then acts on the HUD through sent records, SendMessage
 * calls, clicks or direct method calls, and steps engine time until the expected UI state appears.
 * The 1000 max HP and 500 max MP in the connect record are the baselines for the later percentage
 * checks. The last theory checks that a LeftTopSendMsg button forwards only on its configured
 * trigger and in its configured payload form.
 */
using System.Linq;
using InterMsg;
using UnityEngine;
using Xunit;

public class HudTests
{
    /// <summary>On connect: a female mage, reborn once, Lv.52, in good/evil mode, on a map.</summary>
    internal const string Me = "connect\nchar\tmName=a\tmLevel=52\tmRebornLevel=1\tmGender=1\tmJob=101\tmGameMoney=123456\tmVCoin=8800" +
        "\tmAllce=15320\tmHp=900\tmMaxHp=1000\tmMp=400\tmMaxMp=500\tmAttackMode=104\tmObjectType=501\tmLoadtime=1767267000\nmap\tm1\n";

    [Fact]
    public void HudShowsMoneyLevelPowerPortraitVipBadgeAndBars()
    {
        UIMsgReceive ui = Scripts.Load(Me);
        Assert.True(Scene.Enter());
        LeftTopController l = ui.leftTopController;
        // The VIP level 17 arrives as a lua record, and the HUD is expected to split it into the
        // digits 1 and 7 on the newvipLevel1 and newvipLevel2 sprites.
        Scene.Server.Send("lua\tviplevel\t1\t17?");
        UISprite tens = l.NewVipButtonBg.transform.FindChild("newvipLevel1").GetComponent<UISprite>();
        // StepUntil keeps stepping until the badge, the tens digit and the level label have all
        // been applied, not just the first of them.
        Assert.True(Scene.StepUntil(() => l.NewVipButtonBg.gameObject.activeSelf && tens.spriteName == "vip_1" && l.Level.text != ""));
        Assert.Equal("vip_7", l.NewVipButtonBg.transform.FindChild("newvipLevel2").GetComponent<UISprite>().spriteName);
        // mGameMoney 123456 is shown in ten-thousands and truncated: 12.3456 becomes 12万.
        Assert.Equal("12万", l.lblJinbi.text);
        Assert.Equal("8800", l.lblYuanbao.text);
        Assert.Equal("[1转] Lv.52", l.Level.text);
        // Power 15320 is drawn one digit per sprite, and only active sprites are joined, so unused
        // digit slots must be hidden for the string to match.
        Assert.Equal("15320", string.Concat(l.powerSpriteList.Where(s => s.gameObject.activeSelf).Select(s => s.spriteName)));
        // Gender 1 with job 101 selects the FemaleMaster portrait.
        Assert.Equal("FemaleMaster", l.Portrait.spriteName);
        // Connecting with mAttackMode=104 makes the client send a mode change to 101.
        Assert.True(Scene.Received("ChangeAttackMode\t101"));
        // This partial char record carries no MP, so MP stays at 400/500 = 80%, while HP becomes
        // 250/1000 = 25%.
        Scene.Server.Send("char\tmHp=250\tmGameMoney=312000000\tmAllce=4521\tmRebornLevel=2");
        Assert.True(Scene.StepUntil(() => l.lblHp.text == "25%"));
        Assert.Equal("80%", l.lblMp.text);
        // The HP bar is scaled so that full health fills 0.364 of the sprite: 0.25 × 0.364 =
        // 0.091, compared to four decimals.
        Assert.Equal(0.25f * 0.364f, l.hpSprite.fillAmount, 4);
        // 312000000 is shown in hundred-millions and truncated: 3.12 becomes 3亿.
        Assert.Equal("3亿", l.lblJinbi.text);
        Assert.Equal("4521", string.Concat(l.powerSpriteList.Where(s => s.gameObject.activeSelf).Select(s => s.spriteName)));
        // The reborn level rising from 1 to 2 starts a fade on mLeftTopBG2, and at 3.5 s its alpha
        // is expected to be mid-way.
        EngineHost.Run(3.5f);
        Assert.InRange(l.mLeftTopBG2.alpha, 0.01f, 0.99f);
    }

    [Fact]
    public void ModePanelMarksCurrentModeSendsChosenModeAndClosesOnSecondTouch()
    {
        // The script answers a ChangeAttackMode 100 request with an attackmode 100 record, which
        // the test waits for after the click.
        UIMsgReceive ui = Scripts.Load(Me + "\non ChangeAttackMode\t100\nattackmode\t100\n");
        LeftTopOther prefab = EngineHost.Build<LeftTopOther>("OtherPanel", 1, true);
        LeftTopSendMsg[] buttons = { prefab.AllButton, prefab.CampButton, prefab.Evilutton, prefab.Guildutton, prefab.PeaceButton, prefab.TeamButton };
        // With SendMode.Name each button passes its own name to modeButton, so these
        // digit-prefixed names are the mode payload.
        string[] names = { "5.AllButton", "2.CampButton", "1.EvilButton", "3.GuildButton", "0.PeaceButton", "4.TeamButton" };
        for (int i = 0; i < 6; i++)
        {
            buttons[i].name = names[i];
            buttons[i].FunctionName = "modeButton";
            buttons[i].sendMode = LeftTopSendMsg.SendMode.Name;
        }
        // The prefab is registered under the path the mode panel is loaded from, so ShowModePanel
        // instantiates this configured copy.
        EngineHost.RegisterPrefab("GameController/Prefab/LeftTop/Prefab/OtherPanel", prefab.gameObject);
        Assert.True(Scene.Enter());
        LeftTopController l = ui.leftTopController;
        l.SendMessage("ShowModePanel", null);
        LeftTopOther panel = l.GetComponentsInChildren<LeftTopOther>().Single();
        // The selection marker mTips is expected under the button prefixed 1 for the mode in force
        // after connect.
        Assert.Equal("1.EvilButton", panel.mTips.parent.name);
        EngineHost.Click(panel.AllButton.gameObject);
        Assert.True(Scene.Received("ChangeAttackMode\t100"));
        Assert.True(Scene.StepUntil(() => Global.mInterClient.mMainCharacter.mAttackMode == 100));
        // The first touch after the click leaves the panel open, and only the second one closes
        // it.
        AFEngine.MsgDispatch.Dispatch(AFEngine.MsgType.GAME_MOUSE_BEGIN, 11);
        EngineHost.Step();
        Assert.Single(l.GetComponentsInChildren<LeftTopOther>());
        AFEngine.MsgDispatch.Dispatch(AFEngine.MsgType.GAME_MOUSE_BEGIN, 11);
        EngineHost.Step();
        Assert.Empty(l.GetComponentsInChildren<LeftTopOther>());
    }

    [Fact]
    public void HudButtonsToggleTeamAndOpenTheirWindows()
    {
        UIMsgReceive ui = Scripts.Load(Me);
        // A bare GameObject is registered for each full-screen menu, so the open calls below have
        // something to instantiate.
        foreach (string menu in new[] { "充值", "VIP等级", "角色" }) EngineHost.RegisterPrefab("FullShield/" + menu, new GameObject(menu));
        Assert.True(Scene.Enter());
        GameObject hud = ui.leftTopController.gameObject;
        // TeamClick toggles the team panel, and a second call hides it again.
        hud.SendMessage("TeamClick", null);
        Assert.True(ui.mTeam.gameObject.activeSelf);
        hud.SendMessage("TeamClick", null);
        Assert.False(ui.mTeam.gameObject.activeSelf);
        hud.SendMessage("SmallAssistantClick", null);
        Assert.True(ui.smallAssistantPanel.activeSelf);
        hud.SendMessage("OpenAttribute", null);
        // OpenAttribute opens the 角色 menu on its 属性 page, while the VIP and top-up menus open with
        // no page.
        Assert.True(ui.fullShiledMgr.isOpen("角色", "属性"));
        hud.SendMessage("OpenVIP", null);
        Assert.True(ui.fullShiledMgr.isOpen("VIP等级", null));
        hud.SendMessage("OpenChongzhiJiemian", null);
        Assert.True(ui.fullShiledMgr.isOpen("充值", null));
        ui.fullShiledMgr.CloseAll();
        // CloseAll runs first, so the last check proves that the ShouChongDouble window opens the
        // top-up menu on its own.
        EngineHost.Build<ShouChongDouble>("ShouChongDouble").SendMessage("OpenChongzhiJiemian", null);
        Assert.True(ui.fullShiledMgr.isOpen("充值", null));
    }

    [Fact]
    public void PeaceWarningFlashesRoleBackgroundFadesPanelSlidesAndCritTextClears()
    {
        UIMsgReceive ui = Scripts.Load(Me.Replace("mAttackMode=104", "mAttackMode=101"));
        Assert.True(Scene.Enter());
        LeftTopController l = ui.leftTopController;
        DisplayMap.mTarget.AttackTarget = new InterGhost { mObjectType = 501 };
        // Prompt 1 flashes PeaceMode: alpha drops below 1 by 0.5 s and is back at exactly 1 by 4.5
        // s.
        l.AttackModePrompt(1);
        EngineHost.Run(0.5f);
        Assert.True(l.PeaceMode.alpha < 1);
        EngineHost.Run(4f);
        Assert.Equal(1f, l.PeaceMode.alpha);
        // Same fade as a reborn rise through a char record: mid-way at 3.5 s and finished at 5.5
        // s.
        l.RebornlevelUp();
        EngineHost.Run(3.5f);
        Assert.InRange(l.mLeftTopBG2.alpha, 0.01f, 0.99f);
        EngineHost.Run(2f);
        Assert.Equal(1f, l.mLeftTopBG2.alpha);
        // Hiding slides RolePanel to y 530 and BuffButton to x 64 within one second, and showing
        // returns RolePanel to y 0.
        l.HideRolePanel(true);
        EngineHost.Run(1f);
        Assert.Equal(530f, l.RolePanel.transform.localPosition.y);
        Assert.Equal(64f, l.BuffButton.transform.localPosition.x);
        l.HideRolePanel(false);
        EngineHost.Run(1f);
        Assert.Equal(0f, l.RolePanel.transform.localPosition.y);
        // A RisingText child under the HUD plays a floating crit number, and a step runs before
        // the check so that removal done at frame end still counts.
        GameObject crit = new GameObject("crit");
        crit.AddComponent<RisingText>();
        crit.transform.parent = l.transform;
        l.ClearCritText();
        EngineHost.Step();
        Assert.Empty(l.GetComponentsInChildren<RisingText>());
    }

    [Fact]
    public void FireCyclesWithLevelAlphaAndSliderFillsThenRestoresLabel()
    {
        // Level 10 sets the fire alpha of 0.5 checked below.
        Scripts.Load(Me.Replace("mLevel=52", "mLevel=10"));
        Assert.True(Scene.Enter());
        LeftTopFire fire = EngineHost.Build<LeftTopFire>("Fire");
        string seen = "";
        // Each step reads the frame digit after an 8-character sprite name prefix, and 12343212
        // shows the frames running up to 4 and back down, one per step.
        for (int i = 0; i < 8; i++)
        {
            EngineHost.Step();
            seen += fire.mFireSprite.spriteName.Substring(8);
        }
        Assert.Equal("12343212", seen);
        Assert.Equal(0.5f, fire.mFireSprite.alpha, 4);
        // At 0.2 s the slider is between 0.1 and 0.5 and its label alpha is 0.4, and by 0.8 s both
        // the slider and the alpha have reached 1.
        SliderShower bar = EngineHost.Build<SliderShower>("Slider");
        bar.Restart();
        EngineHost.Step(0.2f);
        Assert.InRange(bar.mUISlider.value, 0.1f, 0.5f);
        Assert.Equal(0.4f, bar.mSpriteLabel.color.a, 4);
        EngineHost.Run(0.6f);
        Assert.Equal(1f, bar.mUISlider.value);
        Assert.Equal(1f, bar.mSpriteLabel.color.a);
        // With the time scale at 0 the fill still completes within 0.8 s.
        Time.timeScale = 0;
        bar.Restart();
        EngineHost.Run(0.8f);
        Assert.Equal(1f, bar.mUISlider.value);
    }

    /// <summary>
    /// Records what LeftTopSendMsg passes: a GameObject by its name and anything else by ToString.
    /// </summary>
    class Receiver : MonoBehaviour
    {
        public string Got = "";
        void Take(object v) { Got += v is GameObject g ? g.name : v.ToString(); }
    }

    /// <summary>
    /// All three events are fired on every row, and only the row's trigger may reach Take. Name
    /// mode sends the name b, gameObject mode sends the button itself (recorded as b), and Number
    /// mode sends SendNumber 2.5.
    /// </summary>
    [Theory]
    [InlineData(LeftTopSendMsg.Trigger.OnClick, LeftTopSendMsg.SendMode.Name, "click:b,down:,up:")]
    [InlineData(LeftTopSendMsg.Trigger.OnPressUp, LeftTopSendMsg.SendMode.gameObject, "click:,down:,up:b")]
    [InlineData(LeftTopSendMsg.Trigger.OnPressDown, LeftTopSendMsg.SendMode.Number, "click:,down:2.5,up:")]
    public void SendMsgForwardsOnlyItsTriggerWithItsMode(LeftTopSendMsg.Trigger trigger, LeftTopSendMsg.SendMode mode, string expected)
    {
        Scripts.Load(Scripts.Connect);
        Receiver r = EngineHost.Build<Receiver>("r");
        LeftTopSendMsg b = EngineHost.Build<LeftTopSendMsg>("b");
        b.Target = r.gameObject;
        b.FunctionName = "Take";
        b.trigger = trigger;
        b.sendMode = mode;
        b.SendNumber = 2.5f;
        string seen = "";
        EngineHost.Click(b.gameObject);
        seen += "click:" + r.Got; r.Got = "";
        EngineHost.Press(b.gameObject, true);
        seen += ",down:" + r.Got; r.Got = "";
        EngineHost.Press(b.gameObject, false);
        Assert.Equal(expected, seen + ",up:" + r.Got);
    }
}
