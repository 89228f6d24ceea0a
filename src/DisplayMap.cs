/*
 * Static map state. mTarget is the main character and mGhosts holds the characters on the map
 * keyed by int, next to the item-quality effect flags and the pathing and auto-fight flags.
 * CleanData and DestroyTheEnd tear characters down when the map is left. RefreshGhostCloth
 * re-applies one appearance slot to every character of an object type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地图显示: 主角、地图上的角色及寻路/挂机状态.
/// </summary>
public static class DisplayMap
{
    public static DisplayMapTarget mTarget;
    public static VDDPreLoader mVDDPreLoader;
    public static tk2dSpriteCollectionData GameItem;
    public static Dictionary<int, DisplayMapTarget> mGhosts = new Dictionary<int, DisplayMapTarget>();

    //物品品质光效显示设置
    public static bool mBlueEffectFlag = true;
    public static bool mPurpleEffectFlag = true;
    public static bool mGoldenEffectFlag = true;
    public static bool mOrangeEffectFlag = true;
    public static bool mRedEffectFlag = true;

    public static bool ChangeCameraSize;
    public static bool ChangeMapLoading;
    public static bool CouldUseFeiXie;
    public static bool initflag;
    public static bool mFlyToFight;
    public static bool mIsAutoLogin;
    public static bool mIsCrossAuto;
    public static bool mIsDoTask;
    public static bool mIsOutHookPoint;
    public static bool mStartFindTarget;
    public static bool mUpdatePos;
    public static bool mUsePlayerLast;
    public static int mAutoFightState;
    public static int mIsPickUpItem;
    public static int mLastFindTargetID;
    public static int mOneSkill;
    public static string mLastFindTargetName = string.Empty;
    public static string mLastTarget = string.Empty;
    public static string mTmzcState = string.Empty;

    //清空地图上的角色(主角除外)
    public static void CleanData(bool withMain)
    {
        foreach (DisplayMapTarget t in mGhosts.Values)
        {
            // When withMain is false the main character is skipped here, but the dictionary is
            // still cleared below, so afterwards it lives on only through mTarget.
            if (t == null || (!withMain && t == mTarget)) continue;
            t.DestroyTheEnd();
            Object.Destroy(t.gameObject);
        }
        // Cleared after the loop, because removing entries while enumerating the dictionary would
        // throw.
        mGhosts.Clear();
    }

    public static void DestroyTheEnd(bool withMain)
    {
        CleanData(withMain);
        // mTarget is handled on its own, since CleanData reaches it only through mGhosts. It is
        // nulled so later code sees no main character.
        if (withMain && mTarget != null)
        {
            mTarget.DestroyTheEnd();
            Object.Destroy(mTarget.gameObject);
            mTarget = null;
        }
        // Marks the map as neither initialized nor loading.
        initflag = false;
        ChangeMapLoading = false;
    }

    //刷新某类角色的装备外观槽位
    public static void RefreshGhostCloth(int objectType, int slot)
    {
        // The main character is refreshed first, and the loop below skips it, so it is not
        // refreshed twice when it is also in mGhosts.
        if (mTarget != null && mTarget.ObjectType == objectType)
        {
            mTarget.RefreshCloth(slot);
        }
        foreach (DisplayMapTarget t in mGhosts.Values)
        {
            if (t != null && t != mTarget && t.ObjectType == objectType)
            {
                t.RefreshCloth(slot);
            }
        }
    }
}
