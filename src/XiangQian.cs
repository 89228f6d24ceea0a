/*
 * Runs a gem inlay screen: it lists equipment from the main character's items, either worn or in
 * the bag, lets the player pick one, and shows that item's icon, name, upgrade count and holes.
 * Clicking a row goes through Equip_Click into the XQTarget setter, which starts an asynchronous
 * icon load, re-initialises every BSXQHole and resets InlayTask. SelectGemToHole records a chosen
 * gem type per hole, and InlayButtonClick turns those choices into bag positions with FindPos
 * before sending the inlay request. Replies come in through SetData and NPC-talk messages, and the
 * inlay and dig-out handlers reselect the current target to redraw it. The file also holds small
 * components for the title-progress popup, the attribute popup and ranking rows.
 */
using UnityEngine;
using AFEngine;
using INTERMSG_LOCAL;
using InterMsg;
using System.Collections.Generic;
using System;


public class XiangQian : MonoBehaviour
{
    /// <summary>
    /// Lightweight copy of an item's position, type id and stack count, so FindPos can count down
    /// stacks while matching gems without touching the client's real item objects.
    /// </summary>
    private class SimpleInterItem
    {
        public int pos;
        public int itemTypeID;
        public int zipNum;

        public SimpleInterItem(int pos, int itemTypeID, int zipNum)
        {
            this.pos = pos;
            this.itemTypeID = itemTypeID;
            this.zipNum = zipNum;
        }
        /// <summary>
        /// Copies the three fields straight from a client item.
        /// </summary>
        public SimpleInterItem(InterMsg.InterItem item)
            : this(item.mPosition, item.mTypeID, item.mZipNum)
        {

        }
    }
    /// <summary>
    /// Help text shown by HelpButton, with numbered rules separated by newline characters.
    /// </summary>
    private const string HELP_DESC = "1.镶嵌与摘取操作仅限于当前已穿上的装备和背包的装备\n2.通过点选界面右侧列表，选择需要进行操作的装备\n3.只能镶嵌与本件装备拥有的基础属性相同的宝石\n4.特定颜色的宝石孔只能镶嵌对应颜色的宝石，白色宝石孔能镶嵌多种宝石\n5.点击已镶嵌宝石的孔旁边的小锤图标可以摘取对应的宝石\n6.当全身装备镶嵌满的宝石达到五级以上时，获得对应特殊称号。\n";

    public GameObject btnBody;//打开身上装备
    public GameObject btnBag;//打开包裹装备
    public UISprite LevelState;

    public UITexture EquipTex;
    public UISprite EquipEffect;
    public GameObject spriteX;
    public UISprite spriteTag;
    /// <summary>
    /// Item behind the current target; Update and buildEffectSpriteName read it, and it is null
    /// when nothing is selected.
    /// </summary>
    private InterMsg.InterItem it;
    public UISprite EquipLoading;

    /// <summary>
    /// Hole controls indexed by hole number; the same index is used into InlayTask, which always
    /// has four slots, so the list must hold at most four entries.
    /// </summary>
    public List<BSXQHole> Gems = new List<BSXQHole>();

    public Transform ZhuangBei;
    public Transform AllGem;
    public Shader Item_Shader;

    public UILabel SelectedEquipName;
    public UILabel SelectedEquipUpgrade;
    public GameObject LeftXuanZhong;


    //################这里修改装备，相当于刷新界面################//
    private XQZhuangBei mXQTarget;
    public GameObject equipWhole;


    public GameObject ZhuangBeiPrefab;
    private bool FirstEquip = true;

    public UIScrollBar mScrollBar;
    /// <summary>
    /// Rows of the equipment list keyed by item position; padding rows use keys counting down from
    /// int.MaxValue so they never collide with real positions.
    /// </summary>
    private Dictionary<int, XQZhuangBei> mEquip = new Dictionary<int, XQZhuangBei>();

    public GameObject ConfirmWindowCollider;
    public GemsPopup gemsPopup;

    /// <summary>
    /// 0 means worn equipment and 1 means bag equipment; the two tab buttons set it and pass it to
    /// EquipInstantiate.
    /// </summary>
    private int listType;
    /// <summary>
    /// Effect sprite name for the selected item, recomputed whenever the target changes and applied
    /// every frame in Update.
    /// </summary>
    private string EffectColor = string.Empty;
    public List<UISprite> itemSprites = new List<UISprite>();


    #region 宝石镶嵌
    public GameObject SuccessEffect;

    //记录镶嵌任务
    public int[] InlayTask;

    ///图片加载任务表
    public Dictionary<string, List<TextureTask>> textureTasks = new Dictionary<string, List<TextureTask>>();

    /// <summary>
    /// Latest url requested for each texture, keyed by the widget's instance id.
    /// </summary>
    public Dictionary<int, string> textureTasksConfirm = new Dictionary<int, string>();
    #endregion

    private UIMsgReceive _UIMsgReceive;

