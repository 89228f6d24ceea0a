using UnityEngine;

// The bag window's side of its item slots (EquipButton): the layer a lifted icon is dragged on,
// the last drop, the tapped slot and the slot whose panel is shown.
public class Equip : MonoBehaviour
{
    public Transform mItemPanelDrag;
    public int mSelectIndex = -1;
    public int mDragButton = -1;
    public float mDropX;
    public float mDropY;
    public int mDragType;
    public bool mDropEnter;
    public GameObject mShowItem;

    // msg: {button number, drop offset x, offset y, type}.
    public void DragHandler(float[] msg, bool isEnter)
    {
        mDragButton = (int)msg[0];
        mDropX = msg[1];
        mDropY = msg[2];
        mDragType = (int)msg[3];
        mDropEnter = isEnter;
    }

    public void ItemClick(int index)
    {
        mSelectIndex = index;
    }

    public void showPanel(GameObject item)
    {
        mShowItem = item;
    }
}
