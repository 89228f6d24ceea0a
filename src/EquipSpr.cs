/*
 * Keeps an item slot's visuals current every frame. While TheTexture has no mainTexture, it shows
 * and spins a loading indicator. It turns the quality effect sprite on or off from OpenEffect, the
 * atlas and EffectColor. It refreshes the X marker and tag sprite from the item through EquipUtil.
 * It also has setters for the upgrade count label, the status title sprite and the lock sprite.
 */
using UnityEngine;

public class EquipSpr : MonoBehaviour
{
    public UIMsgReceive _UiMsgReceive;
    public int type;
    public EquipButton EquipBt;
    /// <summary>
    /// Item shown in the slot. Update passes it to EquipUtil each frame, and null hides the X
    /// marker and the tag.
    /// </summary>
    public InterMsg.InterItem it;
    public UITexture TheTexture;
    public UILabel TheLabel;
    public UIToggle mGraySprite;
    public bool mTradeItem = false;
    public string Name = string.Empty;
    public string Weight = string.Empty;
    public string Durable = string.Empty;
    public string Property = string.Empty;
    public bool Binding = true;
    public string Explain = string.Empty;
    public string EffectColor = string.Empty;
    private float LoadingTime = 0;
    public GameObject Loading;
    public UIDragScrollView UIDragPanel;
    public UILabel mUpgradeCount;
    public UISprite mLockTitle;
    public UISprite mEquipTitle;
    public UISprite ItemEffect;
    public bool OpenEffect = false;
    public GameObject spriteX;
    public UISprite spriteTag;
    
    // Use this for initialization
    void Start()
    {
        if (ItemEffect != null)
        {
            ItemEffect.gameObject.SetActive(false);
            // The atlas is set here, but the effect stays hidden until StartItemEffect finds every
            // condition met.
            ItemEffect.atlas = Global.uiMsgReceive.Res_ItemEffect;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(Loading != null)
        {
            if (TheTexture.mainTexture == null)
            {
                LoadingTime += Time.unscaledDeltaTime;
                // The timer resets to 0 on each step, so any surplus is dropped. At 60 fps (about
                // 0.017 s a frame), every frame passes and turns the indicator -8 degrees.
                if(LoadingTime >= 0.01f)
                {
                    if (Loading.activeSelf == false)
                    {
                        Loading.SetActive(true);
                    }
                    LoadingTime = 0;
                    Loading.transform.Rotate(new Vector3(0, 0, -8));
                }
            }
            else
            {
                if (Loading.activeSelf == true)
                {
                    Loading.SetActive(false);
                }
            }
        }
        StartItemEffect();
        // Both calls run every frame. While the item's definition is missing from mItemDesp2, each
        // frame starts another lookup through EquipUtil.GetDesp.
        EquipUtil.SetSpriteXActive(spriteX, it);
        EquipUtil.SetEquipTag(spriteTag, it);
        if(TheTexture.material != null)
        {
            TheTexture.MakePixelPerfect();
        }
    }

    public void SetUpgradeCount(int upgradeCount)
    {
        if (mUpgradeCount == null)
        {
            return;
        }

        // For example, 3 shows "+3", while 0 or a negative count hides the label.
        if (upgradeCount > 0)
        {
            mUpgradeCount.text = "+" + upgradeCount;
            mUpgradeCount.gameObject.SetActive(true);
        }
        else
        {
            mUpgradeCount.gameObject.SetActive(false);
        }
    }

    public void EquipTitleInit(int status)
    {
        // With no atlas set, the call changes nothing, including visibility.
        if (mEquipTitle.atlas == null)
        {
            return;
        }
        // Status 0, 1 and 2 each pick a sprite and show the title. Any other value hides it.
        switch (status)
        {
            case 0:
                mEquipTitle.spriteName = "jiantou_xia";
                mEquipTitle.gameObject.SetActive(true);
                break;
            case 1:
                mEquipTitle.spriteName = "jiantou_shang";
                mEquipTitle.gameObject.SetActive(true);
                break;
            case 2:
                mEquipTitle.spriteName = "Notavailable";
                mEquipTitle.gameObject.SetActive(true);
                break;
            default:
                mEquipTitle.gameObject.SetActive(false);
                break;
        }
        mEquipTitle.MakePixelPerfect();
    }

    public void SetEquipItemLockStatus(bool isLock)
    {
        mLockTitle.gameObject.SetActive(isLock);
        mLockTitle.MakePixelPerfect();
    }

    private void StartItemEffect()
    {
        // The two conditions are exact opposites, so each frame runs exactly one of the two
        // branches.
        if (OpenEffect && ItemEffect != null && ItemEffect.atlas != null && EffectColor != string.Empty)
        {
            if (!ItemEffect.gameObject.activeSelf)
            {
                ItemEffect.gameObject.SetActive(true);
            }
            // This runs every frame while the effect is on. Once a TipsEffectUV exists, the call
            // only updates its count, head and speed.
            EquipUtil.AddItemEffect(ItemEffect, EffectColor, it);

            if (ItemEffect.color.a < 98 || ItemEffect.color.a > 102)
            {
                ItemEffect.color = Color.white;
            }
        }
        if (!OpenEffect || ItemEffect == null || ItemEffect.atlas == null || EffectColor == string.Empty)
        {
            if (ItemEffect != null && ItemEffect.gameObject.activeSelf)
            {
                ItemEffect.gameObject.SetActive(false);
            }
        }
    }
}
