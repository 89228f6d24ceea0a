/*
 * Central UI hub. Awake registers this object and its atlases in Global. Each frame, Update drains
 * a lock-guarded queue of object[] messages, and Dispatch routes each one by its first string
 * element. Separately, uiToui routes Msgparam requests between windows by numeric type. Panels
 * opened on demand are kept in private fields, which ClosePanel hides, or destroys and clears.
 * Other scripts reach this component through Global.uiMsgReceive, so Awake must run before they
 * use it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using InterMsg;

public partial class UIMsgReceive : MonoBehaviour
{
    /// <summary>
    /// Panel IDs accepted by ClosePanel; NONETWORKTIPS is also a uiToui message type.
    /// </summary>
    public const int CHAR = 0x0101;
    public const int CONNECTAGAINTIPS = 0x2001;
    public const int NONETWORKTIPS = 0x2000;

    public static int NEWVIPLEVEL = 0;
    public static int VIPTIME = 0;
    //登录时刻(UTC ticks), HDTSController 以此推算服务器时间
    public static long LoginTime = 0;

    public ChatMessage _ChatMessage;
    public GameMsgReceive _gameMsgReceive;
    public HDTSController _HDTSController;
    public LeftTopController leftTopController;
    public LittleMap littleMap;
    public LoginController _LoginController;
    public Recieve m_Recieve;
    public ConfirmWindow confirmWindow;
    public DisplayGround _DisplayGround;
    public FBStatistics mFBStatistics;
    public FullShieldMgr fullShiledMgr;
    public GamePanelController _GamePanelController;
    public GuidePanel GuidePanel;
    public GuildBossWarFun GuildBossWarFun;
    public HelpPanel HelpPanel;
    public HotKey mHotKey;
    public ItemTipPanel itemTipPanel;
    public LoadController loadController;
    public NewFunctionTipsSpecial mNewFunctionTipsSpecial;
    public OplayerS OplayerS;
    public Team mTeam;
    public XmlDataParse _xmlDataParse = new XmlDataParse();
    //NewVip 打开时自己登记
    public NewVip mNewVip { get; set; }

    public UIAtlas Res_ItemEffect;
    //五行(元素)光效图集, 登记为 Global.WuXingAtlas
    public UIAtlas Res_WuXingEffect;
    //物品图集, 登记为 Global.ItemAtlas
    public UIAtlas Res_ItemAtlas;
    public UIAtlas SelectedEffect;
    public UIPanel mMainPanel;
    public AudioSource mDengLuSound;

    public GameObject FCM;
    public GameObject JiaZai;
    public GameObject LeftTaskPanel;
    public GameObject _tenLoopSound;
    public GameObject activateTipsPanel;
    public GameObject changItemTipsPanel;
    public GameObject mTaskTips;
    public GameObject taskTipsPanel;
    public GameObject vipalertPanel;
    public GameObject SucceedEffect;
    public GameObject smallAssistantPanel;
    //活动提示
    public GameObject hdtsPanel;
    public UILabel hdtsDesp;
    public UILabel hdtsDrop;
    public LoadJYLPanelParam mHDTSParam;

    // opened on demand, null while closed
    GameObject connectAgainTipsPanel;
    GameObject noNetworkTipsPanel;
    GameObject fbcounttimePanel;
    GameObject pkcounttimePanel;
    GameObject zyzPanel;
    GameObject teaminvitePanel;
    GameObject teamreqPanel;
    GameObject mthjPanel;
    GameObject newPlayerTipsPanel;
    GameObject mCharacterPanel;

    /// <summary>
    /// Every access is locked, because producers may add from another thread. Entries that are not
    /// a non-empty object[] are dequeued and dropped.
    /// </summary>
    public Queue<object> queue = new Queue<object>();
    public List<int> TipsNum = new List<int>();
    /// <summary>
    /// Its count is what LittleMap shows as open activities; ClearEventTrigger empties it.
    /// </summary>
    public Dictionary<int, object> mActivityNum = new Dictionary<int, object>();
    public Dictionary<int, object> mDisposeFlag = new Dictionary<int, object>();
    public IList FunctionLevel = new ArrayList();
    public IList mLocalEmail = new ArrayList();

    public bool AddMainPanelAlpha;
    public bool MthjopenFlag;
    public bool RecPKHDTS = true;
    public bool ShowJHM;
    public bool TeamInviteopenFlag;
    public bool TeamReqopenFlag;
    public bool fbcountopenFlag;
    public bool pkcountopenFlag;
    public bool zyzopenFlag;
    public bool isGCCollecting;
    public bool mDelayDialog;
    public bool mPanelOut;
    public float SelectedEffectTime = 0.1f;
    public int DefaultRQ = 3000;
    public int HDTSSeed = -1;
    public int Liveaddpoint;
    /// <summary>
    /// Passed to the loading bar as its type; BackToLogin sets it to the login state.
    /// </summary>
    public int mBackState = BackStateFromGame.BACK_STATE_NONE;

    void Awake()
    {
        // These registrations must exist before other scripts look them up through Global.
        Global.mUIReceive = gameObject;
        Global.uiMsgReceive = this;
        Global.WuXingAtlas = Res_WuXingEffect;
        Global.ItemAtlas = Res_ItemAtlas;
    }

    void Start()
    {
        if (m_Recieve == null)
        {
            // Falls back to the scene object named AF_Recieve when no Recieve was assigned.
            GameObject go = GameObject.Find("AF_Recieve");
            if (go != null) m_Recieve = go.GetComponent<Recieve>();
        }
        if (mTeam != null) mTeam.gameObject.SetActive(false);
        if (smallAssistantPanel != null) smallAssistantPanel.SetActive(false);
        if (hdtsPanel != null) hdtsPanel.SetActive(false);
    }

    void Update()
    {
        int n;
        // Only the messages present at this point are handled this frame; anything added by a
        // handler waits for the next frame.
        lock (queue) { n = queue.Count; }
        // one at a time, so a handler that clears the queue (reconnect) drops the rest
        for (int i = 0; i < n; i++)
        {
            object item;
            lock (queue)
            {
                // A handler may have emptied the queue, so the count is checked again under the
                // lock.
                if (queue.Count == 0) break;
                item = queue.Dequeue();
            }
            object[] msg = item as object[];
            if (msg != null && msg.Length > 0) Dispatch(msg);
        }
        if (AddMainPanelAlpha && mMainPanel != null)
        {
            // Alpha rises by twice the frame time, so it goes from 0 to 1 in half a second; the
            // fade stops once the panel is opaque.
            mMainPanel.alpha = System.Math.Min(1f, mMainPanel.alpha + Time.deltaTime * 2f);
            if (mMainPanel.alpha >= 1f) AddMainPanelAlpha = false;
        }
    }

    void Dispatch(object[] msg)
    {
        // The first element must be a string or the cast throws; unknown names are ignored.
        switch ((string)msg[0])
        {
            case "char":
                leftTopController.UpdateYuanbaoJinbi();
                leftTopController.HpMpUpdate();
                leftTopController.UpdatePower();
                // msg[1] must be a bool. The reborn level-up runs only once a main target exists.
                if ((bool)msg[1] && DisplayMap.mTarget != null) leftTopController.RebornlevelUp();
                break;
            case "npctalk":
                Dictionary<object, object> dict = (Dictionary<object, object>)msg[1];
                AFEngine.MsgDispatch.Dispatch((uint)INTERMSG_LOCAL.MSGID.WND_NPCTALK, dict);
                // The dictionary must hold int values under talkid and windowid, or the casts
                // throw.
                int talk = (int)dict["talkid"];
                // Window 49 with talk 1 or 2 is also handed to every XiangQian below this object.
                if ((int)dict["windowid"] == 49 && (talk == 1 || talk == 2))
                {
                    foreach (XiangQian xq in GetComponentsInChildren<XiangQian>())
                    {
                        xq.SetData(dict);
                    }
                }
                break;
            case "lua":
                string name = (string)msg[1];
                int id = (int)msg[2];
                string text = (string)msg[3];
                // vipNew is handled only for ids 100 and 101 and only while a NewVip is
                // registered; anything else is dropped.
                if (name == "vipNew" && mNewVip != null)
                {
                    if (id == 100) mNewVip.HandleMainData(text);
                    else if (id == 101) mNewVip.HandleFanYeData(text);
                }
                else if (name == "viplevel")
                {
                    leftTopController.HandleNewVipData(text);
                }
                break;
            case "window":
                UpdateAfWindow((string)msg[1], (string)msg[2], (string)msg[3], msg[4]);
                break;
            case "lost":
                ShowConnectAgainTips();
                break;
            case "closed":
                // The optional second element is passed on to SessionClosed.
                StartCoroutine(SessionClosed(msg.Length > 1 ? msg[1] : null));
                break;
        }
    }

    public void uiToui(InterSource.Msgparam param)
    {
        switch (param.msgType)
        {
            case 1:
                // A FullShieldWindowMsg payload opens that window; any other payload, null
                // included, closes all full-shield windows.
                FullShieldWindowMsg win = param.param as FullShieldWindowMsg;
                if (win != null) fullShiledMgr.Open(win);
                else fullShiledMgr.CloseAll();
                return;
            case 7:
                FullShieldUpdateMsg upd = param.param as FullShieldUpdateMsg;
                if (upd != null) fullShiledMgr.UpdateWindow(upd);
                return;
            case 5890://充值
                fullShiledMgr.Open(new FullShieldWindowMsg("充值"));
                return;
            case 4883://活动提示
                ShowHDTSPanel((string)param.param);
                return;
            case NONETWORKTIPS:
                // The panel is created once; while the field holds it, further requests do nothing
                // until ClosePanel clears it.
                if (noNetworkTipsPanel == null)
                {
                    noNetworkTipsPanel = OpenPanel("UI/NoNetworkTips");
                    foreach (UILabel l in noNetworkTipsPanel.transform.GetComponentsInChildren<UILabel>())
                    {
                        l.text = "网络连接已断开，请重新登录";
                    }
                }
                return;
            case (int)SysDefines.MsgType.LoadingBar:
                ShowLoadingBar(mBackState);
                return;
            case (int)SysDefines.MsgType.NewPlayerTips:
                if (newPlayerTipsPanel != null)
                {
                    Destroy(newPlayerTipsPanel);
                    newPlayerTipsPanel = null;
                }
                return;
            case (int)SysDefines.MsgType.CleanHurtEffect:
                GameMsgReceive.ClearAttackEffectList();
                leftTopController.ClearCritText();
                return;
            case (int)SysDefines.MsgType.SetConnectAgainProc:
                //断线重连: 加载条按重连流程走, 随后 CleanConnectAgainData 重新 EnterGame
                if (loadController != null)
                {
                    SetDepth(loadController.gameObject, 10, 1);
                    // The bar takes mBackState as its type and is flagged as a reconnect.
                    loadController.StartLoadProcess(mBackState, true);
                }
                return;
            case (int)UIManager.UI_TYPE.TEAM_PANEL:
                mTeam.gameObject.SetActive(true);
                return;
            // Closing uses the panel's type plus one.
            case (int)UIManager.UI_TYPE.TEAM_PANEL + 1:
                mTeam.gameObject.SetActive(false);
                return;
            case (int)UIManager.UI_TYPE.SMALL_ASSISTANT:
                smallAssistantPanel.SetActive(true);
                return;
            // PERSON_INFO + 1 opens the character window on its attribute page.
            case (int)UIManager.UI_TYPE.PERSON_INFO + 1://角色-属性
                fullShiledMgr.Open(new FullShieldWindowMsg("角色", "属性"));
                return;
        }
        // Every handled case returns, so only unmatched types reach this log.
        Debug.Log("uiToui: unknown msgType " + param.msgType);
    }

    GameObject OpenPanel(string path)
    {
        GameObject go = Instantiate(Resources.Load(path)) as GameObject;
        // The clone is named after the last path segment, so "UI/NoNetworkTips" becomes
        // "NoNetworkTips", and is placed at this object's origin with unit scale.
        go.name = path.Substring(path.LastIndexOf('/') + 1);
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }

    // content: id#map#x#y#pos#desp#icon#drop?||Local_Msg
    void ShowHDTSPanel(string content)
    {
        // The raw content is kept together with the current HDTSSeed.
        mHDTSParam = new LoadJYLPanelParam { content = content, seed = HDTSSeed };
        // "7#m#10#20#3#Boss#5#Gold?x" splits into 8 parts, giving description "Boss" and drop
        // "Gold"; content with fewer parts leaves the labels empty.
        string[] parts = content.Split('?')[0].Split('#');
        hdtsDesp.text = parts.Length > 5 ? parts[5] : string.Empty;
        hdtsDrop.text = parts.Length > 7 ? parts[7] : string.Empty;
        hdtsPanel.SetActive(true);
    }

    public void ClosePanel(int id, bool destroy)
    {
        GameObject panel = null;
        switch (id)
        {
            // Without destroy the field keeps the hidden panel so it can be shown again.
            case CHAR: panel = mCharacterPanel; if (destroy) mCharacterPanel = null; break;
            case CONNECTAGAINTIPS: panel = connectAgainTipsPanel; if (destroy) connectAgainTipsPanel = null; break;
            case NONETWORKTIPS: panel = noNetworkTipsPanel; if (destroy) noNetworkTipsPanel = null; break;
        }
        // An unknown id, or a panel that is not open, does nothing.
        if (panel == null) return;
        if (destroy) Destroy(panel);
        else panel.SetActive(false);
    }

    //true: 主界面移出(隐藏), false: 移回
    public void PanelOut(bool isOut, bool tween)
    {
        mPanelOut = isOut;
        if (tween)
        {
            // With tween the move is left to LeftTopController; otherwise its object is switched
            // off or on at once.
            leftTopController.HideRolePanel(isOut);
        }
        else
        {
            leftTopController.gameObject.SetActive(!isOut);
        }
    }

    public void BackToLogin(bool showTips)
    {
        // Marks the return as going to login; later loading bars receive this as their type.
        mBackState = BackStateFromGame.BACK_STATE_LOGIN;
        CleanSelectCharData();
        if (showTips)
        {
            // the target was destroyed above; forget it so the prompt can show now
            DisplayMap.mTarget = null;
            ShowNoNetworkTips();
        }
    }

    public void ClearEventTrigger()
    {
        mDisposeFlag.Clear();
        mActivityNum.Clear();
        // With the activity table cleared, the mini-map hides its count.
        littleMap.SetActivityParam();
    }

    public void PlayDengLuSound()
    {
        if (mDengLuSound != null)
        {
            mDengLuSound.Play();
        }
    }
}
