/*
 * Resolves item definitions by type id or by name for EquipUtil, and registers itself as
 * EquipUtil.helper in Start. If mItemDesp2 already holds the definition, the callback runs at once
 * inside the lock. Otherwise a coroutine asks the client for the definition every 0.5 s and gives
 * up with an error log after six requests. SafeCallBack drops the callback when its target or a
 * UnityEngine.Object param has been destroyed.
 */
using UnityEngine;
using System.Collections;
using System;
using InterMsg;
using System.Collections.Generic;

public class EquipUtilHelper : MonoBehaviour
{
    public delegate void GetDespCallBack(InterItemDef itemDef, object param);

    void Start()
    {
        EquipUtil.helper = this;
        // Registers the 21-entry "default" frame table that GetTipsEffectUVFrame falls back to.
        EquipUtil.AddTipsEffectUVFrame("default", 20);
    }

    public void HelpGetDesp(int typeID, GetDespCallBack callback, object param)
    {
        lock (Global.mInterClient.mItemDesp2)
        {
            if (Global.mInterClient.mItemDesp2.ContainsKey(typeID))
            {
                InterItemDef itemDef = Global.mInterClient.mItemDesp2[typeID];
                // On this path the callback runs synchronously, while the lock on mItemDesp2 is
                // still held.
                SafeCallBack(callback, itemDef, param);
                return;
            }
        }
        StartCoroutine(GetDespImpl(typeID, callback, param));
    }
    private IEnumerator GetDespImpl(int typeID, GetDespCallBack callback, object param)
    {
        int times = 0;
        while (true)
        {
            if (Global.mInterClient.mItemDesp2.ContainsKey(typeID))
            {
                break;
            }
            Global.mInterClient.GetItemDesp(typeID, string.Empty);
            yield return new WaitForSeconds(0.5f);
            times++;
            // times reaches 6 after the sixth request and about 3 s of waiting, then the coroutine
            // ends without calling back. A definition that arrives during the last wait is not
            // seen.
            if (times > 5)
            {
                ErrorDebug("" + typeID);
                yield break;
            }
        }
        InterItemDef itemDef = Global.mInterClient.mItemDesp2[typeID];
        SafeCallBack(callback, itemDef, param);
    }

    public void HelpGetDesp(string name, GetDespCallBack callback, object param)
    {
        lock (Global.mInterClient.mItemDesp2)
        {
            InterItemDef itemDef = TryGetItemDef(name);
            if (itemDef != null)
            {
                SafeCallBack(callback, itemDef, param);
                return;
            }            
        }
        StartCoroutine(GetDespImpl(name, callback, param));
    }
    private IEnumerator GetDespImpl(string name, GetDespCallBack callback, object param)
    {
        InterItemDef itemDef = null;
        int times = 0;
        while (true)
        {
            itemDef = TryGetItemDef(name);
            if (itemDef != null)
            {
                break;
            }
            // Name lookups request with type id 0 and the name.
            Global.mInterClient.GetItemDesp(0, name);
            yield return new WaitForSeconds(0.5f);
            times++;
            if (times > 5)
            {
                ErrorDebug(name);
                yield break;
            }
        }
        SafeCallBack(callback, itemDef, param);
    }

    private InterItemDef TryGetItemDef(string name)
    {
        lock (Global.mInterClient.mItemDesp2)
        {
            // Linear scan. The first definition whose mName equals the name wins.
            foreach (InterItemDef itemDef in Global.mInterClient.mItemDesp2.Values)
            {
                if (itemDef.mName.Equals(name))
                {
                    return itemDef;
                }
            }
        }
        return null;
    }
    private void SafeCallBack(GetDespCallBack callback, InterItemDef itemDef, object param)
    {
        if (callback == null)
        {
            return;
        }
        if (!ShouldCallbackBeCalled(callback))
        {
            return;
        }

        if (!ShouldParamNotBeDestroyed(param))
        {
            return;
        }
        
        callback(itemDef, param);
    }
    private bool ShouldCallbackBeCalled(GetDespCallBack callback)
    {
        // Static methods always pass. For an instance method, Equals(null) is also true for a
        // destroyed UnityEngine.Object target, so callbacks on destroyed components are skipped.
        if (callback.Method.IsStatic
            || (callback.Target != null && !callback.Target.Equals(null)))
        {
            return true;
        }
        return false;
    }
    private bool ShouldParamNotBeDestroyed(object param)
    {
        // A null param or a non-Unity param passes. A UnityEngine.Object param passes only while
        // it has not been destroyed.
        if (param is UnityEngine.Object)
        {
            UnityEngine.Object UOParam = param as UnityEngine.Object;
            if (UOParam == null || (UOParam != null && UOParam.Equals(null)))
            {
                return false;
            }
            return true;
        }
        return true;
    }
    private void ErrorDebug(string content)
    {
        Debug.LogError("GetItemDesp gave up: " + content);
    }
}
