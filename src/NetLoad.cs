/*
 * Loads files by paths relative to StaticData.MAINURL as coroutines and passes the bytes to a
 * callback. Awake registers the instance as Global.netload, which other scripts use to start
 * loads.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads files from the content server (StaticData.MAINURL) across frames.
/// </summary>
public class NetLoad : MonoBehaviour
{
    void Awake()
    {
        Global.netload = this;
    }

    public void LoadData(string relPath, LoadCallback cb, object param)
    {
        StartCoroutine(Load(StaticData.MAINURL + relPath, cb, param));
    }

    IEnumerator Load(string url, LoadCallback cb, object param)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("NetLoad: " + url + ": " + www.error);
        }
        if (cb != null)
        {
            // On error the callback still runs, with null, so callers must handle a missing
            // result.
            cb(www.error == null ? www.bytes : null, param);
        }
    }
}
