/*
 * Holds preloaded assets, and DestroyTheEnd destroys every entry that is still live, then empties
 * the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 预加载的资源, 退出地图时释放.
/// </summary>
public class VDDPreLoader
{
    public List<Object> mLoaded = new List<Object>();

    public void DestroyTheEnd()
    {
        foreach (Object o in mLoaded)
        {
            if (o != null) Object.Destroy(o);
        }
        mLoaded.Clear();
    }
}
