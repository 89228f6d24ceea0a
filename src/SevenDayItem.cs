using UnityEngine;

// A reward slot (icon, count, quality glow) in the gift panels. A click goes to the panel that
// laid it out: "Item_Click", or "Selected_Click" for slots set up by type with Init.
public class SevenDayItem : MonoBehaviour
{
    public UITexture ItemTex;
    public UISprite ItemEffect;
    public UILabel Num;
    public int TypeID;
    public int Pos;
    public bool OpenEffect;
    public bool StartLoading;
    public int mEffectID;
    public string EffectColor = string.Empty;
    private GameObject mTarget;
    private string mClickMessage = "Item_Click";
    private bool mEffectShown;

    public void init(GameObject target, int pos)
    {
        mTarget = target;
        Pos = pos;
    }

    public void Init(int typeID)
    {
        TypeID = typeID;
        mClickMessage = "Selected_Click";
        OpenEffect = false;
        StartLoading = false;
        mEffectShown = false;
    }

    // The glow starts once the icon has arrived, at the slot's own start frame mEffectID.
    void Update()
    {
        if (StartLoading)
        {
            if (ItemTex == null || ItemTex.mainTexture == null)
            {
                return;
            }
            StartLoading = false;
        }
        if (OpenEffect && !mEffectShown)
        {
            mEffectShown = true;
            EquipUtil.AddItemEffect(ItemEffect, EffectColor);
            TipsEffectUV t = ItemEffect == null ? null : ItemEffect.GetComponent<TipsEffectUV>();
            if (t != null)
            {
                t.mEffectFrame = mEffectID;
            }
        }
    }

    void OnClick()
    {
        if (mTarget != null)
        {
            mTarget.SendMessage(mClickMessage, gameObject);
        }
    }
}
