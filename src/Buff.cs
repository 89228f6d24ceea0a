/*
 * Clears the buff bar: every child of this object is one buff icon, and RemoveAllBuffItem gathers
 * them all, then destroys each.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Buff 栏: 每个子物体是一个 buff 图标.
/// </summary>
public class Buff : MonoBehaviour
{
    public void RemoveAllBuffItem()
    {
        List<GameObject> items = new List<GameObject>();
        foreach (Transform child in transform)
        {
            items.Add(child.gameObject);
        }
        foreach (GameObject go in items)
        {
            Destroy(go);
        }
    }
}
