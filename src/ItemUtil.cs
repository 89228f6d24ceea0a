/*
 * Queries and updates the main character's item dictionary, holding a lock on it for each
 * operation. It counts stacks of a type, fetches an item by position, and clears the new-item flag
 * over position ranges.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemUtil
{
    public static int CountItemNumber(int typeId)
    {
        int result = 0;
        lock (Global.mInterClient.mMainCharacter.mItems)
        {
            Dictionary<object, object> mItems = Global.mInterClient.mMainCharacter.mItems;
            foreach (object tmp in mItems.Values)
            {
                InterMsg.InterItem it = (InterMsg.InterItem)tmp;
                // Only positions 0 to 98 are counted. For example, stacks of 5 at position 4 and 3
                // at position 120 give 5.
                if (it.mTypeID == typeId && it.mPosition >= 0 && it.mPosition < 99)
                {
                    result += it.mZipNum;
                }
            }
        }
        return result;
    }

    public static InterMsg.InterItem GetMainCharacterItem(int position)
    {
        lock (Global.mInterClient.mMainCharacter.mItems)
        {
            Dictionary<object, object> items = Global.mInterClient.mMainCharacter.mItems;
            if (items.ContainsKey(position))
            {
                return (InterMsg.InterItem)items[position];
            }
        }
        return null;
    }

    public static void ClearAllNewTipBag()
    {
        // The range is half-open: [0,100) here and [1000,2000) for storage.
        ClearAllNewTip(0, 100);
    }
    public static void ClearAllNewTipStorage()
    {
        ClearAllNewTip(1000, 2000);
    }
    private static void ClearAllNewTip(int leftValue, int rightValue)
    {
        lock (Global.mInterClient.mMainCharacter.mItems)
        {
            foreach (object tmp in Global.mInterClient.mMainCharacter.mItems.Values)
            {
                InterMsg.InterItem it = (InterMsg.InterItem)tmp;
                if (it.mPosition >= leftValue && it.mPosition < rightValue)
                {
                    it.mIsNew = false;
                }
            }
        }
    }
}
