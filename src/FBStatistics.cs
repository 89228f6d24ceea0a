/*
 * The dungeon result panel. Close destroys the panel object instead of hiding it.
 */
using UnityEngine;

/// <summary>
/// 副本结算统计面板.
/// </summary>
public class FBStatistics : MonoBehaviour
{
    public void Close()
    {
        Destroy(gameObject);
    }
}
