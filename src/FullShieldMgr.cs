/*
 * Keeps one instance per menu name of the full-screen windows, loaded from Resources/FullShield/
 * and placed under this object. Open creates a window on first use and reuses it afterwards,
 * records its submenu and sends Init when a parameter is given. Later updates reach the same
 * instance by menu name. isOpen compares the recorded submenu, and CloseAll destroys every window
 * and forgets both maps.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 全屏窗口管理: 按菜单名从 Resources/FullShield/ 打开窗口, 转发更新, 关闭.
/// </summary>
public class FullShieldMgr : MonoBehaviour
{
    Dictionary<string, GameObject> mWindows = new Dictionary<string, GameObject>();
    Dictionary<string, string> mSubmenus = new Dictionary<string, string>();

    public GameObject Open(FullShieldWindowMsg msg)
    {
        GameObject win;
        // A destroyed window compares equal to null, so it is loaded again.
        if (!mWindows.TryGetValue(msg.menu, out win) || win == null)
        {
            Object prefab = Resources.Load("FullShield/" + msg.menu);
            if (prefab == null)
            {
                Debug.Log("FullShieldMgr: no window " + msg.menu);
                return null;
            }
            win = Instantiate(prefab) as GameObject;
            win.name = msg.menu;
            win.transform.parent = transform;
            win.transform.localPosition = Vector3.zero;
            win.transform.localScale = Vector3.one;
            mWindows[msg.menu] = win;
        }
        win.SetActive(true);
        // A submenu that is not a string is stored as empty; an int 2, for example, becomes "".
        mSubmenus[msg.menu] = msg.submenu as string ?? string.Empty;
        if (msg.param != null)
        {
            win.SendMessage("Init", msg.param);
        }
        return win;
    }

    public bool isOpen(string menu, string submenu)
    {
        GameObject win;
        if (!mWindows.TryGetValue(menu, out win) || win == null || !win.activeSelf) return false;
        // An empty submenu matches any window. Otherwise the submenu that Open recorded last must
        // match exactly.
        return string.IsNullOrEmpty(submenu) || mSubmenus[menu] == submenu;
    }

    public void UpdateWindow(FullShieldUpdateMsg msg)
    {
        GameObject win;
        if (mWindows.TryGetValue(msg.menu, out win) && win != null)
        {
            win.SendMessage(msg.method, msg.param);
        }
    }

    public void CloseAll()
    {
        foreach (GameObject win in mWindows.Values)
        {
            if (win != null) Destroy(win);
        }
        mWindows.Clear();
        mSubmenus.Clear();
    }
}
