/*
 * Checks item definition lookup, item icons and glows, bag slots and the quantity picker against
 * scripted server sessions. EquipUtil.GetDesp is run for a cache hit, a late answer by name,
 * unanswered retries, and answers that arrive after their caller or param is destroyed. The rule
 * tests set static display flags or plain definitions directly and read back sprite names. The
 * slot tests wire an EquipButton by hand to Equip, Transaction and PortableShop targets and drive
 * it with clicks, presses and drags. Bag counting and new-mark clearing are checked by slot range,
 * and the picker by its bounds and its callback.
 */
using System.Linq;
using InterMsg;
using UnityEngine;
using Xunit;

public class ItemTests
{
    /// <summary>
    /// Definition 1001 has quality 2, which the reward test expects to draw a Purple glow.
    /// </summary>
    const string Def = "itemdef\t1001\tmName=剑\tmIconID=1002\tmQuality=2\n";

    // The connect lines with these records applied before the map, so before Scene.Enter returns.
    public static string Connect(string lines) { return Scripts.Connect.Replace("map\t", lines + "map\t"); }

    [Fact]
    public void RewardItemFetchesDefinitionThenIcon()
    {
        // The definition is held back until the client sends GetItemDesp 1001, so the reward item
        // has to ask for it.
        Scripts.Load(Scripts.Connect + "\non GetItemDesp\t1001\t\n" + Def);
        Assert.True(Scene.Enter());
        RewardItem r = EngineHost.Build<RewardItem>("reward");
        r.AutoSetData(1001, "5", null);
        // AutoSetData returns before the definition is known, and the definition and the icon are
        // filled in over later steps.
        Assert.Null(r.mItemDef);
        Assert.True(Scene.StepUntil(() => r.mIcon.mainTexture != null));
        Assert.Equal("剑", r.mItemDef.mName);
        Assert.StartsWith("Purple", r.mEffect.spriteName);
        Assert.Equal("5", r.mNum.text);
    }

    [Fact]
    public void GetDespAnswersFromCacheWithoutAsking()
    {
        Scripts.Load(Connect(Def));
        Assert.True(Scene.Enter());
        InterItemDef byId = null, byName = null;
        // Both callbacks run before any step, straight from the cache filled on connect, and the
        // name lookup yields the same object.
        EquipUtil.GetDesp(1001, (d, p) => byId = d, null);
        EquipUtil.GetDesp("剑", (d, p) => byName = d, null);
        Assert.Equal(1002, byId.mIconID);
        Assert.Same(byId, byName);
        Assert.DoesNotContain(Scene.Server.Received, r => r.StartsWith("GetItemDesp"));
    }

    [Fact]
    public void GetDespByNameCallsBackAfterLateAnswer()
    {
        // A by-name request carries id 0 and the name, and the answer comes back under id 1001.
        Scripts.Load(Scripts.Connect + "\non GetItemDesp\t0\t剑\n" + Def);
        Assert.True(Scene.Enter());
        InterItemDef got = null;
        EquipUtil.GetDesp("剑", (d, p) => got = d, "x");
        Assert.Null(got);
        Assert.True(Scene.StepUntil(() => got != null));
        Assert.Equal(1001, got.mTypeID);
    }

    [Fact]
    public void GetDespGivesUpAfterSixTries()
    {
        Scripts.Load(Scripts.Connect);
        Assert.True(Scene.Enter());
        bool called = false;
        EquipUtil.GetDesp(1001, (d, p) => called = true, null);
        // With no answer, five seconds of retries are expected to produce six requests in all and
        // no callback.
        EngineHost.Run(5f);
        // This is a marker request: once the server has it, the earlier requests are in its log
        // and can be counted.
        Global.mInterClient.IconTalk("end", "", "");
        Assert.True(Scene.Received("IconTalk\tend\t\t"));
        Assert.Equal(6, Scene.Server.Received.Count(r => r == "GetItemDesp\t1001\t"));
        Assert.False(called);
    }

