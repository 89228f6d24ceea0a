/*
 * Newbie guide. CloseGuide records whether the guide was finished, then hides the panel.
 */
using UnityEngine;

/// <summary>
/// 新手引导.
/// </summary>
public class GuidePanel : MonoBehaviour
{
    public bool mFinished;

    public void CloseGuide(bool finished)
    {
        mFinished = finished;
        gameObject.SetActive(false);
    }
}
