/*
 * Exercises the shop and event windows by feeding each one its window, windowkv, lua or npctalk
 * record and checking the rows, labels and sprites it builds. The windows covered are the month
 * card, time-limited gift, first top-up, VIP pages, holiday outfit shop and server-opening event
 * tabs. Reward rows are SevenDayItem, ZXJLItem or NewYearEquipGrid children that resolve their
 * definitions and icons over later steps, so most checks wait with StepUntil. Where a row prefab
 * must be set first, the window is opened and configured before Scene.Enter, so it is in place
 * when records after the map arrive. Button actions go through SendMessage or clicks and are
 * checked against server requests, tip contents or the full-screen menu opened.
 */
using System;
using System.Reflection;
using AppEngine;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Sword is sent outright with quality 3, while Shield (quality 1) is held until the client
    /// asks for 1002.
    /// </summary>
    const string Sword = "itemdef\t1001\tmName=剑\tmIconID=1001\tmQuality=3\n";
    const string Shield = "on GetItemDesp\t1002\t\nitemdef\t1002\tmName=盾\tmIconID=1002\tmQuality=1\n\n";

    /// <summary>
    /// Returns the direct child of the window with this name.
    /// </summary>
    static GameObject Child(Component win, string name) { return win.transform.FindChild(name).gameObject; }

    [Fact]
    public void MonthCardShowsRewardsBuysUnpaidAndShowsTip()
    {
        // The month card's own request, monthCard 100, is answered with SetData: the price fields,
        // flag 0 and the rewards 1001×2 and 1002×1.
        Scripts.Load(Scripts.Connect + Sword + "\n" + Shield +
            "on SendLuaMsg\tmonthCard\t100\t\nwindow\t月卡\t\tSetData\t30_元购买_30_x_2#0#1001x2_1002x1?\n");
        Assert.True(Scene.Enter());
        MonthCard win = Scene.Open<MonthCard>("月卡");
        // itemPrefab is a private field, so it is set by reflection.
        typeof(MonthCard).GetField("itemPrefab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(win, EngineHost.Build<SevenDayItem>("item", 1, true).gameObject);
        SevenDayItem[] items = null;
        Assert.True(Scene.StepUntil(() => (items = win.GetComponentsInChildren<SevenDayItem>()).Length == 2
            && Array.TrueForAll(items, i => i.ItemTex.mainTexture != null && i.ItemEffect.spriteName != "")));
        Assert.Equal("2", items[0].Num.text);
        // Sword's quality 3 gives the Yellow glow, matching quality 3 in the item rules.
        Assert.StartsWith("Yellow", items[0].ItemEffect.spriteName);
        Assert.Equal(1002, items[1].TypeID);
        // With flag 0 the click records 未支付 as the charge result and leaves the JiaZai loading
        // screen hidden.
        win.gameObject.SendMessage("OnClickButton", null);
        Assert.Equal("未支付", Scene.UI.m_Recieve.mLastChargeResult);
        Assert.False(Scene.UI.JiaZai.activeSelf);
        EngineHost.Click(items[1].gameObject);
        Assert.Equal("盾", Scene.UI.itemTipPanel.mName.text);
    }

    /// <summary>
    /// Flag 0 labels the button with the first two fields joined by two spaces, flag 1 shows 领取,
    /// and flag 2 hides the button and shows YLQ. Only flag 1 is clicked: it sends monthCard 101,
    /// whose ResetData answer shows YLQ.
    /// </summary>
    [Theory]
    [InlineData(0, "30  元购买")]
    [InlineData(1, "领取")]
    [InlineData(2, null)]
    public void MonthCardFlagShowsBuyClaimOrClaimed(int flag, string label)
    {
        Scripts.Load(Scripts.Connect + "\non SendLuaMsg\tmonthCard\t101\t\nwindow\t月卡\t\tResetData\t\n");
        Assert.True(Scene.Enter());
        MonthCard win = Scene.Open<MonthCard>("月卡");
        Scene.UI.UpdateAfWindow("月卡", "", "SetData", "30_元购买_30_x_2#" + flag + "#?");
        Assert.Equal(label != null, Child(win, "button").activeSelf);
        Assert.Equal(label == null, Child(win, "YLQ").activeSelf);
        Assert.Equal(label ?? "", Child(win, "buttonLable").GetComponent<UILabel>().text);
        if (flag != 1) return;
        win.gameObject.SendMessage("OnClickButton", null);
        Assert.True(Scene.Received("SendLuaMsg\tmonthCard\t101\t"));
        Assert.True(Scene.StepUntil(() => Child(win, "YLQ").activeSelf));
    }

    [Fact]
    public void GiftFindsItemsByNameClaimsAndShowsTip()
    {
        // The gift record holds type 4, price 98, then comma-separated names with an optional x
        // count. 剑 is already cached, while 盾 is fetched by name as id 0.
        Scripts.Load(Scripts.Connect + Sword + "windowkv\t限时礼包\t\tRecieveMessage\ttype=4;itemname=98#剑,盾x3\n\n" +
            "on GetItemDesp\t0\t盾\nitemdef\t1002\tmName=盾\tmIconID=1002\tmQuality=1\n");
        // The window is opened and given its prefab before Scene.Enter, because the gift record
        // follows the map and arrives after entering.
        QWFW win = Scene.Open<QWFW>("限时礼包");
        win.ItemPrefab = EngineHost.Build<SevenDayItem>("item", 1, true).gameObject;
        Assert.True(Scene.Enter());
        SevenDayItem[] items = null;
        Assert.True(Scene.StepUntil(() => (items = win.Item.GetComponentsInChildren<SevenDayItem>()).Length == 2
            && Array.TrueForAll(items, i => i.ItemTex.mainTexture != null)));
        Assert.Equal("98", win.Money.text);
        Assert.Equal("shuangbeilaixi", win.Sprite2.spriteName);
        Assert.Equal(new[] { 1001, 1002 }, Array.ConvertAll(items, i => i.TypeID));
        // A name without a count gets 1, and the second row sits 70 to the right of the first.
        Assert.Equal(new[] { "1", "3" }, Array.ConvertAll(items, i => i.Num.text));
        Assert.Equal(70f, items[1].transform.localPosition.x);
        // LQ claims the gift by its type, sending GetGift 4.
        win.gameObject.SendMessage("LQ", null);
        Assert.True(Scene.Received("GetGift\t4"));
        EngineHost.Click(items[1].gameObject);
        Assert.Equal("盾", Scene.UI.itemTipPanel.mName.text);
    }

    [Fact]
    public void GiftKeepsAskingForAnUnknownName()
    {
        // An unknown name gets no answer, so the window keeps asking. Type 6 picks the
        // wuchaosuozhi sprite, and the row keeps TypeID 0.
        Scripts.Load(Scripts.Connect + "windowkv\t限时礼包\t\tRecieveMessage\ttype=6;itemname=1#无名\n");
        QWFW win = Scene.Open<QWFW>("限时礼包");
        win.ItemPrefab = EngineHost.Build<SevenDayItem>("item", 1, true).gameObject;
        Assert.True(Scene.Enter());
        Assert.True(Scene.StepUntil(() => Array.FindAll(Scene.Server.Received, l => l == "GetItemDesp\t0\t无名").Length >= 3));
        Assert.Equal("wuchaosuozhi", win.Sprite2.spriteName);
        Assert.Equal(0, win.Item.GetComponentsInChildren<SevenDayItem>()[0].TypeID);
    }

    [Fact]
    public void FirstTopUpShowsTiersClaimsAndOpensTopUp()
    {
        // Init tiers are separated by colons as x_value_key_state followed by bracketed
        // name_id_count rewards. The script answers a claim of sc2 with SetState sc2.
        Scripts.Load(Scripts.Connect + Sword + "window\t首充\t\tInit\tx_10_sc1_E_[剑_1001_1]_[盾_1002_2]:x_100_sc2_E:x_500_sc3_E_[剑_1001_5]?\n\n" +
            Shield + "on IconTalk\tsclb\t\tsc2\nwindow\t首充\t\tSetState\tsc2?\n");
        ShouChong win = Scene.Open<ShouChong>("首充", 3);
        win.ItemPrefab = EngineHost.Build<SevenDayItem>("item", 1, true).gameObject;
        // Each claim button gets a collider, because a tier's state is reflected in that
        // collider's enabled flag.
        foreach (GameObject b in win.LQButton) b.AddComponent<Collider>();
        Assert.True(Scene.Enter());
        SevenDayItem[] row = null;
        Assert.True(Scene.StepUntil(() => (row = win.Item[0].GetComponentsInChildren<SevenDayItem>()).Length == 2
            && Array.TrueForAll(row, i => i.ItemTex.mainTexture != null)));
        Assert.Equal(new[] { "10", "100", "500" }, win.JiaZhi.ConvertAll(l => l.text).ToArray());
        Assert.Equal(1002, row[1].TypeID);
        Assert.Equal("2", row[1].Num.text);
        Assert.Equal("5", win.Item[2].GetComponentsInChildren<SevenDayItem>()[0].Num.text);
        // LQ2 claims the second tier, so its claimed mark shows and its button hides.
        win.gameObject.SendMessage("LQ2", null);
        Assert.True(Scene.StepUntil(() => win.YiLingQu[1].activeSelf));
        Assert.False(win.LQButton[1].activeSelf);
        EngineHost.Click(row[1].gameObject);
        Assert.Equal("盾", Scene.UI.itemTipPanel.mName.text);
        EngineHost.RegisterPrefab("FullShield/充值", new GameObject("充值"));
        win.gameObject.SendMessage("CZ", null);
        Assert.True(Scene.UI.fullShiledMgr.isOpen("充值", null));
    }

    /// <summary>
    /// State D shows lingqu_b with the collider off, E shows lingqu_a with it on, and Y hides the
    /// button for the claimed mark. The empty tier between the two colons stops parsing, so the
    /// third value label stays empty.
    /// </summary>
    [Theory]
    [InlineData("D", "lingqu_b")]
    [InlineData("E", "lingqu_a")]
    [InlineData("Y", null)]
    public void FirstTopUpTierStateAndEmptyTierStopsParse(string state, string button)
    {
        Scripts.Load(Scripts.Connect);
        ShouChong win = Scene.Open<ShouChong>("首充", 3);
        foreach (GameObject b in win.LQButton) b.AddComponent<Collider>();
        EngineHost.Step();
        win.Init("x_10_k1_" + state + "::x_30_k3_E?");
        Assert.Equal(button != null, win.LQButton[0].activeSelf);
        Assert.Equal(button == null, win.YiLingQu[0].activeSelf);
        Assert.Equal(state != "D", win.LQButton[0].GetComponent<Collider>().enabled);
        if (button != null) Assert.Equal(button, win.LQButtonBG[0].spriteName);
        Assert.Equal("", win.JiaZhi[2].text);
        Assert.False(Scene.UI.JiaZai.activeSelf);
    }

    [Fact]
    public void VipShowsLevelsPagesAndOpensTopUp()
    {
        // Request 100 is answered with top tier 15, current tier 13, progress 300/1000 and tier
        // 13's reward 1001×5, and request 101 12 with tier 12's reward 1001×2.
        Scripts.Load(Scripts.Connect + Sword + "\non SendLuaMsg\tvipNew\t100\t\nlua\tvipNew\t100\t15_13_0_300_1000#13;1001x5?\n\n" +
            "on SendLuaMsg\tvipNew\t101\t12\nlua\tvipNew\t101\t12;1001x2?\n");
        Assert.True(Scene.Enter());
        NewVip win = Scene.Open<NewVip>("VIP等级");
        GameObject art = new GameObject("MainTexture");
        art.AddComponent<UITexture>().transform.parent = win.transform;
        ZXJLItem[] items = null;
        Assert.True(Scene.StepUntil(() => (items = win.rewardParent.GetComponentsInChildren<ZXJLItem>()).Length == 1 && items[0].mIcon.mainTexture != null));
        Assert.Equal("5", items[0].mNum.text);
        Assert.Equal("13", win.nowLevelLable.text);
        Assert.Equal("14", win.nextLevelLable.text);
        Assert.Equal("300/1000", win.chongZhiLable.text);
        // 300 / 1000 = 0.3 of the bar, compared to three decimals.
        Assert.Equal(0.3f, win.chongZhiBar.fillAmount, 3);
        Assert.Equal("newvip13", win.nameSprite.spriteName);
        Assert.NotNull(art.GetComponent<UITexture>().mainTexture);
        Assert.True(win.arrowsLeft.activeSelf && win.arrowsRight.activeSelf);
        // Paging left asks for tier 12 and shows its single reward, and the left arrow is expected
        // to hide at 12.
        win.gameObject.SendMessage("OnLeftClick", null);
        Assert.True(Scene.StepUntil(() => win.nameSprite.spriteName == "newvip12"));
        Assert.False(win.arrowsLeft.activeSelf);
        Assert.True(Scene.StepUntil(() => win.rewardParent.transform.childCount == 1));
        Assert.Equal("2", win.rewardParent.GetComponentsInChildren<ZXJLItem>()[0].mNum.text);
        EngineHost.RegisterPrefab("FullShield/充值", new GameObject("充值"));
        win.gameObject.SendMessage("OnChongZhiClick", null);
        Assert.True(Scene.UI.fullShiledMgr.isOpen("充值", null));
    }

    [Fact]
    public void VipLastTierHidesNextTierAndRightArrow()
    {
        // Top tier and current tier are both 14, so there is no next tier: the right arrow, next
        // label and top-up button stay hidden until paging left to 13.
        Scripts.Load(Scripts.Connect + Sword + "\non SendLuaMsg\tvipNew\t100\t\nlua\tvipNew\t100\t14_14_0_9_9#14;1001x1?\n");
        Assert.True(Scene.Enter());
        NewVip win = Scene.Open<NewVip>("VIP等级");
        Assert.True(Scene.StepUntil(() => win.nowLevelLable.text == "14"));
        Assert.False(win.arrowsRight.activeSelf);
        Assert.False(win.goChongZhiBut.gameObject.activeSelf);
        Assert.Equal("", win.nextLevelLable.text);
        win.gameObject.SendMessage("OnLeftClick", null);
        Assert.True(win.arrowsRight.activeSelf);
        Assert.True(Scene.Received("SendLuaMsg\tvipNew\t101\t13"));
    }

    [Fact]
    public void HolidayShopBuildsOutfitsAndBuysAfterConfirm()
    {
        // Each outfit group starts with a title and four attribute:value pairs, followed by
        // id_price_event items. Price -1 replaces the buy button with the event text as a
        // description.
        Scripts.Load(Scripts.Connect + Sword + "\non IconTalk\tnewyeargoods\t\t100\nnpctalk\t74\t0\t" +
            "t1_攻击:10_防御:20_生命:30_魔法:40#1001_100_ev1#1001_200_ev2#t2_攻击:1_防御:2_生命:3_魔法:4#1001_-1_活动获得#1001_-1_x?\n");
        Assert.True(Scene.Enter());
        NewYearEquip win = Scene.Open<NewYearEquip>("新年");
        NewYearEquipGrid[] g = null;
        Assert.True(Scene.StepUntil(() => (g = win.gridTransform.GetComponentsInChildren<NewYearEquipGrid>()).Length == 2
            && g[0].item2.mIcon.mainTexture != null));
        Assert.Equal("t1", g[0].spriteTitle.spriteName);
        Assert.Equal("防御20", g[0].attributeName2.text + g[0].attributeNumber2.text);
        Assert.Equal("200", g[0].labelPrice2.text);
        Assert.False(g[0].labelGetDesc.gameObject.activeSelf);
        Assert.False(g[1].buttonTransform.gameObject.activeSelf);
        Assert.Equal("活动获得", g[1].labelGetDesc.text);
        // The second outfit grid is expected at x 411.
        Assert.Equal(411f, g[1].transform.localPosition.x);
        // Buying the second item asks to confirm its price of 200 and, on OK, sends its event ev2.
        g[0].gameObject.SendMessage("OnButton2Click", null);
        Assert.Equal("是否花费200元宝购买？", Scene.UI.confirmWindow.mContent.text);
        EngineHost.Click(Scene.UI.confirmWindow.mOkButton);
        Assert.True(Scene.Received("IconTalk\tnewyeargoods\t\tev2"));
    }

    [Fact]
    public void HolidayShopWithNothingToShowStaysHidden()
    {
        // -1 leaves nothing to show, and the later char record is a marker that the npctalk line
        // before it has been handled.
        Scripts.Load(Scripts.Connect + "\non IconTalk\tnewyeargoods\t\t100\nnpctalk\t74\t0\t-1?\nchar\tmGameMoney=7\n");
        Assert.True(Scene.Enter());
        NewYearEquip win = Scene.Open<NewYearEquip>("新年");
        win.contentPanel.SetActive(false);
        Assert.True(Scene.StepUntil(() => Global.mInterClient.mMainCharacter.mGameMoney == 7));
        Assert.False(win.contentPanel.activeSelf);
        Assert.Equal(0, win.gridTransform.childCount);
    }

    [Fact]
    public void EventTabsSelectFirstAndReselectOnClick()
    {
        // Tab entries hold a label, a request key, a third field and a count last. The first tab
        // is selected and requested as kfcj with field 1, and the script answers that request with
        // RefreshNum.
        Scripts.Load(Scripts.Connect + "window\t开服活动\t\tSetButtons\t冲级_kfcj_1_2#坐骑_kfzq_1_0?\n\n" +
            "on IconTalk\tkfcj\t\t1\nwindow\t开服活动\t\tRefreshNum\t\n");
        KaiFuHuoDong win = Scene.Open<KaiFuHuoDong>("开服活动", 2);
        Assert.True(Scene.Enter());
        KaiFuButton a = win.Buttons[0], b = win.Buttons[1];
        Assert.True(Scene.Received("IconTalk\tkfcj\t\t1"));
        // The count 2 from SetButtons reads 1 after RefreshNum, which fits a refresh lowering the
        // selected tab's count by one.
        Assert.True(Scene.StepUntil(() => a.NumLabel.text == "1"));
        Assert.Equal("冲级", a.ButtonFont.text);
        Assert.Equal("zianniu", a.ButtonBG.spriteName);
        Assert.Equal("zuoan_hei", b.ButtonBG.spriteName);
        Assert.False(b.NumBG.activeSelf);
        // Button_Click selects the second tab (SelectButton counts from 1), requests kfzq and
        // swaps the highlighted backgrounds.
        b.gameObject.SendMessage("Button_Click", null);
        Assert.True(Scene.Received("IconTalk\tkfzq\t\t1"));
        Assert.Equal(2, win.SelectButton);
        Assert.Equal("zuoan_hei", a.ButtonBG.spriteName);
        Assert.Equal("zianniu", b.ButtonBG.spriteName);
    }

    [Fact]
    public void EventTabShortMessageKeepsValuesAndBadgeHidesAtZero()
    {
        Scripts.Load(Scripts.Connect);
        Assert.True(Scene.Enter());
        KaiFuHuoDong win = Scene.Open<KaiFuHuoDong>("开服活动", 2);
        KaiFuButton b = win.Buttons[1];
        Scene.UI.UpdateAfWindow("开服活动", "", "SetButtons", "冲级_kfcj_1_0#坐骑_kfzq_1_1?");
        // An entry with too few fields keeps the tab's previous label and count.
        Scene.UI.UpdateAfWindow("开服活动", "", "SetButtons", "冲级_kfcj_1_0#短?");
        Assert.Equal("坐骑", b.ButtonFont.text);
        Assert.Equal("1", b.NumLabel.text);
        b.gameObject.SendMessage("Button_Click", null);
        // The selected second tab's count 1 falls to 0 on refresh, which hides its badge and
        // clears the label.
        Scene.UI.UpdateAfWindow("开服活动", "", "RefreshNum", "");
        Assert.False(b.NumBG.activeSelf);
        Assert.Equal("", b.NumLabel.text);
    }
}
