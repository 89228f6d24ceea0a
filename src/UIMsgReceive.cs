/*
 * Tears down in-game state when the client leaves a running session, then sends the UI back
 * through EnterGame. CleanSelectCharData and CleanConnectAgainData reset DisplayMap statics, clear
 * the shared queue under its lock, destroy transient panels, null their fields and clear their
 * open flags, then unload unused assets and force a GC. IsBackToLogin picks between
 * BackToLogin(true) and GoConnectAgain. GoConnectAgain sets the reconnect back-state and posts
 * SetConnectAgainProc before it runs the cleanup. Panels are opened or closed by sending Msgparam
 * values through uiToui, and small helpers handle panel depth, the loading ring, digit stripping
 * and deferred GC.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using InterMsg;
using AF.Character;

public partial class UIMsgReceive : MonoBehaviour
{
#region CleanSelectCharData
	
	/// <summary>
	/// 清空界面数据
	/// </summary>
    private void CleanSelectCharData()
    {
        ClearEventTrigger();
		
        GameCameraEffect.InMap();
		// One Msgparam instance is reused for three uiToui calls: LoadingBar here, NewPlayerTips
		// below, and finally type 1 after EnterGame. Each call sees only the msgType assigned just
		// before it.
		InterSource.Msgparam param = new InterSource.Msgparam();
        param.msgType = (int)SysDefines.MsgType.LoadingBar;
        this.uiToui(param);
		
        GameMsgReceive.ClearAttackEffectList();

        if (mNewFunctionTipsSpecial != null)
        {
            mNewFunctionTipsSpecial.DestroyTheEnd();
        }
        OplayerS.OpenOtherPlayer(false,true);
        // The preloader is destroyed and its static reference nulled, so later null checks here
        // and in ShowNoNetworkTips skip it.
        if (DisplayMap.mVDDPreLoader != null)
        {
            DisplayMap.mVDDPreLoader.DestroyTheEnd();
            DisplayMap.mVDDPreLoader = null;
        }
        // Movement and the attack target are cleared while the target object still exists. It is
        // destroyed only after the interclient is torn down further down.
        if (DisplayMap.mTarget != null)
        {
            DisplayMap.mTarget.StopMove();
            DisplayMap.mTarget.AttackTarget = null;
        }
        DisplayMap.mIsCrossAuto = false;
        DisplayMap.mUpdatePos = false;
        DisplayMap.mIsOutHookPoint = false;
        DisplayMap.mLastFindTargetID = 0;
        DisplayMap.mLastFindTargetName = string.Empty;
        DisplayMap.mLastTarget = string.Empty;
        XmlDataParse.BeginPickUp = false;
        DisplayMap.mIsPickUpItem = 0;
        DisplayMap.mStartFindTarget = false;
        _DisplayGround.isingame = false;
        OplayerS.CloseAllPanel();

        // The clear runs under the queue's own lock so it cannot interleave with other code
        // holding that lock. Pending entries are dropped, not handled after teardown.
        lock (queue)
        {
            queue.Clear();
        }
        // The NewPlayerTips message is sent only while that panel exists.
        if (newPlayerTipsPanel != null)
        {
            param.msgType = (int)SysDefines.MsgType.NewPlayerTips;
            this.uiToui(param);
        }
        Global.mInterClient.DestroyTheEnd();
        //移除目标
        if (DisplayMap.mTarget != null)
        {
            DisplayMap.mTarget.DestroyTheEnd();
            UnityEngine.Object.Destroy(DisplayMap.mTarget.gameObject);
        }
        if (fbcounttimePanel != null)
        {
            // GetComponent is used without a null check, so a non-null fbcounttimePanel must carry
            // an FBCOUNTTIME. Its TimeAnchor is destroyed separately from the panel.
            FBCOUNTTIME fc = fbcounttimePanel.GetComponent<FBCOUNTTIME>();
            if (fc.TimeAnchor != null)
            {
                UnityEngine.Object.Destroy(fc.TimeAnchor);
            }
            // Each transient panel below is handled the same way: destroy it, null its field and
            // clear its open flag. The next open request then finds it in the closed state.
            Destroy(fbcounttimePanel);
            fbcounttimePanel = null;
            fbcountopenFlag = false;
        }
        if (pkcounttimePanel != null)
        {
            Destroy(pkcounttimePanel);
            pkcounttimePanel = null;
            pkcountopenFlag = false;
        }
        if (zyzPanel != null)
        {
            Destroy(zyzPanel);
            zyzPanel = null;
            zyzopenFlag = false;
        }
        ShowLeftTaskPanel(true);
        if (GuildBossWarFun != null)
        {
             GuildBossWarFun.SetGuildWarHurtShow(false);
        }
        if (teaminvitePanel != null)
        {
            Destroy(teaminvitePanel);
            teaminvitePanel = null;
            TeamInviteopenFlag = false ;
        }
        if (teamreqPanel != null)
        {
            Destroy(teamreqPanel);
            teamreqPanel = null;
            TeamReqopenFlag = false;
        }
        // The mthj panel survives when the current map id contains "mthj". Otherwise it is
        // destroyed, and SelectOnePlayer(false) clears mUsePlayerLast and refreshes the ghost
        // cloth.
        if( mthjPanel != null && ! Global.mInterClient.mMap.mMap_ID.Contains("mthj")  )
        {
            Destroy(mthjPanel);
            mthjPanel = null;
            MthjopenFlag = false;
            SelectOnePlayer(false);
            Debug.Log("destroy摩天幻境！！！");
        }
        _xmlDataParse.TaskButtonClick();
        if (itemTipPanel.gameObject.activeSelf)
        {
            itemTipPanel.gameObject.SetActive(false);
        }

        // Every tip id recorded in TipsNum is closed here. The collection itself is emptied a few
        // lines later, outside the loop.
        foreach (int tip in TipsNum)
        {
            ClosePanel(tip, true);
        }
        if (littleMap.ShowRightTop==false)
        {
            littleMap.PickUpMapPanel();
        }
        Liveaddpoint = 0 ;
        TipsNum.Clear();
        _ChatMessage.SkillTips.Clear();
        _ChatMessage.IsShowSkillTip = false;
        RecPKHDTS = true;
        // Type is left at its default of 0, so the loading ring panel gets depth 5 with an
        // automatic render queue.
        SetDepth(JiaZai, 5);
        littleMap.CancelTips();
        littleMap.ReSetIconPos();
        _HDTSController.ClearClose();
        _ChatMessage.ItemList.Clear();
        ChatMessage.isChangItem = false;
        mHotKey.OpenHotkey = false;
        leftTopController.ClearCritText();
        DisplayMap.ChangeMapLoading = false;
        DisplayMap.mAutoFightState = 0;
        DisplayMap.CleanData(false);
        _xmlDataParse.CleanData();
        
        DisplayMap.DestroyTheEnd(false);
        this._gameMsgReceive._hookController.HideAutoTips();
        this._gameMsgReceive.MeetList.Clear();
        
        this._gameMsgReceive.CleanPlayerItem();
		
		//处理掉线不重新登录的情况，再次登录
        this._LoginController.GameCon.SetActive(false);
        // Buff is moved under the parent of the game panel controller and emptied, after GameCon
        // has been deactivated.
        this._gameMsgReceive.Buff.transform.parent = this._GamePanelController.transform.parent;
        this._gameMsgReceive.Buff.RemoveAllBuffItem();
        this._LoginController.LittleMap.SetActive(false);
        this._ChatMessage.gameObject.SetActive(false);
        AddMainPanelAlpha = false;
        // The main panel is left at a near-zero alpha rather than 0, with AddMainPanelAlpha
        // cleared.
        mMainPanel.alpha = 0.001f;
        _LoginController.EnterGame();
        param.msgType = 1;
        this.uiToui(param);
		
        DisplayMap.initflag = false;
        DisplayMap.mFlyToFight = false;
        DisplayMap.mOneSkill = 0;
        DisplayMap.mIsDoTask = false;
        // These target-search fields were already reset above. Resetting them again after
        // EnterGame and the type-1 message clears anything written during those calls.
        DisplayMap.mLastFindTargetID = 0;
        DisplayMap.mLastFindTargetName = string.Empty;
        DisplayMap.CouldUseFeiXie = false;
        
        if(GuidePanel != null)
		{
			GuidePanel.CloseGuide(false);
		}
        if (mFBStatistics != null)
        {
            mFBStatistics.Close();
            mFBStatistics = null;
        }
        FunctionLevel.Clear();
        mLocalEmail.Clear();
        Global.ReplaceWelcomeName = true;
        DisplayMap.mTmzcState = string.Empty;
        XmlDataParse.mIsFirstOpenTask = true;
        PanelOut(false,false);
        ShowJHM = false;
        if (this.mTaskTips.activeSelf)
        {
            mTaskTips.SetActive(false);
        }
        if (this.confirmWindow.gameObject.activeSelf)
        {
            confirmWindow.PressCancle();
        }
        _GamePanelController.CloseRedShine();
        _ChatMessage.Clear();
        // Asset unloading and a full GC run last, after every panel and the target have been
        // handed to Destroy.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

#endregion	
	
#region ShowNoNetworkTips
	
	/// <summary>
	/// 显示网络异常处理界面
	/// </summary>
    private void ShowNoNetworkTips()
    {
        // Returns at once while the tips panel is already up or a player target still exists. The
        // no-network tips are therefore shown only once, and only when no target is present.
        if (noNetworkTipsPanel != null || DisplayMap.mTarget != null)
        {
            return;
        }

        // startChange is cleared only when a camera size change is in progress.
        if (DisplayMap.ChangeCameraSize)
        {
            LoginController.startChange = false;
        }
        ResetUICamera();

		if (this._LoginController.mBg != null)
		{
			this._LoginController.ShowStaticBG();
		}

        //定义变量
        InterSource.Msgparam param;
        //播放背景音乐waiting
        if (mNewFunctionTipsSpecial != null)
        {
            mNewFunctionTipsSpecial.DestroyTheEnd();
        }
        DisplayMap.ChangeMapLoading = false;
        _LoginController.mCheckNet = false;
        // Assumes _tenLoopSound carries an AudioSource. The looping sound is stopped before the
        // login sound starts.
        _tenLoopSound.GetComponent<AudioSource>().Stop();
        PlayDengLuSound();

        param = new InterSource.Msgparam();
        this.OplayerS.OpenOtherPlayer(false,true);
        if (DisplayMap.mVDDPreLoader != null)
        {
            DisplayMap.mVDDPreLoader.DestroyTheEnd();
            DisplayMap.mVDDPreLoader = null;
        }
        // A visible reconnect prompt is closed before the no-network tips are requested, so both
        // are not shown together.
        if (connectAgainTipsPanel != null)
        {
            ClosePanel(CONNECTAGAINTIPS, true);
        }

        if (noNetworkTipsPanel == null)
        {
            param.msgType = NONETWORKTIPS;
            this.uiToui(param);
        }
        if (itemTipPanel.gameObject.activeSelf)
        {
            itemTipPanel.gameObject.SetActive(false);
        }
        DisplayMap.mUpdatePos = false;
        DisplayMap.mIsOutHookPoint = false;
        // Unlike the cleanup methods, which call PanelOut(false,false), this passes true as the
        // first argument.
        PanelOut(true,false);
        OplayerS.CloseAllPanel();
    }

#endregion
    private void ShowConnectAgainTips()
    {
        if (DisplayMap.ChangeCameraSize)
        {
            LoginController.startChange = false;
        }
        ResetUICamera();

        if (this._LoginController.mBg != null)
        {
            this._LoginController.ShowStaticBG();
        }

        // The value returned by isSessionValid is not used here.
        m_Recieve.isSessionValid();
    }
    private void GoConnectAgain()
    {
        // ClearEventTrigger runs even when the method then returns early because a reconnect
        // prompt already exists.
        ClearEventTrigger();
        if (connectAgainTipsPanel != null) return;

        InterSource.Msgparam param = new InterSource.Msgparam(1, 1);
        this.uiToui(param);

        _LoginController.mCheckNet = false;
        GameCameraEffect.DestroyMapLoading();
        mDelayDialog = false;
        DisplayMap.mIsAutoLogin = true;
        // The back-state is set to BACK_STATE_CONNECTAGAIN (3) before SetConnectAgainProc is
        // posted and the cleanup runs.
        mBackState = BackStateFromGame.BACK_STATE_CONNECTAGAIN ;

        InterSource.Msgparam kmsg = new InterSource.Msgparam();
        kmsg.msgType = (int)SysDefines.MsgType.SetConnectAgainProc;
        this.uiToui(kmsg);
        CleanConnectAgainData();
        _tenLoopSound.GetComponent<AudioSource>().Stop();
        PlayDengLuSound();
    }
    /// <summary>
    /// Mirrors CleanSelectCharData, with these differences. It also sends CleanHurtEffect and
    /// closes the character panel. It skips GameCameraEffect.InMap, the attack effect list, the
    /// preloader and the mthj panel. It sends no type-1 message after EnterGame.
    /// </summary>
    private void CleanConnectAgainData()
    {
        ClearEventTrigger();

        InterSource.Msgparam param;
        param = new InterSource.Msgparam();
        param.msgType = (int)SysDefines.MsgType.LoadingBar;
        this.uiToui(param);
        param.msgType = (int)SysDefines.MsgType.CleanHurtEffect;
        this.uiToui(param);
        if (DisplayMap.mTarget != null)
        {
            DisplayMap.mTarget.StopMove();
            DisplayMap.mTarget.AttackTarget = null;
        }
        DisplayMap.ChangeMapLoading = false;
        DisplayMap.mIsCrossAuto = false;
        DisplayMap.mUpdatePos = false;
        DisplayMap.mIsOutHookPoint = false;
        DisplayMap.mLastTarget = string.Empty;
        _DisplayGround.isingame = false;
        lock (queue)
        {
            queue.Clear();
        }

        // The character panel is closed through ClosePanel with the CHAR id, and the cached
        // reference is then dropped.
        if (mCharacterPanel != null)
        {
            ClosePanel(CHAR, true);
            mCharacterPanel = null;
        }
        Global.mInterClient.DestroyTheEnd();
        if (newPlayerTipsPanel != null)
        {
            InterSource.Msgparam msgTmp = new InterSource.Msgparam();
            msgTmp.msgType = (int)SysDefines.MsgType.NewPlayerTips;
            this.uiToui(msgTmp);
        }
        //移除目标
        if (DisplayMap.mTarget != null)
        {
            DisplayMap.mTarget.DestroyTheEnd();
            UnityEngine.Object.Destroy(DisplayMap.mTarget.gameObject);
        }
        if (fbcounttimePanel != null)
        {
            FBCOUNTTIME fc = fbcounttimePanel.GetComponent<FBCOUNTTIME>();
            if (fc.TimeAnchor != null)
            {
                UnityEngine.Object.Destroy(fc.TimeAnchor);
            }
            Destroy(fbcounttimePanel);
            fbcounttimePanel = null;
            fbcountopenFlag = false;
        }
        if (pkcounttimePanel != null)
        {
            Destroy(pkcounttimePanel);
            pkcounttimePanel = null;
            pkcountopenFlag = false;
        }
        if (zyzPanel != null)
        {
            Destroy(zyzPanel);
            zyzPanel = null;
            zyzopenFlag = false;

        }
        ShowLeftTaskPanel(true);
        if (GuildBossWarFun != null)
        {
            GuildBossWarFun.SetGuildWarHurtShow(false);
        }
        if (teaminvitePanel != null)
        {
            Destroy(teaminvitePanel);
            teaminvitePanel = null;
            TeamInviteopenFlag = false;
        }
        if (teamreqPanel != null)
        {
            Destroy(teamreqPanel);
            teamreqPanel = null;
            TeamReqopenFlag = false;
        }
        _xmlDataParse.TaskButtonClick();

        foreach (int tip in TipsNum)
        {
            ClosePanel(tip, true);
        }
        Liveaddpoint = 0 ;
        TipsNum.Clear();
        _ChatMessage.SkillTips.Clear();
        _ChatMessage.IsShowSkillTip = false;
        RecPKHDTS = true;
        SetDepth(JiaZai, 5);

        if (itemTipPanel.gameObject.activeSelf)
        {
            itemTipPanel.gameObject.SetActive(false);
        }
        if (littleMap.ShowRightTop == false)
        {
            littleMap.PickUpMapPanel();
        }
        littleMap.CancelTips();
        littleMap.ReSetIconPos();
        _HDTSController.ClearClose();
        _ChatMessage.ItemList.Clear();
        ChatMessage.isChangItem = false;
        mHotKey.OpenHotkey = false;
        leftTopController.ClearCritText();
        OplayerS.CloseAllPanel();
        DisplayMap.mAutoFightState = 0;
        DisplayMap.CleanData(false);
        DisplayMap.DestroyTheEnd(false);
        this._gameMsgReceive._hookController.HideAutoTips();
        this._LoginController.GameCon.SetActive(false);
        this._gameMsgReceive.Buff.transform.parent = this._GamePanelController.transform.parent;
        this._gameMsgReceive.Buff.RemoveAllBuffItem();
        this._LoginController.LittleMap.SetActive(false);
        this._ChatMessage.gameObject.SetActive(false);
        AddMainPanelAlpha = false;
        mMainPanel.alpha = 0.001f;

        this._gameMsgReceive.CleanPlayerItem();
        _xmlDataParse.CleanData();

        XmlDataParse.mIsFirstOpenTask = true;
        PanelOut(false,false);
        if (this.mTaskTips.activeSelf)
        {
            mTaskTips.SetActive(false);
        }
        if (this.confirmWindow.gameObject.activeSelf)
        {
            confirmWindow.PressCancle();
        }
        // EnterGame runs after the chat, task and panel state has been cleared. The DisplayMap
        // fields reset below are cleared after it returns.
        _LoginController.EnterGame();
        DisplayMap.initflag = false;
        DisplayMap.mFlyToFight = false;
        DisplayMap.mOneSkill = 0;
        DisplayMap.mIsDoTask = false;
        DisplayMap.mLastFindTargetID = 0;
        DisplayMap.mLastFindTargetName = string.Empty;
        DisplayMap.CouldUseFeiXie = false;
        XmlDataParse.BeginPickUp = false;
        DisplayMap.mIsPickUpItem = 0;
        DisplayMap.mStartFindTarget = false;
        ShowJHM = false;
        if (GuidePanel != null)
        {
            GuidePanel.CloseGuide(false);
        }
        if (mFBStatistics != null)
        {
            mFBStatistics.Close();
            mFBStatistics = null;
        }
        FunctionLevel.Clear();
        mLocalEmail.Clear();
        _GamePanelController.CloseRedShine();
        _ChatMessage.Clear();
        Global.ReplaceWelcomeName = true;

        DisplayMap.mTmzcState = string.Empty;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    /// <param name="is_backtologin">true.网络切换显示loading,然后进入游戏界面
    ///                              false.显示提示框.</param>
    public void IsBackToLogin(bool is_backtologin)
    {
        // false routes to BackToLogin(true); true starts the reconnect path.
        if (is_backtologin == false)
        {
            BackToLogin(true);
        }
        else
        {
            GoConnectAgain();
        }
    }

#region ShowLoadingBar
	/// <summary>
	/// 显示加载条
	/// </summary>
    public void ShowLoadingBar(int Type = 0, int Depth = 0)
    {
        // Does nothing when loadController is null. Type 1 in SetDepth pins the render queue: with
        // Depth 0, startingRenderQueue becomes DefaultRQ + 0.
        if (loadController != null)
        {
            SetDepth(loadController.gameObject, Depth, 1);
            loadController.StartLoadProcess(Type, false);
        }
    }
	
#endregion

    /// <summary>
    /// Coroutine that waits one second, then casts param to string. A non-string param makes the
    /// cast throw. A null or empty text leaves the authentication tips hidden.
    /// </summary>
    private IEnumerator SessionClosed(object param)
    {
        yield return new WaitForSeconds(1f);
        
        string tips =(string)param;
        if (!string.IsNullOrEmpty(tips))
        {
            _LoginController.tipsText.text = tips;
            _LoginController.mAuthenTips.SetActive(true);
        }
    }

    //活动完成后关闭活动提示界面
    public void ActivityNumHangder(int windowsId)
    {
        // Removes the window id from both activity dictionaries when present. The little map's
        // activity parameters are refreshed even if the id was in neither.
        if (mDisposeFlag != null && mDisposeFlag.ContainsKey(windowsId))
        {
            mDisposeFlag.Remove(windowsId);
        }
        if (mActivityNum != null && mActivityNum.ContainsKey(windowsId))
        {
            mActivityNum.Remove(windowsId);
        }
        littleMap.SetActivityParam();
    }

    public void GetMountData()
    {
    }

	/// <summary>
	/// 设置窗口层级
	/// </summary>
	/// <param name="mPanel"></param>
	/// <param name="mDepth"></param>
	public void SetDepth(GameObject mPanel, int mDepth, int Type = 0)
    {
		// A null panel, or one without a UIPanel component, is ignored.
		if( mPanel == null )
		{
			return ;
		}
		
		UIPanel panel = mPanel.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.depth = mDepth;
            // Type 1 fixes the panel's render queue at DefaultRQ + mDepth, so depth 5 starts at
            // DefaultRQ + 5. Any other Type gives an automatic render queue.
            if (Type == 1)
            {
                panel.renderQueue = UIPanel.RenderQueue.StartAt;
                panel.startingRenderQueue = DefaultRQ + mDepth;
            }
            else
            {
                panel.renderQueue = UIPanel.RenderQueue.Automatic;
            }
            
            // The listed popups get sortingOrder 3 only while fullShiledMgr reports the 角色/属性
            // window as open. Otherwise their sortingOrder is left unchanged.
            if (mPanel == teaminvitePanel || mPanel == teamreqPanel || mPanel == vipalertPanel || mPanel == changItemTipsPanel || mPanel == activateTipsPanel
                || mPanel == taskTipsPanel || mPanel == FCM)
            {
                if (fullShiledMgr.isOpen("角色", "属性"))
                {
                    panel.sortingOrder = 3;
                }
            }

        }
    }
    public void ShowLeftTaskPanel(bool show)
    {
        // Acts only when the requested state differs from the current one. The "2_ShouFang"
        // sibling under the same parent is toggled with it. If that child is missing, FindChild
        // returns null and the access throws.
        if (LeftTaskPanel.activeSelf!=show)
        {
            LeftTaskPanel.SetActive(show);
            LeftTaskPanel.transform.parent.FindChild("2_ShouFang").gameObject.SetActive(show);
        }
    }

    public class BgState
    {
        public const int STATE_LOGIN = 1;
        public const int STATE_SELECTCHAR = 2;
        public const int STATE_NONETWORKTIPS = 3;
    }
    public class BackStateFromGame
    {
        /// <summary>
        /// GoConnectAgain is the place in this file that sets BACK_STATE_CONNECTAGAIN.
        /// </summary>
        public const int BACK_STATE_NONE = 0;//0 表示不从游戏返回
        public const int BACK_STATE_LOGIN = 1;//1 表示从游戏返回的登录界面
        public const int BACK_STATE_SELECTCHAR = 2;//2 表示从游戏返回的选择角色界面
        public const int BACK_STATE_CONNECTAGAIN = 3;//表示从游戏返回的 重新选中svr 界面
    }
    
    public string RemoveNumber(string key)
    {
        // Deletes every digit, so "abc12" becomes "abc".
        return System.Text.RegularExpressions.Regex.Replace(key, @"\d", string.Empty);
    }
    public string RemoveNotNumber(string key)
    {
        // Removes each run of non-digits, including the empty matches between characters, so only
        // digits remain: "a1b2" becomes "12".
        return System.Text.RegularExpressions.Regex.Replace(key, @"[^\d]*", string.Empty);
    }
    public string RemoveLastNum(string key)
    {
        // Finds the last non-digit of key, then cuts key just after that character's last
        // occurrence. Example: "skill12" gives keyTemp "skill" and lastNum "l", which is last
        // found at index 4, so the result is "skill". An all-digit or empty key returns empty.
        string keyTemp = RemoveNumber(key);
        if (keyTemp == string.Empty)
        {
            return string.Empty;
        }
        string lastNum = keyTemp.Substring((keyTemp.Length - 1));
        int index = key.LastIndexOf(lastNum);
        return key.Substring(0, index + 1);
    }
    public void CallGCCollect()
    {
        // isGCCollecting folds repeated calls into a single collection. Calls made during the 0.2
        // s wait return at once.
        if (isGCCollecting)
        {
            return;
        }
        isGCCollecting = true;
        // Invoke finds RealGCCollect by name, so renaming that method silently stops the deferred
        // collection.
        Invoke("RealGCCollect", 0.2f);
    }
    void RealGCCollect()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        // The flag is cleared only after the collection finishes, which lets the next
        // CallGCCollect schedule a new one.
        isGCCollecting = false;
    }
    public void DestroyNewFunctionTipsSpecial()
    {
        if (mNewFunctionTipsSpecial != null)
        {
            mNewFunctionTipsSpecial.DestroyTheEnd();
        }
    }

    /// <summary>
    /// 显示加载环
    /// </summary>
    public void ShowLoadingTip(int depth = 5, Vector3 localPosition = new Vector3())
    {
        // Sets the depth directly on the UIPanel, not through SetDepth, so the render queue mode
        // is left unchanged. The default position is the local origin.
        JiaZai.SetActive(true);
        JiaZai.GetComponent<UIPanel>().depth = depth; //层

        JiaZai.transform.localPosition = localPosition;
    }
    public void HideLoadingTip()
    {
        // Returns early when the ring is already hidden. Otherwise the ring is hidden and its
        // position is put back to the origin.
        if (!JiaZai.activeSelf)
        {
            return;
        }
        JiaZai.SetActive(false);
        JiaZai.transform.localPosition = new Vector3();
    }
    /// <summary>
    /// 更新面板
    /// </summary>
    public void UpdateAfWindow(string menu, string submenu, string method, object param)
    {
        // The update is wrapped as message type 7 and dispatched with SendMessage. That call
        // reaches every component on this GameObject that has a uiToui method.
        FullShieldUpdateMsg data = new FullShieldUpdateMsg(menu, submenu, method, param);
        InterSource.Msgparam kmsg = new InterSource.Msgparam(7, data);
        this.SendMessage("uiToui", kmsg);
    }
    /// <summary>
    /// 播放任务成功的特效
    /// </summary>
    public void PlaySucceedEffect(Vector3 pos = new Vector3())
    {
        // Deactivating first makes the following SetActive(true) a real activation even if the
        // effect was already showing. Its enable-time logic therefore runs again at the new
        // position.
        SucceedEffect.gameObject.SetActive(false);
        SucceedEffect.transform.localPosition = pos;
        SucceedEffect.gameObject.SetActive(true);
    }
    public void SelectOnePlayer(bool value)
    {
        // mUsePlayerLast simply takes the passed value. The ghost cloth is then refreshed for
        // indices 0 through 3 with the same first argument.
        if (value == false)
        {
            DisplayMap.mUsePlayerLast = false;
        }
        else
        {
            DisplayMap.mUsePlayerLast = true;
        }
        DisplayMap.RefreshGhostCloth(0x1f5, 0);
        DisplayMap.RefreshGhostCloth(0x1f5, 1);
        DisplayMap.RefreshGhostCloth(0x1f5, 2);
        DisplayMap.RefreshGhostCloth(0x1f5, 3);
    }
    
    #region 专用弹框

    public class LoadJYLPanelParam
    {
        public string content;
        public int seed;
    }
    private class LoadUniversalFBTipParam
    {
        public Transform tran;
        public object param;
    }
    private class MTHJParam
    {
        public Transform tran;
        public object Panelparam;
    }
    #endregion

    private void ResetUICamera()
    {
        // The full-screen viewport rect is restored only on devices where IsIPhoneX is true. The
        // orthographic size is reset to 1 on every device.
        if (Global.IsIPhoneX())
        {
            UICamera.mainCamera.rect = new Rect(0, 0, 1, 1);
        }
        UICamera.mainCamera.orthographicSize = 1f;
    }
}
