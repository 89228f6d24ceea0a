/*
 * Takes the player from the login screen into the game. EnterGame creates and connects a new
 * InterClient, records the login time and turns the game UI on. Update then waits for the client
 * to report a map ID while no main target exists. EnterMap builds the main character's target
 * under GameCon and starts the top-left and activity controllers.
 */
using System;
using UnityEngine;
using InterMsg;

/// <summary>
/// 登录界面: 进入游戏(连接服务器), 主角到达后进入地图.
/// </summary>
public class LoginController : MonoBehaviour
{
    public static bool startChange = false;

    public GameObject mEnterButton;
    public GameObject GameCon;
    public GameObject LittleMap;
    public GameObject mAuthenTips;
    public GameObject mBg;
    public UILabel tipsText;
    public bool mCheckNet = false;

    void Start()
    {
        if (mEnterButton != null)
        {
            // The enter button runs EnterGame on click.
            UIEventListener.Get(mEnterButton).onClick = delegate (GameObject go) { EnterGame(); };
        }
    }

    public void EnterGame()
    {
        UIMsgReceive ui = Global.uiMsgReceive;
        // Every call replaces Global.mInterClient, so entering again starts a new connection.
        Global.mInterClient = new InterClient();
        Global.mInterClient.Connect(StaticData.ServerHost, StaticData.ServerPort);
        UIMsgReceive.LoginTime = DateTime.Now.ToUniversalTime().Ticks;
        // Update checks for the map only after this flag is set.
        mCheckNet = true;
        if (mAuthenTips != null) mAuthenTips.SetActive(false);
        if (mBg != null) mBg.SetActive(false);
        GameCon.SetActive(true);
        LittleMap.SetActive(true);
        ui._ChatMessage.gameObject.SetActive(true);
        ui._DisplayGround.isingame = true;
        ui.mBackState = UIMsgReceive.BackStateFromGame.BACK_STATE_NONE;
        ui.AddMainPanelAlpha = true;
    }

    //登录背景(静态)
    public void ShowStaticBG()
    {
        mBg.SetActive(true);
    }

    void Update()
    {
        // the server has put the main character on a map: enter it once
        if (mCheckNet && DisplayMap.mTarget == null && Global.mInterClient != null
            && !string.IsNullOrEmpty(Global.mInterClient.mMap.mMap_ID))
        {
            EnterMap(Global.mInterClient.mMainCharacter);
        }
    }

    void EnterMap(InterGhost main)
    {
        UIMsgReceive ui = Global.uiMsgReceive;
        GameObject go = new GameObject("MainTarget");
        go.transform.parent = GameCon.transform;
        // Assigning mTarget makes Update's condition false, so EnterMap runs once for each target.
        DisplayMap.mTarget = go.AddComponent<DisplayMapTarget>();
        DisplayMap.mTarget.mGhost = main;
        DisplayMap.initflag = true;
        ui.leftTopController.start();
        ui._HDTSController.InitStart();
    }
}
