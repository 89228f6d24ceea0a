/*
 * Keeps a static flag that is true while the team panel is enabled, so IsShowingTeam needs no
 * reference to the panel.
 */
using UnityEngine;

/// <summary>
/// 组队面板.
/// </summary>
public class Team : MonoBehaviour
{
    static bool sShowing = false;

    public static bool IsShowingTeam()
    {
        return sShowing;
    }

    void OnEnable()
    {
        sShowing = true;
    }

    void OnDisable()
    {
        sShowing = false;
    }
}
