/*
 * Static camera state. InMap ends any shake by zeroing its time and destroys the map-loading
 * effect, which is nulled so repeated calls do nothing.
 */
using UnityEngine;

/// <summary>
/// 镜头效果: 切图加载效果、震屏.
/// </summary>
public class GameCameraEffect : MonoBehaviour
{
    public static GameObject mMapLoading;
    public static float mShakeTime;

    public static void DestroyMapLoading()
    {
        if (mMapLoading != null)
        {
            Destroy(mMapLoading);
            mMapLoading = null;
        }
    }

    //回到地图常态镜头
    public static void InMap()
    {
        mShakeTime = 0;
        DestroyMapLoading();
    }
}
