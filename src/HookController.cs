/*
 * Holds the auto-hook tip object and hides it when HideAutoTips is called.
 */
using UnityEngine;

/// <summary>
/// 挂机: 自动挂机提示.
/// </summary>
public class HookController : MonoBehaviour
{
    public GameObject mAutoTips;

    public void HideAutoTips()
    {
        mAutoTips.SetActive(false);
    }
}
