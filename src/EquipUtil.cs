/*
 * Static helpers for item display. GetDesp forwards to the EquipUtilHelper instance stored in
 * helper, which its own Start assigns; it must run before the first lookup. The class also
 * classifies items, checks level requirements and sets the X marker and tag sprites. It configures
 * TipsEffectUV frame animations on effect sprites, with their sprite names taken from the shared
 * TipsEffectUVFrame tables. GetEffectColor picks each animation's head string, either from an
 * element rank or from item quality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InterMsg;
using UnityEngine;

public class EquipUtil
{
    public static EquipUtilHelper helper;
    /// <summary>
    /// Shared counter that staggers the starting frame of newly created effect animations.
    /// </summary>
    private static int frame = 0;
    /// <summary>
    /// Maps a head string to its frame sprite names, from index 0 to the registered count.
    /// TipsEffectUVKey lists the same heads.
    /// </summary>
    public static Dictionary<string, Dictionary<int, string>> TipsEffectUVFrame = new Dictionary<string, Dictionary<int, string>>();
    public static List<string> TipsEffectUVKey = new List<string>();

    #region GetDesp methods
    public static void GetDesp(int typeID, EquipUtilHelper.GetDespCallBack callback, object param)
    {
        helper.HelpGetDesp(typeID, callback, param);
    }
    public static void GetDesp(string name, EquipUtilHelper.GetDespCallBack callback, object param)
    {
        helper.HelpGetDesp(name, callback, param);
    }

    #endregion

    public static bool CheckHasStone(InterMsg.InterItem it)
    {
        // True if any of the four stone slots is non-zero.
        if (it.mStone1 != 0 || it.mStone2 != 0 || it.mStone3 != 0 || it.mStone4 != 0)
        {
            return true;
        }
        return false;
    }

    public static bool IsHeroEquip(int typeID)
    {
        if (InterItemDef.IsEquipment(typeID) && (!InterItemDef.IsMagicEquipment(typeID)) && !InterItemDef.IsGemStone(typeID) && !InterItemDef.IsYuanShenEquip(typeID))
        {
            return true;
        }
        return false;
    }
    

    public static bool IsEnoughLevelToEquip(InterItemDef itemDef)
    {
        int level = Global.mInterClient.mMainCharacter.mLevel;
	    int rebornLevel = Global.mInterClient.mMainCharacter.mRebornLevel;
	    int needLevel = itemDef.mNeedParam;
	    int needRebornLevel = itemDef.mNeedParam2;
        // The reborn level takes precedence. For example, reborn 2 against a requirement of 1
        // passes at any level. Equal reborn levels need level at or above mNeedParam, so level 50
        // against 60 fails.
        if (rebornLevel > needRebornLevel)
        {
		    return true;
	    }
	    if (rebornLevel == needRebornLevel && level >= needLevel)
	    {
		    return true;
	    }
        return false;
    }

    public static void SetSpriteXActive(GameObject go, InterItem item)
    {
        if (go == null)
        {
            return;
        }
		// The marker is hidden first, so a null item or another category leaves it off.
		go.SetActive(false);
        if (item == null)
        {
            return;
        }

		if (InterMsg.InterItemDef.IsGemStone(item.mTypeID)
		    || InterMsg.InterItemDef.IsEquipment(item.mTypeID)
		    || InterMsg.InterItemDef.IsWingEquip(item.mTypeID)
		    || InterMsg.InterItemDef.Isshenqi(item.mTypeID))
		{
			// For these categories the marker shows only when mDuration is 0 or below.
			go.SetActive(item.mDuration <= 0);
		}
    }

    public static void SetEquipTag(UISprite sprite, InterItem item)
    {
        if (sprite == null)
        {
            return;
        }
        if (item == null)
        {
            sprite.gameObject.SetActive(false);
            return;
        }

        #region 异常 不在装备表中
        // An uncached definition is fetched asynchronously, with the sprite as param. The sprite
        // keeps its current state until AutoSetSpriteTag runs.
        if (!Global.mInterClient.mItemDesp2.ContainsKey(item.mTypeID))
        {
            EquipUtil.GetDesp(item.mTypeID, AutoSetSpriteTag, sprite);
            return;
        }
        #endregion

        int typeID = item.mTypeID;
        InterItemDef itemDef = Global.mInterClient.mItemDesp2[typeID];

        SetEquipTag(sprite, itemDef);
    }

    private static void AutoSetSpriteTag(InterMsg.InterItemDef itemDef, object param)
    {
        // The param is always the UISprite that SetEquipTag passed in.
        UISprite sprite = (UISprite)param;
        SetEquipTag(sprite, itemDef);
    }

    public static void SetEquipTag(UISprite sprite, InterItemDef itemDef)
    {
        if (sprite == null)
        {
            return;
        }
        if (itemDef == null)
        {
            sprite.gameObject.SetActive(false);
            return;
        }

        string typeStr = string.Empty;
        switch (itemDef.mTeXiao)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
                // For example, mTeXiao 3 becomes sprite name "3jie".
                typeStr = itemDef.mTeXiao + "jie";
                break;
            case 10:
                typeStr = "yuanshen";
                break;
            case 100:
                typeStr = "zuoqi";
                break;
            case 1003:
                typeStr = "3tian";
                break;
            case 1007:
                typeStr = "7tian";
                break;
            case 1030:
                typeStr = "30tian";
                break;
            default:
                // Any unlisted mTeXiao hides the tag, and the sprite name is left unchanged.
                sprite.gameObject.SetActive(false);
                return;
        }
        sprite.spriteName = typeStr;
        sprite.gameObject.SetActive(true);
        sprite.MakePixelPerfect();
    }

    public static void AddItemEffect(UISprite ItemEffect,int quality,InterItem it = null)
    {
        AddItemEffect(ItemEffect, GetEffectColor(quality, it), it);
    }
    public static void AddItemEffect(UISprite ItemEffect, string EffectColor, InterItem it = null)
    {
        if (ItemEffect == null)
        {
            return;
        }

        // An empty color means no effect, so the animation component is removed and the sprite
        // hidden.
        if (EffectColor == null || EffectColor.Equals(string.Empty))
        {
            TipsEffectUV tips = ItemEffect.GetComponent<TipsEffectUV>();
            if (tips != null)
            {
                UnityEngine.Object.Destroy(tips);
            }
            ItemEffect.gameObject.SetActive(false);
            return;
        }
        if (!ItemEffect.gameObject.activeSelf)
        {
            ItemEffect.gameObject.SetActive(true);
        }

        // Default animation: 4 frames, 96 by 96 pixels, at step speed 0.15.
        int count = 4;
        int dimensions = 96;
        float speed = 0.15f;
        // A null atlas or WuXingAtlas is reset to the quality atlas, so a sprite reused after an
        // element effect does not keep the element atlas.
        if (ItemEffect.atlas== null || ItemEffect.atlas == Global.WuXingAtlas)
        {
            ItemEffect.atlas = Global.uiMsgReceive.Res_ItemEffect;
        }

        if (it != null)
        {
            if (it.activeFlag == 1)
            {
                // For example, rankAttrFlag 3250 gives k = 3. With k from 1 to 5 the element
                // animation is used: 7 frames, 100 pixels, speed 0.08, on WuXingAtlas. Any other k
                // keeps the defaults.
                int k = it.rankAttrFlag / 1000;
                switch (k)
                {
                    case 1 :
                    case 2 :
                    case 3 :
                    case 4 :
                    case 5 :
                        count = 7;
                        dimensions = 100;
                        speed = 0.08f;
                        if (ItemEffect.atlas != Global.WuXingAtlas)
                        {
                            ItemEffect.atlas = Global.WuXingAtlas;
                        }
                        break;
                }
            }
            else
            {
                count = 4;
                dimensions = 96;
                speed = 0.15f;
                if (ItemEffect.atlas != Global.uiMsgReceive.Res_ItemEffect)
                {
                    ItemEffect.atlas = Global.uiMsgReceive.Res_ItemEffect;
                }
            }
        }

        ItemEffect.SetDimensions(dimensions, dimensions);
        TipsEffectUV t = ItemEffect.GetComponent<TipsEffectUV>();
        if (t == null)
        {
            // Only a new component gets the first frame name and a staggered starting frame. An
            // existing one keeps its current frame.
            ItemEffect.spriteName = EffectColor + "0";
            t = ItemEffect.gameObject.AddComponent<TipsEffectUV>();
            t.mEffectSprites = new List<UISprite>();
            t.mEffectSprites.Add(ItemEffect);
            t.mCount = count;
            t.mEffectFrame = GetFrame();
        }
        else
        {
            t.mCount = count;
        }

        // The frame table for a head is built only the first time that head is seen. A later call
        // with a larger count does not extend it.
        AddTipsEffectUVFrame(EffectColor, count);
        t.mHead = EffectColor;
        t.mSpeed = speed;
    }

    public static string GetEffectColor(int quality, InterItem it = null)
    {
        string effectColor = string.Empty;
        // The element prefix from rankAttrFlag wins over quality when activeFlag is 1 and
        // rankAttrFlag / 1000 is between 1 and 5.
        if (it != null && it.activeFlag == 1)
        {
            int k = it.rankAttrFlag / 1000;
            switch (k)
            {
                case 1:
                    effectColor = "jin_";
                    break;
                case 2:
                    effectColor = "mu_";
                    break;
                case 3:
                    effectColor = "shui_";
                    break;
                case 4:
                    effectColor = "huo_";
                    break;
                case 5:
                    effectColor = "tu_";
                    break;
            }
        }
        if (!string.IsNullOrEmpty(effectColor))
        {
            return effectColor;
        }
        // Quality 1 to 5 maps to a color only while the matching DisplayMap flag is on. Otherwise
        // the result is empty, and AddItemEffect hides the effect.
        switch (quality)
        {
            case 1:
                if (DisplayMap.mBlueEffectFlag)
                {
                    effectColor = "Blue";
                }
                break;
            case 2:
                if (DisplayMap.mPurpleEffectFlag)
                {
                    effectColor = "Purple";
                }
                break;
            case 3:
                if (DisplayMap.mGoldenEffectFlag)
                {
                    effectColor = "Yellow";
                }
                break;
            case 4:
                if (DisplayMap.mOrangeEffectFlag)
                {
                    effectColor = "Orange";
                }
                break;
            case 5:
                if (DisplayMap.mRedEffectFlag)
                {
                    effectColor = "Red";
                }
                break;
        }
        return effectColor;
    }

    private static int GetFrame()
    {
        frame += 1;
        // From 0, successive calls return 1, 2, 3, 0, 1 and so on.
        frame = frame > 3 ? 0 : frame;
        return frame;
    }

    public static void AddTipsEffectUVFrame(string head,int count)
    {
        if (!TipsEffectUVKey.Contains(head))
        {
            Dictionary<int, string> d = new Dictionary<int, string>();
            // The bound is inclusive. For example, count 4 adds head0 through head4, which is five
            // entries.
            for (int i = 0; i <= count; i++)
            {
                d.Add(i, head + i);
            }
            TipsEffectUVFrame.Add(head, d);
            TipsEffectUVKey.Add(head);
        }
    }
    public static string GetTipsEffectUVFrame(string head, int index)
    {
        if (string.IsNullOrEmpty(head))
        {
            // A null or empty head reads the "default" table, which EquipUtilHelper.Start
            // registers with indices 0 to 20.
            return GetTipsEffectUVFrame("default", index);
        }
        // A head that was never registered, or an index past its count, throws
        // KeyNotFoundException.
        return TipsEffectUVFrame[head][index];
    }
}
