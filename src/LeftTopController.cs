/*
 * Drives the top-left HUD: money labels, combat-power digits, level text, portrait, VIP badge,
 * HP/MP bars and the attack-mode controls. The public `start` waits half a second before reading
 * the main character from `Global.mInterClient`, then fills the widgets; `Update` re-reads the VIP
 * level once per second. `ShowModePanel` builds a mode picker whose buttons call back into
 * `modeButton`. Clicks anywhere close that picker through `OnMouseEvent`. Two coroutines fade
 * sprites: a pulsing peace-mode warning and a reborn-level background that fades in.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using AFEngine;
using InterMsg;

public class LeftTopController : MonoBehaviour
{
    public UIMsgReceive _UIMsgReceive;
    public UILabel Level;
    public List<UISprite> powerSpriteList;
    public UISprite PeaceMode;
    public UISprite Portrait;
    public UISprite VipButtonBg;
    public UISprite NewVipButtonBg;

    public UISprite mLeftTopBG;
    public UISprite mLeftTopBG2;
    GameObject ModePanel;
    public UILabel Label_Coin;   //金币
    public UILabel Label_GameMoney;//元宝
    private float mUpdateTime = 0;
    int VipStatus = 0; //VIP特权  0关闭 1开启
    bool ModePanelOver = false;
    public GameObject TsakButton;
    public GameObject BuffButton;

    public UISprite VipButtonEffect;
    public GameObject VipButtonEffecObj;
    public GameObject VipButtonEffectT;
    public GameObject RolePanel;

    private float AttackModePromptTime = 0;

    //Email
    public UILabel mEmailNumLab;
    public GameObject mEmailGo;

    //button
    public GameObject mEveryDayButton;
    public GameObject mTransactionButton;
    public GameObject mActivityButton;

    //ActivityButtonList
    public UIGrid mActivityButtonList;
    public UIAnchor mActivityButtonListAnchor;
    public UILabel mActivityMsg_Label;

    //主角信息用
    public UISprite mpSprite;
    public UISprite hpSprite;
    public UILabel lblMp;
    public UILabel lblHp;
    public UILabel lblYuanbao;
    public UILabel lblJinbi;

    /// <summary>
    /// Keys are job ids 100 to 102 and values are portrait sprite names. `SetPortrait` indexes
    /// these maps directly, so any other job id throws `KeyNotFoundException`.
    /// </summary>
    private Dictionary<int, string> boyJobHeadDic = new Dictionary<int, string>()
    {
        { 100, "MalePriests" },
        { 101, "MaleMaster" },
        { 102, "MaleSoldiers" }
    };

    private Dictionary<int, string> girlJobHeadDic = new Dictionary<int, string>()
    {
        { 100, "FemalePriests" },
        { 101, "FemaleMaster" },
        { 102, "FemaleSoldiers" }
    };

    //清空掉血文字
    public void ClearCritText()
    {
        RisingText[] riseTexts = gameObject.transform.GetComponentsInChildren<RisingText>();
        foreach (RisingText rise in riseTexts)
        {
            GameObject.Destroy(rise.gameObject);
        }
    }

    public void OpenChongzhiJiemian()
    {
        Global.OpenCloseSound();
        FullShieldWindowMsg tMsg = new FullShieldWindowMsg("充值");
        InterSource.Msgparam keyV = new InterSource.Msgparam(1, 0, tMsg);
        Global.mUIReceive.SendMessage("uiToui", keyV);
    }

    public void UpdateYuanbaoJinbi()
    {
        UpdateMoney();
    }

    /// <summary>
    /// Writes the gold and ingot labels in short form via Global.GetShortNum. With no client or
    /// main character it writes "0" to both.
    /// </summary>
    void UpdateMoney()
    {
        if (Global.mInterClient == null || Global.mInterClient.mMainCharacter == null)
        {
            lblYuanbao.text = lblJinbi.text = "0";
            return;
        }
        int num = Global.mInterClient.mMainCharacter.mGameMoney;
        lblJinbi.text = Global.GetShortNum(num);
        num = Global.mInterClient.mMainCharacter.mVCoin;
        lblYuanbao.text = Global.GetShortNum(num);
    }

    /// <summary>
    /// This is not the Unity `Start` message name, so it runs only when called. It halts any
    /// running peace-mode pulse by its string name, which works because `AttackModePrompt` starts
    /// it by name. It then restores full alpha so the next prompt begins from a clean state.
    /// </summary>
    public void start()
    {
        UpdateMoney();
        StartCoroutine(wait());
        StopCoroutine("AttackModePromptUpdate");
        AttackModePromptTime = 0f;
        PeaceMode.alpha = 1;
        mTransactionButton.SetActive(false);        
        mActivityButton.SetActive(false);
    }

    IEnumerator wait()
    {
        // The half-second delay gives the client time to have a main character before
        // `SetPortrait`, `UpdatePower` and the level text dereference it without null checks.
        yield return new WaitForSeconds(0.5f);
        NewVipStatusChange();
        SetPortrait();
        modeButton("0.PeaceButton");
        UpdatePower();
        // For example, reborn level 2 and level 45 give "[2转] Lv.45".
        Level.text = "[" + Global.mInterClient.mMainCharacter.mRebornLevel.ToString() + "转] Lv." + Global.mInterClient.mMainCharacter.mLevel.ToString();

        //角色名
        string strName = Global.mInterClient.mMainCharacter.mName;
        if (strName != null && strName != string.Empty)
        {
            Regex regex = new Regex(@"【(.*?)区】");
            Match match = regex.Match(strName);
            if ((regex != null) && (!string.IsNullOrEmpty(match.Value)))
            {
                strName = strName.Replace(match.Value, string.Empty);
            }
        }       
    }

    /// <summary>
    /// Each decimal digit of `mAllce` becomes a sprite whose name is that digit. Unused slots are
    /// hidden. For example, 4215 with six sprites shows 4, 2, 1, 5 and hides the last two. The list
    /// must hold at least as many sprites as the number has digits.
    /// </summary>
    public void UpdatePower()
    {
        //攻击力
        string pow = Global.mInterClient.mMainCharacter.mAllce.ToString();
        int nPowLen = pow.Length;
        int nCount = powerSpriteList.Count;
        for (int i = 0; i < nPowLen; i++)
        {
            string sNumber = pow.Substring(i, 1);
            powerSpriteList[i].spriteName = sNumber;
            powerSpriteList[i].gameObject.SetActive(true);
        }
        for (int j = nPowLen; j < nCount; j++)
        {
            powerSpriteList[j].gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        MsgDispatch.AddListener(MsgType.GAME_MOUSE_BEGIN, OnMouseEvent);
    }

    void OnDisable()
    {
        MsgDispatch.RemoveListener(MsgType.GAME_MOUSE_BEGIN, OnMouseEvent);
    }

    /// <summary>
    /// The boxed param must be an int. State 11 works in two steps: the first one seen while the
    /// picker exists only sets `ModePanelOver`, and the next one destroys the picker. So the click
    /// that opened it does not close it at once.
    /// </summary>
    private void OnMouseEvent(object param)
    {
        int inputState = (int)param;

        if (ModePanel != null)
        {
            if (inputState == 11 && ModePanelOver)
            {
                Destroy(ModePanel);
                ModePanelOver = false;
            }
            else
            {
                if (!ModePanelOver)
                    ModePanelOver = inputState == 11;
            }
        }
    }

    void Update()
    {
        if (Global.mInterClient == null || Global.mInterClient.mMainCharacter == null) return;

        // Unscaled time keeps the one-second VIP refresh on real time, also while paused.
        mUpdateTime += Time.unscaledDeltaTime;
        if (mUpdateTime > 1)
        {
            // Resetting to zero rather than subtracting drops any leftover time, so checks are at
            // least one second apart.
            mUpdateTime = 0;
            NewVipStatusChange();
        }
    }

    /// <summary>
    /// Writes the sprite name only when it differs, which avoids reassigning an unchanged sprite.
    /// </summary>
    void VipStatusChange()
    {
        VipStatus = UIMsgReceive.VIPTIME > 0 ? 1 : 0;

        switch (VipStatus)
        {
            case 0:
                if (VipButtonBg.spriteName != "vip_h")
                {
                    VipButtonBg.spriteName = "vip_h";
                }
                break;

            case 1:
                if (VipButtonBg.spriteName != "VIP_c")
                {
                    VipButtonBg.spriteName = "VIP_c";
                }
                break;
        }
    }

    /// <summary>
    /// Levels 1 to 9 use one sprite: 7 gives "vip_7" and clears the second sprite. Higher levels
    /// split into tens and units: 23 gives "vip_2" and "vip_3". Level 0 or below hides the badge.
    /// Both child names must exist under `NewVipButtonBg`, or `FindChild` fails.
    /// </summary>
    void NewVipStatusChange()
    {
        UISprite vipBackground = NewVipButtonBg.transform.FindChild("newvipLevel1").GetComponent<UISprite>();
        UISprite vipSprite = NewVipButtonBg.transform.FindChild("newvipLevel2").GetComponent<UISprite>();

        if (UIMsgReceive.NEWVIPLEVEL > 0)
        {
            NewVipButtonBg.gameObject.SetActive(true);
            int tLevel = UIMsgReceive.NEWVIPLEVEL / 10;
            if (tLevel < 1)
            {
                vipBackground.spriteName = "vip_" + UIMsgReceive.NEWVIPLEVEL;
                vipSprite.spriteName = null;
            }
            else
            {
                vipBackground.spriteName = "vip_" + tLevel;
                vipSprite.spriteName = "vip_" + UIMsgReceive.NEWVIPLEVEL % 10;
            }
        }
        else
        {
            NewVipButtonBg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the first '?'-separated field is used. A non-numeric field makes `int.Parse` throw. The
    /// badge changes on the next one-second tick in `Update`, not here.
    /// </summary>
    public void HandleNewVipData(string msg)
    {
        string[] param = msg.Split('?');
        UIMsgReceive.NEWVIPLEVEL = int.Parse(param[0]);
    }

    /// <summary>
    /// The case labels are button GameObject names, which is what `LeftTopSendMsg` sends in Name
    /// mode. They map to mode codes 100 to 105, the same codes `LeftTopOther.Init` uses. Unknown
    /// names do nothing.
    /// </summary>
    public void modeButton(string str)
    {
        switch (str)
        {
            case "5.AllButton"://全体模式
                Global.mInterClient.ChangeAttackMode(100);
                break;

            case "2.CampButton"://阵营模式
                Global.mInterClient.ChangeAttackMode(105);
                break;

            case "1.EvilButton"://善恶模式
                Global.mInterClient.ChangeAttackMode(104);
                break;

            case "3.GuildButton"://行会模式
                Global.mInterClient.ChangeAttackMode(103);
                break;

            case "0.PeaceButton"://和平模式
                Global.mInterClient.ChangeAttackMode(101);
                break;

            case "4.TeamButton"://组队模式
                Global.mInterClient.ChangeAttackMode(102);
                break;
        }
    }

    public void TeamClick()
    {
        InterSource.Msgparam msgParam = new InterSource.Msgparam();
        // The panel type plus one is sent when the team panel is already showing, so the same
        // button toggles the panel.
        if (Team.IsShowingTeam())
        {
            msgParam.msgType = (int)UIManager.UI_TYPE.TEAM_PANEL + 1;
        }
        else
        {
            msgParam.msgType = (int)UIManager.UI_TYPE.TEAM_PANEL;
        }
        _UIMsgReceive.uiToui(msgParam);
    }

    public void SmallAssistantClick()
    {
        InterSource.Msgparam msgParam = new InterSource.Msgparam();
        msgParam.msgType = (int)UIManager.UI_TYPE.SMALL_ASSISTANT;
        _UIMsgReceive.uiToui(msgParam);
    }

    /// <summary>
    /// Warns only in peace mode (101) when the attack target's object type is 501. A new warning
    /// starts the coroutine; a warning during a running pulse only refills the timer to 3 seconds,
    /// so two pulses never run at once.
    /// </summary>
    public void AttackModePrompt(int SkillID)
    {
        if (Global.mInterClient.mMainCharacter == null || DisplayMap.mTarget == null || DisplayMap.mTarget.AttackTarget == null) return;
        if (Global.mInterClient.mMainCharacter.mAttackMode == 101 &&
            DisplayMap.mTarget.AttackTarget.mObjectType == 501 &&
            !AllTarget(SkillID))
        {
            if (AttackModePromptTime <= 0)
            {
                AttackModePromptTime = 3f;
                StartCoroutine("AttackModePromptUpdate");
            }
            else
            {
                AttackModePromptTime = 3f;
            }
        }
    }

    /// <summary>
    /// Alpha moves 0.05 per frame between about 0.05 and 0.95. `yield return false` waits one
    /// frame.
    /// </summary>
    IEnumerator AttackModePromptUpdate()
    {
        bool alphaUp = false;
        while (AttackModePromptTime > 0)
        {
            AttackModePromptTime -= Time.unscaledDeltaTime;
            if (alphaUp)
            {
                PeaceMode.alpha += 0.05f;
            }
            else
            {
                PeaceMode.alpha -= 0.05f;
            }
            if (PeaceMode.alpha <= 0.05f)
            {
                alphaUp = true;
            }
            else if (PeaceMode.alpha >= 0.95f)
            {
                // Near the end (under 0.2 s left) the pulse stops only at its bright peak, so the
                // icon ends fully visible.
                if (AttackModePromptTime < 0.2)
                {
                    AttackModePromptTime = 0f;
                    PeaceMode.alpha = 1;
                }
                else
                {
                    alphaUp = false;
                }
            }
            if (AttackModePromptTime <= 0 && PeaceMode.alpha != 1)
            {
                // If time runs out mid-fade, time is added back for the frames needed to reach
                // full alpha. At alpha 0.5 rising, that is 10 frames of `deltaTime`. If alpha is
                // still falling, 20 more frames cover the dip to the bottom first.
                AttackModePromptTime = (1f - PeaceMode.alpha) / 0.05f * Time.deltaTime;
                if (!alphaUp)
                {
                    AttackModePromptTime += 20 * Time.deltaTime;
                }
            }
            yield return false;
        }
        yield return false;
    }

    //转数提升
    public void RebornlevelUp()
    {
        // Runs only while the background is not yet opaque. After a 3-second wait,
        // `RebornlevelUpUpdate` raises alpha by 0.025 per frame, so it is fully visible after
        // about 40 frames.
        if (mLeftTopBG2.alpha < 1)
        {
            StartCoroutine("RebornlevelUpUpdate");
        }
    }

    IEnumerator RebornlevelUpUpdate()
    {
        yield return new WaitForSeconds(3);
        bool alphaUp = true;
        while (alphaUp)
        {
            mLeftTopBG2.alpha += 0.025f;
            if (mLeftTopBG2.alpha >= 1)
            {
                alphaUp = false;
                mLeftTopBG2.alpha = 1;
            }
            yield return null;
        }
    }

    public bool AllTarget(int SkillID)
    {
        return false;
    }

    /// <summary>
    /// Hiding destroys the mode picker first, so it is not left floating. It then slides
    /// `RolePanel` to local y 530 and `BuffButton` to x 64. Showing moves only `RolePanel` back to
    /// y 0.
    /// </summary>
    public void HideRolePanel(bool Hide)
    {
        if (Hide)
        {
            if (ModePanel != null)
            {
                GameObject.Destroy(ModePanel);
                ModePanelOver = false;
            }
            iTween.MoveTo(RolePanel, iTween.Hash("position",
                new Vector3(RolePanel.transform.localPosition.x, 530, RolePanel.transform.localPosition.z),
                "time", 0.7f, "EaseType", iTween.EaseType.easeOutBack, "islocal", true));
            iTween.MoveTo(BuffButton, iTween.Hash("position",
                            new Vector3(64, BuffButton.transform.localPosition.y, BuffButton.transform.localPosition.z),
                            "time", 0.5f, "EaseType", iTween.EaseType.easeInOutBack, "islocal", true));
        }
        else
        {
            iTween.MoveTo(RolePanel, iTween.Hash("position",
                           new Vector3(RolePanel.transform.localPosition.x, 0, RolePanel.transform.localPosition.z),
                           "time", 0.4f, "EaseType", iTween.EaseType.linear, "islocal", true));
        }
    }

    private void SetPortrait()
    {
        int sex = Global.mInterClient.mMainCharacter.mGender;
        int job = Global.mInterClient.mMainCharacter.mJob;
        // A gender other than male or female leaves the current portrait unchanged.
        if (sex == (int)IGPlayerData.SEX.MALE)
        {
            Portrait.spriteName = boyJobHeadDic[job];
        }
        else if (sex == (int)IGPlayerData.SEX.FEMALE)
        {
            Portrait.spriteName = girlJobHeadDic[job];
        }
    }

    public void OpenAttribute()
    {
        InterSource.Msgparam msgClient = new InterSource.Msgparam();
        msgClient.msgType = (int)UIManager.UI_TYPE.PERSON_INFO + 1;
        msgClient.msgDirection = (int)UIManager.UI_TYPE.MAIN_INTERFACE;
        _UIMsgReceive.SendMessage("uiToui", msgClient);
    }

    public void OpenVIP()
    {
        FullShieldWindowMsg tMsg = new FullShieldWindowMsg("VIP等级");
        InterSource.Msgparam keyV = new InterSource.Msgparam(1, 0, tMsg);
        _UIMsgReceive.uiToui(keyV);
    }

    public void ShowModePanel()
    {
        // Only one picker exists at a time. Its `LeftTopOther` gets this HUD object as the target,
        // so its buttons' messages reach `modeButton`. `Init` needs that target set, and so runs
        // after it.
        if (ModePanel == null)
        {
            ModePanel = Instantiate(Resources.Load("GameController/Prefab/LeftTop/Prefab/OtherPanel")) as GameObject;
            ModePanel.transform.parent = gameObject.transform;
            ModePanel.transform.localPosition = new Vector3(305, -118, -40);
            ModePanel.transform.localScale = Vector3.one;
            LeftTopOther tOther = ModePanel.GetComponent<LeftTopOther>();
            tOther.leftTop_Panel = gameObject;
            tOther.Init();
        }
    }

    public void ClickSound()
    {
        Global.OpenCloseSound();
    }

    public void HpMpUpdate()
    {
        // A zero maximum gives an infinite or NaN ratio. The next two lines replace it with 0.
        float per1 = (float)Global.mInterClient.mMainCharacter.mMp / (float)Global.mInterClient.mMainCharacter.mMaxMp;
        float per2 = (float)Global.mInterClient.mMainCharacter.mHp / (float)Global.mInterClient.mMainCharacter.mMaxHp;
        if (Global.mInterClient.mMainCharacter.mMaxMp == 0) per1 = 0;
        if (Global.mInterClient.mMainCharacter.mMaxHp == 0) per2 = 0;
        // A full bar is a fill of 0.346 for MP and 0.364 for HP, not 1. For example, MP 50 of 200
        // gives a fill of 0.0865 and the label "25%". The `(int)` cast truncates, so 99.9% shows
        // "99%".
        mpSprite.fillAmount = per1 * 0.346f;
        hpSprite.fillAmount = per2 * 0.364f;
        lblHp.text = ((int)(per2 * 100)).ToString() + "%";
        lblMp.text = ((int)(per1 * 100)).ToString() + "%";
    }
}
