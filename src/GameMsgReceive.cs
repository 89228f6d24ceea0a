/*
 * Holds in-game effect and item objects: attack effects in a static list shared by all instances,
 * and map player items per instance keyed by int. Each clear method destroys the live objects,
 * skipping destroyed entries, then empties the collection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏内消息: 攻击特效、遇到的玩家、地图上的玩家物品.
/// </summary>
public class GameMsgReceive : MonoBehaviour
{
    public static List<GameObject> AttackEffectList = new List<GameObject>();
    public Buff Buff;
    public HookController _hookController;
    public IList MeetList = new ArrayList();
    public Dictionary<int, GameObject> mPlayerItems = new Dictionary<int, GameObject>();

    public static void ClearAttackEffectList()
    {
        foreach (GameObject go in AttackEffectList)
        {
            if (go != null) Destroy(go);
        }
        AttackEffectList.Clear();
    }

    public void CleanPlayerItem()
    {
        foreach (GameObject go in mPlayerItems.Values)
        {
            if (go != null) Destroy(go);
        }
        mPlayerItems.Clear();
    }
}
