/*
 * Animates a flame sprite next to the HUD. It cycles frames "Fire00001" to "Fire00004" back and
 * forth, one step each `mGap` seconds, and its alpha scales with the main character's level.
 */
using UnityEngine;

public class LeftTopFire : MonoBehaviour
{
    private float Sp_time = 0;
    public UISprite mFireSprite;
    private int mCount = 4;
    private int mFireID = 1;
    private bool mUp = true;
    public float mGap = 0.04f;//控制跳动的速度
    void FixedUpdate()
    {
        if (Global.mInterClient == null || Global.mInterClient.mMainCharacter == null)
            return;

        // Dividing by `timeScale` turns scaled time into real time, so the flicker speed does not
        // follow game slow-motion.
        Sp_time += Time.deltaTime / Time.timeScale;
        if (Sp_time > mGap)
        {
            // Alpha grows by 0.05 per level, so it reaches full opacity at level 20.
            mFireSprite.alpha = Global.mInterClient.mMainCharacter.mLevel * 0.05f;

            mFireSprite.spriteName = "Fire0000" + mFireID;

            // Ping-pongs the frame id: 1, 2, 3, 4, 3, 2, 1, 2, and so on.
            if (mUp)
            {
                mFireID++;
                if (mFireID == mCount)
                {
                    mUp = false;
                }
            }
            else
            {
                mFireID--;
                if (mFireID == 1)
                {
                    mUp = true;
                }
            }
            // Subtracting `mGap` instead of zeroing keeps the leftover time, so the frame rate
            // stays steady.
            Sp_time -= mGap;
        }
    }
}
