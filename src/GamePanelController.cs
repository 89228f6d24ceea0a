/*
 * Main game panel. CloseRedShine hides the low-health red flash object.
 */
using UnityEngine;

/// <summary>
/// 游戏主界面: 低血量红屏闪烁.
/// </summary>
public class GamePanelController : MonoBehaviour
{
    public GameObject mRedShine;

    public void CloseRedShine()
    {
        mRedShine.SetActive(false);
    }
}
