/*
 * Drives the mini-map's top-right area: toggling its panel, hiding the tips, re-laying the
 * activity icon grid and showing the count taken from UIMsgReceive.mActivityNum.
 */
using UnityEngine;

/// <summary>
/// 小地图及右上角活动图标.
/// </summary>
public class LittleMap : MonoBehaviour
{
    public GameObject mRightTopPanel;
    public GameObject mTips;
    public UIGrid mIconGrid;
    public UILabel mActivityNumLabel;
    public bool ShowRightTop = true;
    Vector3 mIconGridPos;
    bool mPosSaved;

    //收起/展开右上角面板
    public void PickUpMapPanel()
    {
        ShowRightTop = !ShowRightTop;
        mRightTopPanel.SetActive(ShowRightTop);
    }

    public void CancelTips()
    {
        mTips.SetActive(false);
    }

    //活动图标显示或隐藏后重新排列
    public void SetIconPos()
    {
        // Only the first call records the grid's position, so ReSetIconPos can restore it; before
        // that, ReSetIconPos only re-lays.
        if (!mPosSaved)
        {
            mIconGridPos = mIconGrid.transform.localPosition;
            mPosSaved = true;
        }
        mIconGrid.Reposition();
    }

    public void ReSetIconPos()
    {
        if (mPosSaved)
        {
            mIconGrid.transform.localPosition = mIconGridPos;
        }
        mIconGrid.Reposition();
    }

    //可参加活动数
    public void SetActivityParam()
    {
        int n = Global.uiMsgReceive.mActivityNum.Count;
        // Zero hides the label instead of showing "0".
        mActivityNumLabel.text = n > 0 ? n.ToString() : string.Empty;
        mActivityNumLabel.gameObject.SetActive(n > 0);
    }
}
