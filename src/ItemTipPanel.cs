/*
 * Fills an item tooltip from an item, or from a bare type ID when the item is null. Init looks up
 * the definition in the shared client table, writes the name, the level requirement and the extra
 * text, then shows the panel. Disabling the panel also hides mTargetTip.
 */
using UnityEngine;
using InterMsg;

/// <summary>
/// 物品提示框: 名称、需要等级等; 关闭时隐藏选中框 mTargetTip.
/// </summary>
public class ItemTipPanel : MonoBehaviour
{
    public UILabel mName;
    public UILabel mNeedLevel;
    public UILabel mExtra;
    public GameObject mButtons;
    public GameObject mTargetTip;
    public InterItem mItem;
    public InterItemDef mItemDef;

    // item 为空时按 typeID 显示; hideButtons 隐藏操作按钮(只看); fromOther 他人物品不比较自身等级
    public void Init(InterItem item, int typeID, string extra, bool hideButtons, bool fromOther)
    {
        mItem = item;
        if (item != null) typeID = item.mTypeID;
        InterItemDef def;
        // The lookup holds the table's lock, because other code that locks the same table may be
        // writing to it.
        lock (Global.mInterClient.mItemDesp2)
        {
            Global.mInterClient.mItemDesp2.TryGetValue(typeID, out def);
        }
        mItemDef = def;
        if (def == null)
        {
            // An unknown type leaves the labels and the panel exactly as they were.
            return;
        }
        mName.text = item != null ? def.GetInterItemName(item) : def.mName;
        // With mNeedParam2 2 and mNeedParam 60 this gives "需要等级: 2转 Lv.60"; with mNeedParam2 0 it
        // gives "需要等级: Lv.60".
        string need = "需要等级: " + (def.mNeedParam2 > 0 ? def.mNeedParam2 + "转 " : string.Empty) + "Lv." + def.mNeedParam;
        if (!fromOther && !EquipUtil.IsEnoughLevelToEquip(def))
        {
            // NGUI colour markup paints the requirement red when the player's own level falls
            // short.
            need = "[ff0000]" + need + "[-]";
        }
        mNeedLevel.text = need;
        mExtra.text = extra ?? string.Empty;
        mButtons.SetActive(!hideButtons);
        gameObject.SetActive(true);
    }

    void OnDisable()
    {
        if (mTargetTip != null)
        {
            mTargetTip.SetActive(false);
        }
    }
}
