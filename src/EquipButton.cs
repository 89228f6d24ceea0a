/*
 * Turns an item button's press, hold, release and click into actions on an item panel or a trading
 * panel. A press records the button's local position and starts a hold timer in Update. If the
 * press is held past 0.4 s without a drag of 2 or more units, the button is lifted out of its
 * scroll view and handed to DragTarget. On release, the position, parent and scrolling are
 * restored, and the drop is reported through DragHandler or CheckPos. OnClick sends the click to
 * Target, mPortableShop or TransactionTarget, depending on isSend, isEquip and isPortable.
 */
using UnityEngine;

public class EquipButton : MonoBehaviour
{
    public bool isPortable = false;
    public string DargMessage = string.Empty;
    public Transaction TransactionTarget;
    public Equip Target;
    public PortableShop mPortableShop;
    public string ClickMessage;
    public int buttonNum;
    public int ItemPos;
    public bool isEquip = true;
    public bool isSend = true;
    /// <summary>
    /// Always 1 in this class; it is sent as the last element of the drag report array.
    /// </summary>
    private float EquipType = 1f;
    /// <summary>
    /// Local position captured at the first press-down; the equip drag report is measured from it.
    /// </summary>
    private Vector3 buttonPos;
    private bool isClick;
    public bool isDrag;
    public UIDragObject DragTarget;
    public UIDragScrollView _UIDragScrollView;
    private float _time;
    private Transform MyTransform;
    private bool isEnter;
    private bool isDrags;
    public GameObject ItemPanel;
    private bool TouchDown;
    public bool TransactionClick;
    private UITexture iconTexture;

    // Use this for initialization
    void Start()
    {
        MyTransform = gameObject.transform;
    }

    // Update is called once per frame
    void Update()
    {
        // While TransactionClick is set, Update does nothing, so a hold never turns into a drag.
        if (TransactionClick)
        {

        }
        else
        {
            if (isDrag)
            {
                if (isClick)
                {
                    // Unscaled time keeps the hold threshold in real seconds when game time is
                    // slowed, sped up or paused.
                    _time += Time.unscaledDeltaTime;
                    // For example, at 0.1 s per frame, the fifth held frame brings _time to 0.5
                    // and starts the pickup. _time is cleared only on release.
                    if (_time > 0.4f)
                    {
                        // isDrags is set by OnDrag and cleared only on release, so moving first
                        // and then holding never starts the pickup.
                        if (!isDrags)
                        {
                            // The z value is zeroed while lifted; release puts it back to -4 or
                            // -1.
                            MyTransform.localPosition = new Vector3(MyTransform.localPosition.x, MyTransform.localPosition.y, 0);
                            if (isEquip)
                            {
                                MyTransform.parent = Target.mItemPanelDrag;
                            }
                            EquipSpr spr = GetComponent<EquipSpr>();
                            if (spr != null)
                            {
                                iconTexture = spr.TheTexture;
                                if (iconTexture != null)
                                {
                                    iconTexture.gameObject.SetActive(false);
                                    // The icon is hidden for 0.1 s and then shown again by
                                    // ActiveTexture.
                                    Invoke("ActiveTexture", 0.1f);
                                }
                            }
                            DragTarget.Karl_iSDiy = false;
                            // Releases and disables the scroll view's drag, so only DragTarget
                            // follows the pointer. Touch id 0 is given to DragTarget's press.
                            _UIDragScrollView.OnPress(false);
                            _UIDragScrollView.enabled = false;
                            DragTarget.OnPress(true);
                            DragTarget.mTouchID = 0;
                            // Clearing isClick stops the timer, so the pickup runs once per press.
                            isClick = false;
                        }
                    }
                }
            }
        }
    }

    private void ActiveTexture()
    {
        // Unity's null check also catches a texture destroyed before the delayed call.
        if (iconTexture != null)
        {
            iconTexture.gameObject.SetActive(true);
        }
    }

    void OnClick()
    {
        if (isSend)
        {
            // isEquip is tested before isPortable, so an equip button never reaches the portable
            // shop.
            if (isEquip)
            {
                // SendMessage calls the method named by ClickMessage on every script on Target's
                // GameObject, passing buttonNum.
                Target.SendMessage(ClickMessage, buttonNum);
            }
            else if(isPortable)
            {
                mPortableShop.ItemClick(buttonNum);
            }
            else
            {
                TransactionTarget.SendMessage(ClickMessage, buttonNum);
            }
        }
        else
        {
            if (isEquip)
            {
                Target.showPanel(gameObject);
            }
            else
            {
                // A portable, non-equip button does nothing when isSend is false.
                if (!isPortable)
                {
                    TransactionTarget.showPanel(gameObject);
                }
            }
        }
    }
    void OnPress(bool isDown)
    {

        if (isDown)
        {
            // The TouchDown guard keeps the first press position if press-down arrives again
            // before a release.
            if (TouchDown == false)
            {
                isClick = true;
                buttonPos = MyTransform.localPosition;
            }
            TouchDown = true;
        }
        else if (!isDown)
        {
            // The release handling runs only when DargMessage is non-empty. Otherwise TouchDown,
            // isClick and _time keep their press values.
            if (DargMessage != string.Empty)
            {
                TouchDown = false;
                _time = 0;

                isClick = false;
                bool isTh = DragTarget.Karl_iSDiy;

                isDrags = false;
                if (isEquip)
                {
                    MyTransform.localPosition = new Vector3(MyTransform.localPosition.x, MyTransform.localPosition.y, -4);
                }
                else
                {
                    MyTransform.localPosition = new Vector3(MyTransform.localPosition.x, MyTransform.localPosition.y, -1);
                }
                DragTarget.OnPress(false);
                DragTarget.Karl_iSDiy = true;
                _UIDragScrollView.enabled = true;
                // The button returns under ItemPanel, whichever parent the pickup gave it.
                MyTransform.parent = ItemPanel.transform;
                // Turning the object off and on runs the OnDisable and OnEnable callbacks of its
                // components and children.
                gameObject.SetActive(false);
                gameObject.SetActive(true);
                if (isTh == false)
                {
                    if (isEquip)
                    {
                        // This is an offset from the press position. For example, pressed at
                        // (10,20) and released at (60,-5) gives {buttonNum, 50, -25, 1}.
                        Vector3 ve = transform.localPosition - buttonPos;
                        float[] messagss = new float[] { buttonNum, ve.x, ve.y, EquipType };
                        Target.DragHandler(messagss, isEnter);
                    }
                    else
                    {
                        // Unlike the equip path, the trading path reports the absolute local
                        // position, together with ItemPos and this object.
                        Vector3 ve = transform.localPosition;
                        TransactionTarget.CheckPos(ve.x, ve.y, buttonNum, ItemPos, gameObject);
                    }
                }
            }
        }
    }
    void OnDrag(Vector2 delta)
    {
        // Any axis moving 2 or more units in one event counts. For example, a delta of (1.5,-2)
        // sets isDrags, and (1.9,1.9) does not.
        if (delta.x >= 2 || delta.x <= -2 || delta.y >= 2 ||
            delta.y <= -2)
        {
            isDrags = true;
        }
    }
}
