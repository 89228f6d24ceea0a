using UnityEngine;
using InterMsg;

// One row of the gem-inlay equipment list; a click selects it in XiangQian (mTarget).
public class XQZhuangBei : MonoBehaviour
{
    public UITexture EquipTex;
    public UISprite ItemEffect;
    public UISprite mState;
    public UILabel mName;
    public UILabel UpgradeCount;
    public GameObject mTarget;
    public InterItem Item;
    public InterItemDef ItemDef;
    public int Pos;
    public bool OpenEffect;
    public bool StartLoading;
    public string EffectColor = string.Empty;
    private bool mEffectShown;

    // The glow starts once the icon has arrived.
    void Update()
    {
        if (StartLoading)
        {
            if (EquipTex == null || EquipTex.mainTexture == null)
            {
                return;
            }
            StartLoading = false;
        }
        if (OpenEffect && !mEffectShown)
        {
            mEffectShown = true;
            EquipUtil.AddItemEffect(ItemEffect, EffectColor, Item);
        }
    }

    void OnClick()
    {
        if (mTarget != null)
        {
            mTarget.SendMessage("Equip_Click", this);
        }
    }
}