    /// <summary>
    /// true destroys the reward item itself and false destroys only the param passed to
    /// AutoSetData, and in either case the late definition must not be applied.
    /// </summary>
    [Theory, InlineData(true), InlineData(false)]
    public void LateAnswerForDestroyedCallerOrParamIsDropped(bool caller)
    {
        Scripts.Load(Scripts.Connect + "\non GetItemDesp\t1001\t\n" + Def);
        Assert.True(Scene.Enter());
        RewardItem r = EngineHost.Build<RewardItem>("reward");
        GameObject param = new GameObject("param");
        r.AutoSetData(1001, "1", param);
        UnityEngine.Object.Destroy(caller ? r.gameObject : param);
        // The test waits until the definition is cached, then waits one more second so any
        // callback would have run.
        Assert.True(Scene.StepUntil(() => Global.mInterClient.mItemDesp2.ContainsKey(1001)));
        EngineHost.Run(1f);
        Assert.Null(r.mItemDef);
    }
}

public class ItemIconTests
{
    [Fact]
    public void IconShowsSpinnerGlowTagAndMarkers()
    {
        // Slot 3 holds type 15001 with activeFlag 1, rankAttrFlag 2100, a stone and 3 upgrades,
        // and its definition (quality 4, TeXiao 1003) comes only on request.
        Scripts.Load(ItemTests.Connect("item\t3\tmTypeID=15001\tactiveFlag=1\trankAttrFlag=2100\tmStone2=18001\tmUpgradeCount=3\n") + "\n" +
            "on GetItemDesp\t15001\t\nitemdef\t15001\tmQuality=4\tmTeXiao=1003\n");
        Assert.True(Scene.Enter());
        GameObject go = new GameObject("slot");
        EquipSpr spr = go.AddComponent<EquipSpr>();
        // Local helper that creates a named child of the slot carrying component T.
        T Part<T>(string n) where T : Component { GameObject g = new GameObject(n); g.transform.parent = go.transform; return g.AddComponent<T>(); }
        spr.TheTexture = Part<UITexture>("tex"); spr.ItemEffect = Part<UISprite>("fx"); spr.spriteTag = Part<UISprite>("tag");
        spr.mUpgradeCount = Part<UILabel>("n"); spr.mEquipTitle = Part<UISprite>("title"); spr.mLockTitle = Part<UISprite>("lock");
        spr.Loading = new GameObject("loading"); spr.spriteX = new GameObject("x");
        spr.mEquipTitle.atlas = Scene.UI.Res_ItemEffect;
        InterItem it = ItemUtil.GetMainCharacterItem(3);
        spr.it = it; spr.OpenEffect = true; spr.EffectColor = EquipUtil.GetEffectColor(1, it);
        // Before any texture is set, the spinner and spriteX show. TeXiao 1003 gives the 3tian
        // tag, as 1007 gives 7tian in the rule test.
        EngineHost.Run(0.5f);
        Assert.True(spr.Loading.activeSelf);
        Assert.True(spr.spriteX.activeSelf);
        Assert.True(Scene.StepUntil(() => spr.spriteTag.spriteName == "3tian"));
        // The glow is animated, so its frame name changes within 0.1 s. With activeFlag 1 and
        // rankAttrFlag 2100 it uses an element frame starting mu_ rather than a quality colour.
        string frame = spr.ItemEffect.spriteName;
        EngineHost.Run(0.1f);
        Assert.NotEqual(frame, spr.ItemEffect.spriteName);
        Assert.StartsWith("mu_", spr.ItemEffect.spriteName);
        Assert.True(spr.ItemEffect.gameObject.activeSelf);
        Assert.Equal(100, spr.ItemEffect.width);
        // Giving the texture a 64×48 image hides the spinner and sizes the texture to the image
        // width, 64.
        spr.TheTexture.material = new Material(null) { mainTexture = new Texture2D(64, 48) };
        EngineHost.Step();
        Assert.False(spr.Loading.activeSelf);
        Assert.Equal(64, spr.TheTexture.width);
        spr.SetUpgradeCount(it.mUpgradeCount);
        spr.EquipTitleInit(1);
        spr.SetEquipItemLockStatus(true);
        Assert.Equal("+3", spr.mUpgradeCount.text);
        Assert.Equal("jiantou_shang", spr.mEquipTitle.spriteName);
        Assert.True(spr.mLockTitle.gameObject.activeSelf);
        Assert.True(EquipUtil.CheckHasStone(it) && EquipUtil.IsHeroEquip(it.mTypeID));
    }
}

