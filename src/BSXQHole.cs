/*
 * Shows one gem hole's label. Init takes the hole's inlaid stone from the equipment's four stone
 * slots. SelectGem shows a chosen gem in place of that stone. Show turns the type id into a name
 * through the client's item definitions.
 */
using UnityEngine;

// One gem hole of the selected equipment: shows the inlaid gem, or the gem chosen for it.
public class BSXQHole : MonoBehaviour
{
    public UILabel mGemName;
    public int mIndex;
    public int mStone;
    public int mSelectGem;

    public void Init(XQZhuangBei zb, int index)
    {
        mIndex = index;
        mStone = 0;
        mSelectGem = 0;
        if (zb != null && zb.Item != null)
        {
            int[] stones = { zb.Item.mStone1, zb.Item.mStone2, zb.Item.mStone3, zb.Item.mStone4 };
            // An index outside 0..3 counts as an empty hole instead of throwing; index 4, for
            // example, gives mStone 0.
            mStone = index >= 0 && index < 4 ? stones[index] : 0;
        }
        Show(mStone);
    }

    public void InitEmpty()
    {
        mStone = 0;
        mSelectGem = 0;
        Show(0);
    }

    public void SelectGem(int gemTypeID)
    {
        mSelectGem = gemTypeID;
        // Selecting 0 drops the choice, and the inlaid stone is shown again.
        Show(gemTypeID != 0 ? gemTypeID : mStone);
    }

    private void Show(int typeID)
    {
        if (mGemName == null)
        {
            return;
        }
        InterMsg.InterItemDef def = null;
        if (typeID != 0 && Global.mInterClient != null)
        {
            // The network reader thread fills mItemDesp2 under this same lock.
            lock (Global.mInterClient.mItemDesp2)
            {
                Global.mInterClient.mItemDesp2.TryGetValue(typeID, out def);
            }
        }
        // A type with no definition yet shows its number, for example "1203".
        mGemName.text = typeID == 0 ? string.Empty : (def != null ? def.mName : typeID.ToString());
    }
}
