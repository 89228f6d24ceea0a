/*
 * Animates a slider from 0 to 1 over time seconds of unscaled time after Restart. While it fills,
 * the label sprite is dimmed to alpha 0.4, and full alpha returns when the fill ends.
 */
using UnityEngine;

public class SliderShower : MonoBehaviour
{
    public UISlider mUISlider;
    public UISprite mSpriteLabel;
    #region variable
    private bool isStarting     = false;
    private float currentValue  = 0;
    private float timeElapsed   = 0;
    public float time           = 0.7f;
    #endregion
    
    // Update is called once per frame
    void Update()
    {
        if (isStarting)
        {
            Color c = mSpriteLabel.color;
            mSpriteLabel.color = new Color(c.r, c.g, c.b, 0.4f);

            timeElapsed += Time.unscaledDeltaTime;
            // Lerp clamps its factor to 1. The run ends at 0.99, which for time 0.7 is after about
            // 0.693 s, and then the value snaps to 1.
            currentValue = Mathf.Lerp(0, 1, timeElapsed / time);
            mUISlider.value = currentValue;
            if (currentValue >= 0.99f)
            {
                mSpriteLabel.color = new Color(c.r, c.g, c.b, 1.0f);
                mUISlider.value = 1;
                isStarting = false;
            }
        }
    }

    public void Restart()
    {
        // A call during a running animation is ignored, so the fill never restarts halfway.
        if (!isStarting)
        {
            timeElapsed = 0;
            currentValue = 0;
            isStarting = true;
        }
    }
}