public class ItemRuleTests
{
    /// <summary>
    /// TeXiao values map to tag sprites: values above 1000 become day counts (1007 gives 7tian and
    /// 1030 gives 30tian), and 0 hides the tag.
    /// </summary>
    [Theory, InlineData(4, "4jie"), InlineData(10, "yuanshen"), InlineData(100, "zuoqi"), InlineData(1007, "7tian"), InlineData(1030, "30tian"), InlineData(0, null)]
    public void EquipTagMapsTeXiao(int teXiao, string name)
    {
        UISprite tag = new GameObject("tag").AddComponent<UISprite>();
        EquipUtil.SetEquipTag(tag, new InterItemDef { mTeXiao = teXiao });
        Assert.Equal(name != null, tag.gameObject.activeSelf);
        if (name != null) Assert.Equal(name, tag.spriteName);
    }

    /// <summary>
    /// An active element (activeFlag 1, rankAttrFlag 3500) gives shui_ even with the flags off.
    /// Rank 3500 without the active flag falls back to quality (2 gives Purple), and so does rank
    /// 500 (1 gives Blue). Qualities 3, 4 and 5 give Yellow, Orange and Red, and quality 5 with its
    /// flag off gives an empty name.
    /// </summary>
    [Theory]
    [InlineData(3, 1, 3500, false, "shui_")]
    [InlineData(1, 1, 500, true, "Blue")]
    [InlineData(2, 0, 3500, true, "Purple")]
    [InlineData(3, 0, 0, true, "Yellow")]
    [InlineData(4, 0, 0, true, "Orange")]
    [InlineData(5, 0, 0, true, "Red")]
    [InlineData(5, 0, 0, false, "")]
    public void ElementGlowOutranksQualityAndItsFlag(int quality, int active, int rank, bool flags, string head)
    {
        // All five quality flags are set together and put back to true before the assert, so a
        // failing row still leaves them on for the other tests.
        DisplayMap.mBlueEffectFlag = DisplayMap.mPurpleEffectFlag = DisplayMap.mGoldenEffectFlag = DisplayMap.mOrangeEffectFlag = DisplayMap.mRedEffectFlag = flags;
        string color = EquipUtil.GetEffectColor(quality, new InterItem { activeFlag = active, rankAttrFlag = rank });
        DisplayMap.mBlueEffectFlag = DisplayMap.mPurpleEffectFlag = DisplayMap.mGoldenEffectFlag = DisplayMap.mOrangeEffectFlag = DisplayMap.mRedEffectFlag = true;
        Assert.Equal(head, color);
    }

    [Fact]
    public void QualityGlowTakesTheElementAndAReusedSpriteLeavesItsAtlas()
    {
        Scripts.Load(Scripts.Connect);
        UISprite fx = new GameObject("fx").AddComponent<UISprite>();
        // The first call, with an element, gives frame shui_0 from the WuXing atlas. The second
        // reuses the sprite with quality only and must switch back to the item-effect atlas with
        // the Yellow head.
        EquipUtil.AddItemEffect(fx, 3, new InterItem { activeFlag = 1, rankAttrFlag = 3500 });
        Assert.Equal("shui_0", fx.spriteName);
        Assert.Same(Global.WuXingAtlas, fx.atlas);
        EquipUtil.AddItemEffect(fx, 3);
        Assert.Same(Scene.UI.Res_ItemEffect, fx.atlas);
        Assert.Equal("Yellow", fx.GetComponent<TipsEffectUV>().mHead);
    }

    /// <summary>
    /// The character is reborn level 2 at level 52. A lower reborn need passes whatever the level
    /// (99 at reborn 1), an equal one compares levels (52 passes, 53 fails), and a higher one fails
    /// (reborn 3).
    /// </summary>
    [Theory, InlineData(99, 1, true), InlineData(52, 2, true), InlineData(53, 2, false), InlineData(1, 3, false)]
    public void TipMarksLevelByRebornThenLevel(int needLevel, int needReborn, bool enough)
    {
        Scripts.Load(ItemTests.Connect("char\tmRebornLevel=2\nitemdef\t15001\tmName=剑\tmNeedParam=" + needLevel + "\tmNeedParam2=" + needReborn + "\n"));
        Assert.True(Scene.Enter());
        Scene.UI.itemTipPanel.Init(null, 15001, "", false, false);
        Assert.Equal(enough, EquipUtil.IsEnoughLevelToEquip(Global.mInterClient.mItemDesp2[15001]));
        // A failing need is shown in red: the needed-level text starts with the [ff0000] colour
        // tag.
        Assert.Equal(!enough, Scene.UI.itemTipPanel.mNeedLevel.text.StartsWith("[ff0000]"));
    }
}

