using System.Collections.Generic;
using UnityEngine;

// Frame animation of an item glow: every mSpeed seconds the next of mCount frames, named mHead + frame.
public class TipsEffectUV : MonoBehaviour
{
    public List<UISprite> mEffectSprites = new List<UISprite>();
    public string mHead = string.Empty;
    public int mCount = 4;
    public int mEffectFrame;
    public float mSpeed = 0.15f;
    private float mTime;

    void Update()
    {
        if (mCount <= 0)
        {
            return;
        }
        mTime += Time.deltaTime;
        if (mTime < mSpeed)
        {
            return;
        }
        mTime = 0;
        mEffectFrame = (mEffectFrame + 1) % mCount;
        string frameName = EquipUtil.GetTipsEffectUVFrame(mHead, mEffectFrame);
        foreach (UISprite s in mEffectSprites)
        {
            if (s != null)
            {
                s.spriteName = frameName;
            }
        }
    }
}
