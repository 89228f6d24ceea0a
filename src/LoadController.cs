/*
 * Animates a loading bar in real time. StartLoadProcess resets and shows it, and Update then
 * advances it by elapsed time over mLoadTime until it is full and hides itself.
 */
using UnityEngine;

/// <summary>
/// 加载条: 从 0 填到 1 后隐藏.
/// </summary>
public class LoadController : MonoBehaviour
{
    public UIProgressBar mBar;
    public float mLoadTime = 1f;
    public int mType;
    public bool mConnectAgain;
    float mProgress;

    public void StartLoadProcess(int type, bool connectAgain)
    {
        mType = type;
        mConnectAgain = connectAgain;
        mProgress = 0;
        mBar.value = 0;
        gameObject.SetActive(true);
    }

    void Update()
    {
        // With mLoadTime 1 at 60 frames a second, each frame adds about 1/60.
        mProgress += Time.deltaTime / mLoadTime;
        mBar.value = System.Math.Min(1f, mProgress);
        if (mProgress >= 1f)
        {
            gameObject.SetActive(false);
        }
    }
}