public class ItemSlotTests
{
    /// <summary>
    /// Builds a slot with buttonNum 3 at ItemPos 7 inside an ItemPanel, with dragging on and each
    /// target window built, then steps once before returning it.
    /// </summary>
    static EquipButton Slot()
    {
        Scripts.Load(Scripts.Connect);
        Assert.True(Scene.Enter());
        GameObject panel = new GameObject("ItemPanel");
        EquipButton b = new GameObject("slot").AddComponent<EquipButton>();
        b.transform.parent = panel.transform;
        b.ItemPanel = panel; b.buttonNum = 3; b.ItemPos = 7; b.isDrag = true; b.DargMessage = "OnDragItem"; b.ClickMessage = "ItemClick";
        b.Target = EngineHost.Build<Equip>("Equip");
        b.TransactionTarget = EngineHost.Build<Transaction>("Transaction");
        b.mPortableShop = EngineHost.Build<PortableShop>("PortableShop");
        b.DragTarget = b.gameObject.AddComponent<UIDragObject>();
        b._UIDragScrollView = b.gameObject.AddComponent<UIDragScrollView>();
        EngineHost.Step();
        return b;
    }

    [Fact]
    public void TapsRouteToTheirWindowAndTradeDropFillsSlot()
    {
        EquipButton b = Slot();
        // With the default flags a tap selects index 3 in Equip. Each flag change below reroutes
        // the next tap: isSend off shows the item in Equip, isEquip off shows it in Transaction,
        // isSend on selects in Transaction, and isPortable on selects in PortableShop.
        EngineHost.Click(b.gameObject);
        Assert.Equal(3, b.Target.mSelectIndex);
        b.isSend = false;
        EngineHost.Click(b.gameObject);
        Assert.Same(b.gameObject, b.Target.mShowItem);
        b.isEquip = false;
        EngineHost.Click(b.gameObject);
        Assert.Same(b.gameObject, b.TransactionTarget.mShowItem);
        b.isSend = true;
        EngineHost.Click(b.gameObject);
        Assert.Equal(3, b.TransactionTarget.mSelectIndex);
        b.isPortable = true;
        EngineHost.Click(b.gameObject);
        Assert.Equal(3, b.mPortableShop.mSelectIndex);
        // Trade slot 2 is placed at x 160, and a held drag released at x 150 puts item position 7
        // into that slot.
        b.TransactionTarget.mSlots[2].localPosition = new Vector3(160, 0, 0);
        EngineHost.Press(b.gameObject, true);
        EngineHost.Run(0.5f);
        EngineHost.Drag(b.gameObject, new Vector2(150, 10));
        EngineHost.Press(b.gameObject, false);
        Assert.Equal(2, b.TransactionTarget.mLastSlot);
        Assert.Equal(7, b.TransactionTarget.mTradeItems[2]);
    }

    /// <summary>
    /// A 0.35 s hold is under the lift threshold and 0.45 s is over it, while moving 3 units before
    /// a full second's hold prevents the lift.
    /// </summary>
    [Theory, InlineData(0.35f, false, false), InlineData(0.45f, false, true), InlineData(1f, true, false)]
    public void HoldOverThresholdLiftsAndDropReportsOffset(float hold, bool moveFirst, bool lifted)
    {
        EquipButton b = Slot();
        EngineHost.Press(b.gameObject, true);
        if (moveFirst) EngineHost.Drag(b.gameObject, new Vector2(3, 0));
        EngineHost.Run(hold);
        Assert.Equal(lifted, b.transform.parent == b.Target.mItemPanelDrag);
        Assert.Equal(lifted, !b._UIDragScrollView.enabled);
        EngineHost.Drag(b.gameObject, new Vector2(100, -20));
        EngineHost.Press(b.gameObject, false);
        // A lifted drop reports button 3 and the drag offset (100, −20), and an unlifted one
        // reports -1 and zeros. Either way the slot returns under ItemPanel at z −4.
        Assert.Equal(lifted ? 3 : -1, b.Target.mDragButton);
        Assert.Equal(lifted ? 100f : 0f, b.Target.mDropX);
        Assert.Equal(lifted ? -20f : 0f, b.Target.mDropY);
        Assert.Same(b.ItemPanel.transform, b.transform.parent);
        Assert.Equal(-4f, b.transform.localPosition.z);
    }
}

