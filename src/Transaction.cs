using System;
using System.Collections.Generic;
using UnityEngine;

// The trade window: an item dropped over one of its slots is put in that slot.
public class Transaction : MonoBehaviour
{
    public List<Transform> mSlots = new List<Transform>();
    public float mSlotSize = 80f;
    // slot index -> bag position of the item put there
    public Dictionary<int, int> mTradeItems = new Dictionary<int, int>();
    public int mLastSlot = -1;
    public int mSelectIndex = -1;
    public GameObject mShowItem;

    public void CheckPos(float x, float y, int buttonNum, int itemPos, GameObject item)
    {
        mLastSlot = -1;
        for (int i = 0; i < mSlots.Count; i++)
        {
            Vector3 p = mSlots[i].localPosition;
            if (Math.Abs(x - p.x) <= mSlotSize / 2 && Math.Abs(y - p.y) <= mSlotSize / 2)
            {
                mLastSlot = i;
                mTradeItems[i] = itemPos;
                return;
            }
        }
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