    /// <summary>
    /// Registers for NPC-talk messages; OnDestroy removes the same handler so a destroyed window no
    /// longer receives them.
    /// </summary>
    private void Awake()
    {
        AFEngine.MsgDispatch.AddListener((uint)MSGID.WND_NPCTALK, OnNpcTalkWindow);
    }

    void OnDestroy()
    {
        AFEngine.MsgDispatch.RemoveListener((uint)MSGID.WND_NPCTALK, OnNpcTalkWindow);
    }

    /// <summary>
    /// Handles NPC-talk replies for window id 49 only. The message is cut at the first '?', with
    /// empty pieces dropped. For talk id 101 the remainder is parsed as an integer: 0 selects the
    /// "stoneAtt0" icon and any other value selects "stoneAtt".
    /// </summary>
    void OnNpcTalkWindow(object param)
    {
        Dictionary<object, object> paramDict = (Dictionary<object, object>)param;
        int windowID = (int)paramDict["windowid"];
        int talkID = (int)paramDict["talkid"];
        string msg = (string)paramDict["msg"];
        msg = msg.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries)[0];
        if (windowID != 49)
            return;
        switch (talkID)
        {
            case 101://镶嵌

                if ((int.Parse(msg)) == 0)
                {
                    FashionIcon.spriteName = "stoneAtt0";
                }
                else
                {
                    FashionIcon.spriteName = "stoneAtt";
                }

                break;
        }
    }

    /// <summary>
    /// Sends inlay (talk id 1) and dig-out (talk id 2) results to their handlers; other talk ids
    /// are ignored.
    /// </summary>
    public void SetData(Dictionary<object, object> windowparam)
    {

        switch ((int)windowparam["talkid"])
        {
            case 1://镶嵌

                InlaySuccess((string)windowparam["msg"]);
                break;

            case 2://摘取

                DigoutSuccess((string)windowparam["msg"]);
                break;
        }

    }

    /// <summary>
    /// Equipment items collected by the last EquipInstantiate call, sorted by position before their
    /// rows are built.
    /// </summary>
    private List<InterMsg.InterItem> AllmEquip = new List<InterMsg.InterItem>();
    /// <summary>
    /// Setting a row makes it the current equipment and redraws the right-hand side; setting null
    /// clears the holes and hides the equipment view.
    /// </summary>
    public XQZhuangBei XQTarget
    {
        get
        {
            return mXQTarget;
        }
        set
        {
            if (value != null)
            {


                mXQTarget = value;
                // Must be assigned before buildEffectSpriteName, which reads this field to choose
                // the effect.
                it = value.Item;
                EffectColor = buildEffectSpriteName(value.Item.mTypeID);
                string iconurl = "data/i/" + value.ItemDef.mIconID + ".png";
                EquipLoading.gameObject.SetActive(true);

                //显示菊花特效
                float _value = 360;
                //动画时间
                TweenRotation tweenRotation = UITweener.Begin<TweenRotation>(EquipLoading.gameObject, 100000);
                //起始角度
                tweenRotation.from = Vector3.zero;
                //结束角度
                tweenRotation.to = new Vector3(0, 0, -100000 * _value);
                // Spinner: 100000 seconds for 36,000,000 degrees works out to 360 degrees per
                // second, so the spinner keeps turning while the icon loads and is hidden by
                // LoadDone or Update.
                Global.netload.LoadData(iconurl, new LoadCallback(LoadDone), null);

                SelectedEquipName.color = value.mName.color;
                SelectedEquipName.text = value.mName.text;

                SelectedEquipUpgrade.pivot = UIWidget.Pivot.Top;
                SelectedEquipUpgrade.transform.localPosition = new Vector3(0f, 43f, 0f);
                SelectedEquipUpgrade.fontSize = value.UpgradeCount.fontSize;
                SelectedEquipUpgrade.text = value.UpgradeCount.text;

                iTween.Stop(LeftXuanZhong);
                // Slides the selection highlight to the chosen row's height over 0.3 seconds;
                // stopping first keeps a tween still running from an earlier click from fighting
                // the new one.
                iTween.MoveTo(LeftXuanZhong, iTween.Hash("y", value.transform.localPosition.y, "time", 0.3f, "islocal", true, "easetype", "easeOutCubic"));
                LeftXuanZhong.SetActive(true);

                // Re-initialises every hole for the new target and then replaces InlayTask with a
                // fresh four-slot array.
                RefreshHoles();
                UpdateLevelStatus();

                equipWhole.SetActive(true);
            }
            else
            {
                mXQTarget = null;
                it = null;
                // With no target, every hole is shown in its empty state.
                for (int i = 0; i < Gems.Count; i++)
                {
                    Gems[i].gameObject.SetActive(true);
                    Gems[i].InitEmpty();
                }
                equipWhole.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Icon callback for the selected item: wraps the bytes in a texture and a new material using
    /// Item_Shader. The spinner is hidden only when bytes arrived, even if they could not be made
    /// into a texture.
    /// </summary>
    private void LoadDone(object retValue, object param)
    {
        byte[] newtexture = (byte[])retValue;
        if (newtexture != null)
        {
            Texture2D tempTex = Global.byte2texture(newtexture);
            if (tempTex != null)
            {
                Material m = new Material(Item_Shader);
                m.mainTexture = tempTex;
                EquipTex.material = m;
                tempTex = null;
                m = null;
            }
            newtexture = null;
            EquipLoading.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Stores the gem type for one hole and updates that hole's display; HoleIndex must be below
    /// four to fit InlayTask.
    /// </summary>
    public void SelectGemToHole(int HoleIndex, int GemTypeID)
    {
        InlayTask[HoleIndex] = GemTypeID;
        Gems[HoleIndex].SelectGem(GemTypeID);
    }

    private void RefreshHoles()
    {
        for (int i = 0; i < Gems.Count; i++)
        {
            RefreshOneHole(i);
        }
        ClearInlayTask();
    }

    /// <summary>
    /// Rebuilds one hole from the current target and clears any gem already chosen for it.
    /// </summary>
    public void RefreshOneHole(int HoleIndex)
    {
        Gems[HoleIndex].Init(XQTarget, HoleIndex);
        InlayTask[HoleIndex] = 0;
    }
    /// <summary>
    /// Allocates a new four-slot array, so every hole goes back to 0, meaning no gem chosen.
    /// </summary>
    private void ClearInlayTask()
    {
        InlayTask = new int[4];
    }



    /// <summary>
    /// Order matters here: InlayTask is allocated before EquipInstantiate, because building the
    /// first row auto-selects it, and that path writes into InlayTask through RefreshOneHole.
    /// </summary>
    private void Start()
    {

        foreach (UISprite s in itemSprites)
        {
            if (s != null)
            {
                s.atlas = Global.ItemAtlas;
            }
        }


        UIEventListener.Get(btnBody).onClick = OnBodyBtnClick;
        UIEventListener.Get(btnBag).onClick = OnBagBtnClick;


        _UIMsgReceive = Global.mUIReceive.GetComponent<UIMsgReceive>();

        EquipEffect.atlas = _UIMsgReceive.Res_ItemEffect;
        EquipEffect.spriteName = string.Empty;
        EffectColor = string.Empty;

        // Fixed bar size and scale for the list's scroll bar.
        mScrollBar.barSize = 0.1348314f;
        mScrollBar.Velvovan_IsChange = true;
        mScrollBar.foregroundWidget.transform.localScale = Vector3.one;
        ClearInlayTask();

        // Opens on the worn-equipment list.
        EquipInstantiate(0);



        FashionIcon.spriteName = "stoneAtt0";
        // Sends an icon-talk request with code "102" as the screen starts.
        Global.mInterClient.IconTalk("gemstoneInlay", "", "102");//开始
    }

    #region 物品面板弹出
    private void OnBodyBtnClick(GameObject obj)
    {
        listType = 0;
        btnBody.GetComponent<UISprite>().spriteName = "xuanzhong";
        btnBag.GetComponent<UISprite>().spriteName = "weixuanzhong";
        EquipInstantiate(listType);
    }

    private void OnBagBtnClick(GameObject obj)
    {
        listType = 1;
        btnBody.GetComponent<UISprite>().spriteName = "weixuanzhong";
        btnBag.GetComponent<UISprite>().spriteName = "xuanzhong";
        EquipInstantiate(listType);
    }
    #endregion

    /// <summary>
    /// Every frame, hides the spinner once a texture is present and reapplies the effect, cross
    /// marker and tag for the selected item.
    /// </summary>
    private void Update()
    {
        if (EquipTex.mainTexture != null)
        {
            EquipLoading.gameObject.SetActive(false);
        }

        EquipUtil.AddItemEffect(EquipEffect, EffectColor, it);
        EquipUtil.SetSpriteXActive(spriteX, it);
        EquipUtil.SetEquipTag(spriteTag, it);
    }


    /// <summary>
    /// Builds the status sprite name from the character's gem level, e.g. level 6 gives "status6".
    /// </summary>
    private void UpdateLevelStatus()
    {
        int statusLevel = Global.mInterClient.mMainCharacter.mGemStone;
        LevelState.spriteName = "status" + statusLevel;
    }

    /// <summary>
    /// ClickStatus and ClickAttStatus share one displayPanel slot: if any panel is open, either
    /// button closes it, whichever kind it is. Otherwise this one opens the title-progress panel.
    /// </summary>
    public void ClickStatus()
    {
        if (displayPanel != null)
        {
            Destroy(displayPanel.gameObject);
            displayPanel = null;
        }
        else
        {
            displayPanel = Instantiate(displayPanelPrefab.gameObject) as GameObject;
            // Parented before scale and position are set; see the note on displayPanelTransform
            // about depth.
            displayPanel.transform.parent = displayPanelTransform;
            displayPanel.transform.localScale = Vector3.one;
            displayPanel.transform.localPosition = new Vector3(145, -149, 0);
        }
    }
    public void ClickAttStatus()
    {
        if (displayPanel != null)
        {
            Destroy(displayPanel.gameObject);
            displayPanel = null;
        }
        else
        {
            displayPanel = Instantiate(displayPanelAttPrefab.gameObject) as GameObject;
            displayPanel.transform.parent = displayPanelTransform;
            displayPanel.transform.localScale = Vector3.one;
            displayPanel.transform.localPosition = new Vector3(145, -149, 0);
        }
    }

    /// <summary>
    /// Rows without an item, such as padding rows, do not change the target, but popups are still
    /// closed and gem choices are still cleared.
    /// </summary>
    public void Equip_Click(XQZhuangBei zb)
    {
        if (zb.Item != null)
        {
            XQTarget = zb;
        }
        OtherClick();
        ClearInlayTask();
    }
    /// <summary>
    /// Sends an inlay request for the current target, with one bag position per hole. Holes that
    /// have no matching gem keep int.MaxValue, and the request is refused only when all four are
    /// empty.
    /// </summary>
    public void InlayButtonClick()
    {
        OtherClick();
        int[] Result = FindPos();
        if (Result[0] == int.MaxValue && Result[1] == int.MaxValue && Result[2] == int.MaxValue && Result[3] == int.MaxValue)
        {
            Global.Alert("请先正确放入宝石");
            return;
        }
        Global.mInterClient.DoGemStoneInlay(Result[0], Result[1], Result[2], Result[3], XQTarget.Pos);
    }
    /// <summary>
    /// Maps each hole's chosen gem type to a bag position (positions 0 to 100). Each hole takes one
    /// unit from a stack and frees the slot once the count runs out. Example: InlayTask
    /// {301,0,301,0} with one stack of type 301 at position 12 holding 2 gives {12, MaxValue, 12,
    /// MaxValue}. The first match drops the count to 1, and the second match removes the stack.
    /// </summary>
    public int[] FindPos()
    {
        int[] Result = new int[] { int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue };
        List<SimpleInterItem> gems = new List<SimpleInterItem>(Global.mInterClient.mMainCharacter.mItems.Count);
        foreach (var v in Global.mInterClient.mMainCharacter.mItems)
        {
            InterItem item = v.Value as InterItem;
            if (item != null && item.mPosition >= 0 && item.mPosition <= 100)
            {
                gems.Add(new SimpleInterItem(item));
            }
        }
        //遍历镶嵌任务列表，取任务需要的宝石
        for (int i = 0; i < 4; i++)
        {
            if (InlayTask[i] == 0)
            {
                continue;
            }
            // Searches from the end of the list so removing an entry does not shift the ones still
            // to be checked.
            for (int j = gems.Count - 1; j >= 0; j--)
            {

                SimpleInterItem gem = gems[j];
                if (gem.itemTypeID == InlayTask[i])
                {
                    Result[i] = gem.pos;
                    if (gem.zipNum > 1)
                    {
                        gem.zipNum--;
                    }
                    else
                    {
                        gems.RemoveAt(j);
                    }
                    break;
                }
            }
        }
        return Result;
    }



    #region 物品窗口的显示

    /// <summary>
    /// Rebuilds the list: 0 keeps worn items (negative position) and any other value keeps bag
    /// items (0 to 99). Both keep only types found in mItemDesp2 whose mHoldType is not 0. The
    /// parameter shadows the field of the same name.
    /// </summary>
    private void EquipInstantiate(int listType)
    {
        ClearEquip();
        // Both overloads take the two locks in the same order, items first and then item
        // definitions.
        lock (Global.mInterClient.mMainCharacter.mItems)
        {
            lock (Global.mInterClient.mItemDesp2)
            {
                foreach (InterItem item in Global.mInterClient.mMainCharacter.mItems.Values)
                {
                    if (listType == 0)//身上装备
                    {
                        if ((item.mPosition < 0) && Global.mInterClient.mItemDesp2.ContainsKey(item.mTypeID) && Global.mInterClient.mItemDesp2[item.mTypeID].mHoldType != 0)
                        {
                            AllmEquip.Add(item);
                        }
                    }
                    else
                    {
                        if (item.mPosition >= 0 && item.mPosition < 100 && Global.mInterClient.mItemDesp2.ContainsKey(item.mTypeID) && Global.mInterClient.mItemDesp2[item.mTypeID].mHoldType != 0)
                        {
                            AllmEquip.Add(item);
                        }
                    }
                }
            }
        }
        // Swap sort by ascending position, so worn items (negative positions) come before bag
        // items, and the first row built is the lowest position.
        for (int i = 0; i < AllmEquip.Count; i++)
        {
            for (int j = i; j < AllmEquip.Count; j++)
            {
                if (AllmEquip[i].mPosition > AllmEquip[j].mPosition)
                {
                    InterMsg.InterItem temp = AllmEquip[i];
                    AllmEquip[i] = AllmEquip[j];
                    AllmEquip[j] = temp;
                }
            }
        }

        // Resetting the flag makes BuildeOneEquip auto-select the first row it builds.
        FirstEquip = true;
        for (int i = 0; i < AllmEquip.Count; i++)
        {
            BuildeOneEquip(AllmEquip[i]);
        }
        if (AllmEquip.Count == 0)
        {

            XQTarget = null;
        }
        // Pads the list with disabled empty rows until it has at least five.
        while (mEquip.Count < 5)
        {
            BuildeEmptyEquip();
        }


        ZhuangBei.gameObject.SetActive(true);
        Vector3 temp1 = ZhuangBei.transform.localPosition;
        // Puts the list content back at its starting scroll offset after rebuilding.
        temp1.y = -100f;
        ZhuangBei.transform.localPosition = temp1;
    }


    /// <summary>
    /// Variant that keeps every item below position 100, worn and bag together. It leaves
    /// FirstEquip as it is, so a row is auto-selected only if the flag is still set.
    /// </summary>
    private void EquipInstantiate()
    {
        ClearEquip();
        lock (Global.mInterClient.mMainCharacter.mItems)
        {
            lock (Global.mInterClient.mItemDesp2)
            {
                foreach (InterItem item in Global.mInterClient.mMainCharacter.mItems.Values)
                {
                    if (item.mPosition < 100 && Global.mInterClient.mItemDesp2.ContainsKey(item.mTypeID) && Global.mInterClient.mItemDesp2[item.mTypeID].mHoldType != 0)
                    {
                        AllmEquip.Add(item);
                    }
                }
            }
        }
        for (int i = 0; i < AllmEquip.Count; i++)
        {
            for (int j = i; j < AllmEquip.Count; j++)
            {
                if (AllmEquip[i].mPosition > AllmEquip[j].mPosition)
                {
                    InterMsg.InterItem temp = AllmEquip[i];
                    AllmEquip[i] = AllmEquip[j];
                    AllmEquip[j] = temp;
                }
            }
        }

        for (int i = 0; i < AllmEquip.Count; i++)
        {
            BuildeOneEquip(AllmEquip[i]);
        }
        while (mEquip.Count < 5)
        {
            BuildeEmptyEquip();
        }

        ZhuangBei.gameObject.SetActive(true);
    }
    /// <summary>
    /// Adds a blank, non-clickable row below the existing ones. Rows are spaced 122 units apart,
    /// starting at y=205.
    /// </summary>
    private void BuildeEmptyEquip()
    {
        GameObject h = Instantiate(ZhuangBeiPrefab) as GameObject;
        h.transform.parent = ZhuangBei;
        h.transform.localScale = Vector3.one;
        h.transform.localPosition = new Vector3(164, 205 - 122 * mEquip.Count, 0);
        h.name = "empty";
        h.GetComponent<UIButton>().enabled = false;
        XQZhuangBei zb = h.GetComponent<XQZhuangBei>();
        mEquip.Add(int.MaxValue - mEquip.Count, zb);

        zb.mState.gameObject.SetActive(false);
        zb.mName.text = "";
        zb.mTarget = this.gameObject;
        zb.Item = null;
        zb.ItemDef = null;
        zb.Pos = int.MaxValue - mEquip.Count;

        zb.EquipTex.gameObject.SetActive(false);
    }
    /// <summary>
    /// Creates one list row for an item. The row's y is 205 - 122 times the rows already
    /// registered, so the first three rows sit at 205, 83 and -39. A second item with the same
    /// position is not added to mEquip again.
    /// </summary>
    private void BuildeOneEquip(InterMsg.InterItem it)
    {

        GameObject g = Instantiate(ZhuangBeiPrefab) as GameObject;

        g.transform.parent = ZhuangBei;
        g.transform.localScale = Vector3.one;
        g.transform.localPosition = new Vector3(164, 205 - 122 * mEquip.Count, 0);
        g.name = mEquip.Count.ToString() + "_" + Global.mInterClient.mItemDesp2[it.mTypeID].GetInterItemName(it);

        XQZhuangBei zb = g.GetComponent<XQZhuangBei>();


        if (!mEquip.ContainsKey(it.mPosition))
        {
            mEquip.Add(it.mPosition, zb);
        }

        // Positions 0 to 99 get the bag state sprite; anything else gets the worn one.
        if (it.mPosition >= 0 && it.mPosition < 100)
        {
            zb.mState.spriteName = "beibao";
        }
        else
        {
            zb.mState.spriteName = "shenshang";
        }
        if (it.mUpgradeCount > 0)
        {
            zb.UpgradeCount.fontSize = 26;
            zb.UpgradeCount.text = "+" + it.mUpgradeCount.ToString();
        }
        zb.mName.text = Global.mInterClient.mItemDesp2[it.mTypeID].GetInterItemName(it);
        zb.mTarget = this.gameObject;
        zb.Item = it;
        zb.ItemDef = Global.mInterClient.mItemDesp2[it.mTypeID];
        zb.Pos = it.mPosition;

        zb.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
        zb.ItemEffect.spriteName = string.Empty;
        zb.OpenEffect = true;
        zb.StartLoading = true;
        int Quality = Global.mInterClient.mItemDesp2[it.mTypeID].mQuality;

        zb.EffectColor = EquipUtil.GetEffectColor(Quality, it);
        // An empty effect colour turns the row's effect off.
        if (zb.EffectColor.Equals(string.Empty))
        {
            zb.OpenEffect = false;
        }

        // Name colour by quality: 1 blue, 2 magenta, 3 yellow, 4 orange, 5 red, anything else
        // white.
        switch (Quality)
        {
            case 1:
                zb.mName.color = new Color(0f, (177f / 255f), (1f), 1f);
                break;
            case 2:
                zb.mName.color = new Color(241f / 255f, 0, 1f, 1f);
                break;
            case 3:
                zb.mName.color = new Color(1f, 250f / 255f, 0, 1f);
                break;
            case 4:
                zb.mName.color = new Color(1f, 132f / 255f, 0, 1f);
                break;
            case 5:
                zb.mName.color = new Color(1f, 0, 0, 1f);
                break;
            default:
                zb.mName.color = Color.white;
                break;
        }

        // The first row built after a reset becomes the selection, which also redraws the holes.
        if (FirstEquip)
        {
            FirstEquip = false;
            Equip_Click(zb);
        }
        string itemicon = ToolsID2String.tran(Global.mInterClient.mItemDesp2[it.mTypeID].mIconID);
        string iconurl = "data/i/" + itemicon + ".png";
        // The row is passed as the callback parameter so the icon lands on its own row, whatever
        // order the loads finish in.
        Global.netload.LoadData(iconurl, new LoadCallback(LoadDone1), zb);
    }
    /// <summary>
    /// Icon callback for a list row: builds a material from the bytes and applies it to the row
    /// passed in as the parameter.
    /// </summary>
    private void LoadDone1(object retValue, object param)
    {
        byte[] newtexture = (byte[])retValue;
        XQZhuangBei zb = (XQZhuangBei)param;
        if (newtexture != null)
        {
            Texture2D tempTex = Global.byte2texture(newtexture);
            if (tempTex != null)
            {
                Material m = new Material(Item_Shader);
                m.mainTexture = tempTex;
                zb.EquipTex.material = m;
                tempTex = null;
                m = null;
            }
            newtexture = null;
        }
    }


    /// <summary>
    /// 关闭物品
    /// </summary>
    private void ClearEquip()
    {
        // Destroys every row except the child named "0_SELECTED", then empties both collections.
        foreach (Transform o in ZhuangBei)
        {
            if (o.name != "0_SELECTED")
            {
                Destroy(o.gameObject);
            }
        }
        mEquip.Clear();
        AllmEquip.Clear();

        ZhuangBei.gameObject.SetActive(false);
        // Removing any SpringPanel stops a scroll spring that is still running, and the clip
        // offset and region are reset to the list's fixed viewport.
        SpringPanel springPanel = ZhuangBei.gameObject.GetComponent<SpringPanel>();

        if (springPanel != null)
        {
            Destroy(springPanel);
        }
        UIPanel p = ZhuangBei.gameObject.GetComponent<UIPanel>();
        p.clipOffset = Vector2.zero;
        p.baseClipRegion = new Vector4(173.5f, 0f, 347f, 532f);
    }
    #endregion

    /// <summary>
    /// Opens the item tip for the selected equipment; does nothing when there is no target or it
    /// has no item.
    /// </summary>
    public void ItemClick()
    {
        if (XQTarget != null && XQTarget.Item != null)
        {
            Global.mUIReceive.GetComponent<UIMsgReceive>().itemTipPanel.Init(XQTarget.Item, 0, string.Empty, true, true);
        }
    }


    public void HelpButton()
    {
        Global.uiMsgReceive.HelpPanel.ShowHelp("镶嵌规则", HELP_DESC, 99, "Layer 2", 740, 300);
    }
    public XiangQianDisplayPanel displayPanelPrefab;
    public XiangQianDisplayPanelAtt displayPanelAttPrefab;
    public UISprite FashionIcon;
    public Transform displayPanelTransform;//NGUI比较坑，底层的面板设置的重绘的相关，使得子面板无法设置重绘深度，必须在parent attach后设置
    private GameObject displayPanel;
    /// <summary>
    /// Closes the gem popup, the confirm collider and any open display panel; called before
    /// selections and inlays so no overlay is left open.
    /// </summary>
    public void OtherClick()
    {
        gemsPopup.ClosePopup();
        ConfirmWindowCollider.SetActive(false);
        if (displayPanel != null)
        {
            Destroy(displayPanel.gameObject);
            displayPanel = null;
        }


    }

    public void PlaySound()
    {
        Global.OpenCloseSound();
    }

    /// <summary>
    /// 镶嵌成功后的接口
    /// </summary>
    /// <param name="text"></param>
    internal void InlaySuccess(string text)
    {
        // Keeps only the text before the first '?'. Whatever the code, the target is reselected so
        // its holes are redrawn, and the effect, sound and alert follow only when the code is
        // "10".
        text = text.Substring(0, text.IndexOf("?"));

        //装备镶嵌宝石
        Equip_Click(XQTarget);
        if (text == "10")
        {
            playAmin();
            playSuccessSound();
            Global.Alert("镶嵌宝石成功");
        }
    }

    private void playSuccessSound()
    {
        AudioSource source = GetComponent<AudioSource>();
        if (source.enabled)
        {
            source.Play();
        }
    }
    /// <summary>
    /// Places the success effect over the panel with a render queue 10 above the panel's starting
    /// queue, so it draws on top of the panel's widgets.
    /// </summary>
    private void playAmin()
    {
        GameObject root1 = Instantiate(SuccessEffect) as GameObject;
        root1.transform.parent = this.transform;
        root1.transform.localPosition = new Vector3(-103f, -26f, -1);
        int renderQueue = GetComponent<UIPanel>().startingRenderQueue;
        root1.GetComponent<RotaryButtonRing>().SetRenderQueue(renderQueue + 10);
    }

    /// <summary>
    /// 摘除宝石后的接口
    /// </summary>
    /// <param name="text"></param>
    internal void DigoutSuccess(string text)
    {
        // Reselects the target to redraw its holes; the alert is shown only when the code before
        // '?' is "10".
        text = text.Substring(0, text.IndexOf("?"));
        Equip_Click(XQTarget);
        if (text == "10")
        {
            Global.Alert("摘取宝石成功");
        }
    }

    /// <summary>
    /// 向队列添加任务
    /// </summary>
    /// <param name="texture"></param>
    /// <param name="url"></param>
    public void AddTextureTask(UITexture texture, string url)
    {
        // Queues the widget under its url, and keeps in textureTasksConfirm the last url asked for
        // this widget. For example, asking for url A and then url B for the same widget leaves a
        // task in both lists, but the confirm map holds B.
        TextureTask task = new TextureTask(texture, texture.GetInstanceID(), url);

        if (textureTasks.ContainsKey(url))
        {
            textureTasks[url].Add(task);
        }
        else
        {
            textureTasks[url] = new List<TextureTask>() { task };
        }

        textureTasksConfirm[texture.GetInstanceID()] = url;
    }

    /// <summary>
    /// 图片加载任务
    /// </summary>
    public class TextureTask
    {
        /// <summary>
        /// 图片地址
        /// </summary>
        public string url;

        /// <summary>
        /// 图片ID
        /// </summary>
        public int id;

        /// <summary>
        /// 图片控件
        /// </summary>
        public UITexture texture;

        public TextureTask(UITexture texture, int id, string url)
        {
            this.url = url;
            this.texture = texture;
            this.id = id;
        }
    }








    /// <summary>
    /// Effect sprite for the given type, using the quality from mItemDesp2. For gemstone types no
    /// item is passed, so only quality decides the effect. Unknown types give an empty string.
    /// </summary>
    internal string buildEffectSpriteName(int typeID)
    {
        InterItemDef def;
        if (Global.mInterClient.mItemDesp2.TryGetValue(typeID, out def))
        {
            InterItem effectItem = it;
            if (InterItemDef.IsGemStone(def.mTypeID))//宝石
            {
                effectItem = null;
            }
            return EquipUtil.GetEffectColor(def.mQuality, effectItem);
        }
        return String.Empty;
    }
}




[RequireComponent(typeof(UIPanel))]
[RequireComponent(typeof(GameObjectDepth))]
[RequireComponent(typeof(SetRenderQueue))]
public class XiangQianDisplayItem : MonoBehaviour
{
    public UILabel label;
    public tk2dSprite sprite;
    /// <summary>
    /// A null sprite name hides the icon and shows only the label.
    /// </summary>
    public void Init(string name, string spriteName)
    {
        label.text = name;
        if (spriteName == null)
        {
            sprite.gameObject.SetActive(false);
            return;
        }
        sprite.SetSprite(DisplayMap.GameItem, spriteName);
    }
}


[RequireComponent(typeof(UIPanel))]
[RequireComponent(typeof(GameObjectDepth))]
[RequireComponent(typeof(SetRenderQueue))]
public class XiangQianDisplayPanel : MonoBehaviour
{
    public XiangQianDisplayItem itemPrefab;
    public UIGrid grid;
    public UISprite bg;
    public UISprite bound;
    private Dictionary<int, string> spriteNameDic;
    /// <summary>
    /// The name map is filled when the component is constructed, so it is ready before Start runs.
    /// Only levels 5 to 10 have entries.
    /// </summary>
    public XiangQianDisplayPanel()
    {
        spriteNameDic = new Dictionary<int, string>();
        spriteNameDic.Add(5, "wumang");
        spriteNameDic.Add(6, "liuhe");
        spriteNameDic.Add(7, "qiyao");
        spriteNameDic.Add(8, "bamianweifeng");
        spriteNameDic.Add(9, "jiutianlanyue");
        spriteNameDic.Add(10, "shifangjumie");
    }
    /// <summary>
    /// Reads the character's current gem level and the client's maximum level, then builds the rows
    /// and sizes the background.
    /// </summary>
    void Start()
    {
        int nowLevel = Global.mInterClient.mMainCharacter.mGemStone;
        int maxLevel = Global.mInterClient.mGemStoneMaxLevel;
        ShowItems(nowLevel, maxLevel);
        SetBgSize(nowLevel, maxLevel);
    }

    /// <summary>
    /// Builds one row per level from the current level (raised to at least 4) up to the maximum.
    /// Level 4 shows the no-title row, the current level shows the progress label, and higher
    /// levels show their title. Example: current 7 and maximum 10 give rows for 7, 8, 9 and 10.
    /// </summary>
    private void ShowItems(int nowLevel, int maxLevel)
    {
        if (nowLevel < 4)
        {
            nowLevel = 4;
        }
        for (int i = nowLevel; i <= maxLevel; i++)
        {
            XiangQianDisplayItem item = Instantiate(itemPrefab) as XiangQianDisplayItem;
            grid.AddChild(item.transform);
            item.transform.localScale = Vector3.one;
            if (i == 4)
            {
                item.Init("当前进度     无称号", null);
            }
            else if (i == nowLevel)
            {
                item.Init("当前进度", spriteNameDic[i]);
            }
            else
            {
                item.Init("全身" + i, spriteNameDic[i]);
            }
        }

        grid.Reposition();
    }
    /// <summary>
    /// Height grows 60 per remaining level: current 7 and maximum 10 give 534 - (6 - 3) * 60 = 354,
    /// and current 4 or lower with maximum 10 gives 534.
    /// </summary>
    private void SetBgSize(int nowLevel, int maxLevel)
    {
        if (nowLevel < 4)
        {
            nowLevel = 4;
        }
        int line = maxLevel - nowLevel;
        int Height = 534 - (6 - line) * 60;

        this.bg.SetDimensions(324, Height);
        bound.SetDimensions(324, Height);
    }
}
public class XiangQianDisplayPanelAtt : MonoBehaviour
{
    public UISprite bg;
    public UILabel AttDesc;

    /// <summary>
    /// Listens for NPC-talk messages while alive; OnDestroy removes the handler.
    /// </summary>
    private void Awake()
    {
        AFEngine.MsgDispatch.AddListener((uint)MSGID.WND_NPCTALK, OnNpcTalkWindow);
    }

    void OnEnable()
    {
        // Asks for the attribute text with code "101" each time the panel is enabled.
        Global.mInterClient.IconTalk("gemstoneInlay", "", "101");
    }

    void OnDestroy()
    {
        AFEngine.MsgDispatch.RemoveListener((uint)MSGID.WND_NPCTALK, OnNpcTalkWindow);
    }

    /// <summary>
    /// For window id 49 and talk id 100, shows the message text before the first '?' as the
    /// attribute description.
    /// </summary>
    void OnNpcTalkWindow(object param)
    {
        Dictionary<object, object> paramDict = (Dictionary<object, object>)param;
        int windowID = (int)paramDict["windowid"];
        int talkID = (int)paramDict["talkid"];
        string msg = (string)paramDict["msg"];
        msg = msg.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries)[0];
        if (windowID != 49)
            return;
        switch (talkID)
        {
            case 100://镶嵌
                SetInfo(msg);
                break;
        }
    }

    public void SetInfo(string str)
    {
        this.AttDesc.text = str;
    }
}
/// <summary>
/// Ranking row: clicks are reported to the target passed to init, and selection swaps its
/// background sprites.
/// </summary>
public class RankData : MonoBehaviour
{
    public UILabel rankOrder;
    public UILabel playerName;
    public UILabel playerClasses;
    public UILabel level;
    public UISprite Num;
    public UISprite Tip;
    public UISprite BG1;
    public UISprite BG2;
    public UISprite BG3;
    public GameObject FartherItem;
    private GameObject mtarget;
    private float xPos, yPos;

    /// <summary>
    /// Removes any UIPanel found on this row, checking again every frame.
    /// </summary>
    void Update()
    {
        if (this.gameObject.GetComponent<UIPanel>() != null)
        {
            Destroy(this.gameObject.GetComponent<UIPanel>());
        }
    }
    /// <summary>
    /// init must have been called first: the row sends "Select" with itself, then
    /// "RankingName_Click" with the player name, to the target object.
    /// </summary>
    public void OnClick()
    {
        mtarget.SendMessage("Select", this.gameObject);
        Getnameandpos getNameAndPos = new Getnameandpos();
        getNameAndPos.name = playerName.text;
        mtarget.SendMessage("RankingName_Click", getNameAndPos);
    }

    public void init(GameObject target)
    {
        mtarget = target;
    }

    public void Select()
    {
        ShowBG(false);
    }
    public void UnSelect()
    {
        ShowBG(true);
    }
    /// <summary>
    /// Select passes false, which turns BG1 and BG2 on, and UnSelect turns them off; BG3 stays on
    /// in both cases.
    /// </summary>
    private void ShowBG(bool select)
    {
        BG1.gameObject.SetActive(!select);
        BG2.gameObject.SetActive(!select);
        BG3.gameObject.SetActive(true);
    }
}
/// <summary>
/// Plain record holding a name and two integers, defaulting to an empty name and zeros.
/// </summary>
public class RankDate
{
    public string name = "";
    public int num = 0;
    public int date = 0;
}
