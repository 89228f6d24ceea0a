/*
 * Drives a VIP panel from text replies. Start puts this component on UIMsgReceive and sends
 * request 100. HandleMainData fills levels, recharge progress, artwork and rewards, and
 * HandleFanYeData swaps only artwork and rewards for a browsed level. The arrow clicks move the
 * browsed level, refresh the arrows and send request 101 with it. id, the levels and
 * arrowsVipLevel are shared by these calls, so the arrow bounds come from the last main reply.
 */
using UnityEngine;
using InterMsg;
using InterSource;
using System;

public class NewVip : MonoBehaviour {

    public UISprite nameSprite;

    public UISprite goChongZhiBut;

    public ZXJLItem rewardPrefab;

    private int nowLevel;

    private int nextLevel;

    private int maxLevel;

    public UILabel nowLevelLable;

    public UILabel nextLevelLable;

    public GameObject arrowsRight;

    public GameObject arrowsLeft;

    public UITexture chongZhiBar;

    public UILabel chongZhiLable;

    private int id;

    private int nowChongZhiNum;

    private int maxChongZhiNum;

    public UIGrid rewardParent;

    private TitleDefLoader titleDefineLoader;

    //箭头开关
    private int arrowsVipLevel;

    void Start() {
        Global.mUIReceive.GetComponent<UIMsgReceive>().mNewVip = this;
        if (titleDefineLoader == null)
        {
            titleDefineLoader = Global.mUIReceive.GetComponent<UIMsgReceive>()._DisplayGround.titleDefLoader;
        }
        Global.mInterClient.SendLuaMsg("vipNew", 100, string.Empty);
    }

    /// <summary>
    /// Expects 'main#id;rewards' before any '?'. main is '_' separated as max level, current level,
    /// a field not read here, current recharge and recharge target. Example:
    /// '15_3_0_200_500#3;1001x2_1002x5' gives level 3 of 15, next level 4, progress 200/500, id 3
    /// and two reward items.
    /// </summary>
    public void HandleMainData(string msg) {
        string[] returnAll = msg.Split(new char[] { '?' });
        string[] returnMsg = returnAll[0].Split(new char[] { '#' });
        string[] returnMainAll = returnMsg[0].Split(new char[] { '_' });
        string[] returnRewardAll = returnMsg[1].Split(new char[] { ';' });
        string[] returnReward = returnRewardAll[1].Split(new char[] { '_' });
        id = int.Parse(returnRewardAll[0]);
        ParseMainSawData(returnMainAll);
        InitRewardItem(returnReward);
        arrowsBtnStatus();
    }

    /// <summary>
    /// Expects 'id;rewards' before any '?' and leaves levels and progress as they were.
    /// </summary>
    public void HandleFanYeData(string msg) {
        string[] returnAll = msg.Split(new char[] { '?' });
        string[] returnMsg = returnAll[0].Split(new char[] { ';' });
        returnAll = returnMsg[1].Split(new char[] { '_' });
        id = int.Parse(returnMsg[0]);
        SetMainSaw();
        InitRewardItem(returnAll);
    }

    private void ParseMainSawData(string[] stringList) {
        nowLevel = int.Parse(stringList[1]);
        maxLevel = int.Parse(stringList[0]);
        arrowsVipLevel = nowLevel;
        // At or above the max there is no next level, and 0 marks that for SetOtherData.
        if (nowLevel >= maxLevel) {
            nextLevel = 0;
        } else {
            nextLevel = nowLevel + 1;
        }
        nowChongZhiNum = int.Parse(stringList[3]);
        maxChongZhiNum = int.Parse(stringList[4]);
        SetMainSaw();
        SetOtherData();
    }

    private void SetOtherData() {
        nowLevelLable.text = nowLevel.ToString();
        // With no next level, the next-level label keeps its old text and the recharge button is
        // hidden.
        if (nextLevel > 0) {
            nextLevelLable.text = nextLevel.ToString();
        } else {
            goChongZhiBut.gameObject.SetActive(false);
        }
        chongZhiLable.text = nowChongZhiNum.ToString() + "/" + maxChongZhiNum.ToString();
        // Float division: 200 of 500 fills 0.4, and a target of 0 gives NaN or infinity instead of
        // throwing.
        chongZhiBar.fillAmount = (float)nowChongZhiNum / maxChongZhiNum;
    }

    private void SetMainSaw() {
        SetMainTexture(id);
        nameSprite.spriteName = "newvip" + id;
    }

    private void InitRewardItem(string[] stringList) {
        // Old reward items are removed first, so each reply replaces the list.
        foreach (Transform child in rewardParent.transform) {
            Destroy(child.gameObject);
        }
        for (int i = 0; i < stringList.Length; i++) {
            // Each entry must hold an item id and a count split by 'x', or the index or int.Parse
            // throws.
            string[] singleReward = stringList[i].Split(new char[] { 'x' }, StringSplitOptions.RemoveEmptyEntries);
            ZXJLItem item = Instantiate(rewardPrefab);
            item.transform.parent = rewardParent.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = new Vector3(0.7f, 0.7f, 0);
            item.Init(int.Parse(singleReward[0]), int.Parse(singleReward[1]));
        }
        rewardParent.repositionNow = true;
        rewardParent.Reposition();
    }

    private void SetMainTexture(int id) {
        Transform t = transform.FindChild("MainTexture");
        UITexture tex = t == null ? null : t.GetComponent<UITexture>();
        if (tex != null) {
            tex.mainTexture = Global.TextAssetToTexture("NewVip/vip" + id);
            tex.MakePixelPerfect();
        }
    }

    public void OnChongZhiClick() {
        Msgparam tmpParam = new Msgparam();
        tmpParam.msgType = 5890;
        Global.mUIReceive.SendMessage("uiToui", tmpParam);
        Debug.Log("去充值");
    }

    public void OnLeftClick() {
        arrowsVipLevel--;
        arrowsBtnStatus();
        Global.mInterClient.SendLuaMsg("vipNew", 101, arrowsVipLevel.ToString());
    }

    public void OnRightClick() {
        arrowsVipLevel++;
        arrowsBtnStatus();
        Global.mInterClient.SendLuaMsg("vipNew", 101, arrowsVipLevel.ToString());
    }

    private void arrowsBtnStatus() {
        // The left arrow shows only above 12 and the right only below maxLevel, so browsing that
        // starts in that range stays between 12 and maxLevel.
        if (arrowsVipLevel > 12) {
            arrowsLeft.SetActive(true);
        } else {
            arrowsLeft.SetActive(false);
        }
        if (arrowsVipLevel < maxLevel) {
            arrowsRight.SetActive(true);
        } else {
            arrowsRight.SetActive(false);
        }
    }
}
