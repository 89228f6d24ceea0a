/*
 * Fills a reward icon in three asynchronous steps: AutoSetData requests the definition, OnDesp
 * sets the quality glow and requests the image, and LoadDone applies the texture. Each step
 * compares the type ID with mTypeID, so a slot reused for another type ignores late answers.
 */
using UnityEngine;
using InterMsg;

// A reward icon that fills itself from an item type: icon, quality glow and count ("0": none shown).
public class RewardItem : MonoBehaviour
{
    public UITexture mIcon;
    public UISprite mEffect;
    public UILabel mNum;
    public int mTypeID;
    public InterItemDef mItemDef;

    public void AutoSetData(int typeID, string num, object param)
    {
        mTypeID = typeID;
        if (mNum != null)
        {
            mNum.text = num == "0" ? string.Empty : num;
        }
        EquipUtil.GetDesp(typeID, OnDesp, param);
    }

    private void OnDesp(InterItemDef itemDef, object param)
    {
        if (itemDef.mTypeID != mTypeID)
        {
            return;
        }
        mItemDef = itemDef;
        EquipUtil.AddItemEffect(mEffect, itemDef.mQuality);
        string url = "data/i/" + ToolsID2String.tran(itemDef.mIconID) + ".png";
        Global.netload.LoadData(url, new LoadCallback(LoadDone), itemDef.mTypeID);
    }

    private void LoadDone(object retValue, object param)
    {
        // this == null is Unity's check that the component was destroyed while the load was
        // running.
        if (this == null || mIcon == null || (int)param != mTypeID)
        {
            return;
        }
        Texture2D tex = Global.byte2texture(retValue as byte[]);
        if (tex != null)
        {
            mIcon.mainTexture = tex;
        }
    }
}
