using System;
using System.Linq;
using InterMsg;
using UnityEngine;
using Xunit;

public class ItemTests
{
    const string Def = "itemdef\t1001\tmName=剑\tmIconID=1002\tmQuality=2\tmTeXiao=1003\n";

    static int Requests(string line) { return Scene.Server.Received.Count(r => r == line); }

    [Fact]
    public void RewardItemFetchesDefinitionThenIcon()
    {
        Scripts.Load(Scripts.Connect + "\non GetItemDesp\t1001\t\n" + Def);
        Assert.True(Scene.Enter());
        RewardItem r = EngineHost.Build<RewardItem>("reward");
        r.AutoSetData(1001, "5", null);
        Assert.Null(r.mItemDef);
        Assert.True(Scene.StepUntil(() => r.mIcon.mainTexture != null));
        Assert.Equal("剑", r.mItemDef.mName);
        Assert.StartsWith("Purple", r.mEffect.spriteName);
        Assert.Equal("5", r.mNum.text);
    }

    [Fact]
    public void GetDespAnswersFromCacheWithoutAsking()
    {
        Scripts.Load(Scripts.Connect + Def);
        Assert.True(Scene.Enter());
        InterItemDef byId = null, byName = null;
        EquipUtil.GetDesp(1001, (d, p) => byId = d, null);
        EquipUtil.GetDesp("剑", (d, p) => byName = d, null);
        Assert.Equal(1002, byId.mIconID);
        Assert.Same(byId, byName);
        Assert.DoesNotContain(Scene.Server.Received, r => r.StartsWith("GetItemDesp"));
    }

    [Fact]
    public void GetDespByNameCallsBackAfterLateAnswer()
    {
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
        EngineHost.Run(5f);
        Global.mInterClient.IconTalk("end", "", "");
        Assert.True(Scene.Received("IconTalk\tend\t\t"));
        Assert.Equal(6, Requests("GetItemDesp\t1001\t"));
        Assert.False(called);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void LateAnswerForDestroyedCallerOrParamIsDropped(bool caller)
    {
        Scripts.Load(Scripts.Connect + "\non GetItemDesp\t1001\t\n" + Def);
        Assert.True(Scene.Enter());
        RewardItem r = EngineHost.Build<RewardItem>("reward");
        GameObject param = new GameObject("param");
        r.AutoSetData(1001, "1", param);
        UnityEngine.Object.Destroy(caller ? r.gameObject : param);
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
        Scripts.Load(Scripts.Connect + "item\t3\tmTypeID=15001\tactiveFlag=1\trankAttrFlag=2100\tmStone2=18001\tmUpgradeCount=3\n\n" +
            "on GetItemDesp\t15001\t\nitemdef\t15001\tmQuality=4\tmTeXiao=1003\n");
        Assert.True(Scene.Enter());
        GameObject go = new GameObject("slot");
        EquipSpr spr = go.AddComponent<EquipSpr>();
        T Part<T>(string n) where T : Component { GameObject g = new GameObject(n); g.transform.parent = go.transform; return g.AddComponent<T>(); }
        spr.TheTexture = Part<UITexture>("tex"); spr.ItemEffect = Part<UISprite>("fx"); spr.spriteTag = Part<UISprite>("tag");
        spr.mUpgradeCount = Part<UILabel>("n"); spr.mEquipTitle = Part<UISprite>("title"); spr.mLockTitle = Part<UISprite>("lock");
        spr.Loading = new GameObject("loading"); spr.spriteX = new GameObject("x");
        spr.mEquipTitle.atlas = Scene.UI.Res_ItemEffect;
        InterItem it = ItemUtil.GetMainCharacterItem(3);
        spr.it = it; spr.OpenEffect = true; spr.EffectColor = EquipUtil.GetEffectColor(1, it);
        EngineHost.Run(0.5f);
        Assert.True(spr.Loading.activeSelf);
        Assert.True(spr.spriteX.activeSelf);
        Assert.True(Scene.StepUntil(() => spr.spriteTag.spriteName == "3tian"));
        string frame = spr.ItemEffect.spriteName;
        EngineHost.Run(0.1f);
        Assert.NotEqual(frame, spr.ItemEffect.spriteName);
        Assert.StartsWith("mu_", spr.ItemEffect.spriteName);
        Assert.True(spr.ItemEffect.gameObject.activeSelf);
        Assert.Equal(100, spr.ItemEffect.width);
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
