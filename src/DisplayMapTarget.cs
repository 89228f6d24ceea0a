/*
 * A character on the map: its ghost data, its attack target, its move goal and four
 * appearance-slot flags. DestroyTheEnd stops movement and drops both ghost references, as
 * DisplayMap does when it clears the map.
 */
using UnityEngine;
using InterMsg;

/// <summary>
/// 地图上的角色(主角即 DisplayMap.mTarget): 移动、攻击目标、外观.
/// </summary>
public class DisplayMapTarget : MonoBehaviour
{
    public InterGhost mGhost;
    public InterGhost AttackTarget;
    public bool mMoving;
    public Vector3 mMoveTo;
    //外观槽位 0-3: 是否用玩家上一次的外观
    public bool[] mClothUseLast = new bool[4];

    public int ObjectType
    {
        // Without ghost data the object type falls back to 0x1f5, which is 501.
        get { return mGhost != null ? mGhost.mObjectType : 0x1f5; }
    }

    public void StopMove()
    {
        mMoving = false;
        mMoveTo = transform.localPosition;
    }

    public void RefreshCloth(int slot)
    {
        mClothUseLast[slot] = DisplayMap.mUsePlayerLast;
    }

    public void DestroyTheEnd()
    {
        StopMove();
        AttackTarget = null;
        mGhost = null;
    }
}