public class ItemCountTests
{
    [Fact]
    public void CountsBagStacksAndClearsNewMarksByRange()
    {
        // Type 18001 sits in slots -1, 0 (2), 98 (5), 99 (7) and 1000 (4), and type 18002 sits in
        // slot 5.
        Scripts.Load(ItemTests.Connect("item\t-1\tmTypeID=18001\nitem\t0\tmTypeID=18001\tmZipNum=2\tmIsNew=True\nitem\t98\tmTypeID=18001\tmZipNum=5\n" +
            "item\t99\tmTypeID=18001\tmZipNum=7\nitem\t1000\tmTypeID=18001\tmZipNum=4\tmIsNew=True\nitem\t5\tmTypeID=18002\n"));
        Assert.True(Scene.Enter());
        // Only slots 0 and 98 count: 2 + 5 = 7. The drop to 2 once slot 98 is gone confirms that
        // slots -1, 99 and 1000 are left out.
        Assert.Equal(7, ItemUtil.CountItemNumber(18001));
        Assert.Null(ItemUtil.GetMainCharacterItem(6));
        Scene.Server.Send("itemdel\\t98");
        Assert.True(Scene.StepUntil(() => ItemUtil.CountItemNumber(18001) == 2));
        // The bag clear resets the new mark on slot 0 but not on slot 1000, which only the storage
        // clear resets.
        ItemUtil.ClearAllNewTipBag();
        Assert.False(ItemUtil.GetMainCharacterItem(0).mIsNew);
        Assert.True(ItemUtil.GetMainCharacterItem(1000).mIsNew);
        ItemUtil.ClearAllNewTipStorage();
        Assert.False(ItemUtil.GetMainCharacterItem(1000).mIsNew);
    }
}

public class QuantityPickerTests
{
    [Fact]
    public void PickerStepsAndEnterCallsBackAndCloses()
    {
        Scripts.Load(Scripts.Connect);
        Assert.True(Scene.Enter());
        int got = 0;
        // Title 出售, maximum 5, start value 2, glow Blue, a parent and a result callback, so the
        // slider starts at 2 / 5 = 0.4.
        SelectNumberPanel p = SelectNumberPanel.Create(EngineHost.Build<SelectNumberPanel>("SelectNumberPanel", 3, true), "出售", "剑", 5, 2, null, "Blue", Scene.UI.transform, n => got = n);
        EngineHost.Step();
        Assert.Equal("2", p.number.text);
        Assert.Equal(0.4f, p.slider.value, 3);
        Assert.Equal("出售", p.title.text);
        Assert.StartsWith("Blue", p.itemEffect.spriteName);
        p.gameObject.SendMessage("OnAdd", null);
        Assert.Equal("3", p.number.text);
        // A slider at 0.8 of max 5 gives 4, which Enter passes to the callback before destroying
        // the panel. p == null uses Unity's destroyed-object check.
        p.slider.value = 0.8f;
        p.gameObject.SendMessage("OnValueChange", null);
        p.gameObject.SendMessage("OnEnter", null);
        EngineHost.Step();
        Assert.Equal(4, got);
        Assert.True(p == null);
    }

    [Fact]
    public void PickerStaysWithinOneToMaxAndRefusesZero()
    {
        Scripts.Load(Scripts.Connect);
        Assert.True(Scene.Enter());
        bool called = false;
        // With start value 0 and an empty glow name, Enter refuses 0 and keeps the panel, and the
        // glow is hidden.
        SelectNumberPanel p = SelectNumberPanel.Create(EngineHost.Build<SelectNumberPanel>("SelectNumberPanel", 3, true), "", "", 3, 0, null, "", Scene.UI.transform, n => called = true);
        EngineHost.Step();
        p.gameObject.SendMessage("OnEnter", null);
        EngineHost.Step();
        Assert.False(called);
        Assert.False(p == null);
        Assert.False(p.itemEffect.gameObject.activeSelf);
        // Four adds stop at max 3, four cuts stop at 1, and a slider at 0 still shows 1.
        for (int i = 0; i < 4; i++) p.gameObject.SendMessage("OnAdd", null);
        Assert.Equal("3", p.number.text);
        for (int i = 0; i < 4; i++) p.gameObject.SendMessage("OnCut", null);
        Assert.Equal("1", p.number.text);
        p.slider.value = 0;
        p.gameObject.SendMessage("OnValueChange", null);
        Assert.Equal("1", p.number.text);
    }
}
