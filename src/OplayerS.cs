/*
 * Shows or hides the other-player panel, optionally forgetting the viewed character, and can
 * switch off every direct child panel.
 */
using UnityEngine;
using InterMsg;

/// <summary>
/// 查看其他玩家: 玩家信息面板及其子面板.
/// </summary>
public class OplayerS : MonoBehaviour
{
    public GameObject mOtherPlayer;
    public InterGhost mPlayer;

    public void OpenOtherPlayer(bool open, bool clear)
    {
        mOtherPlayer.SetActive(open);
        if (clear) mPlayer = null;
    }

    public void CloseAllPanel()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }
}
