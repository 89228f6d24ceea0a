// Stands in for NGUI's widgets and panels: they hold their state (text, sprite, atlas, color, alpha, fill, depth, size); nothing is drawn.
using UnityEngine;

public class UIRect : MonoBehaviour
{
    float mAlpha = 1f;
    public virtual float alpha { get { return mAlpha; } set { mAlpha = value < 0f ? 0f : value > 1f ? 1f : value; } }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int depth;
    public int width = 100, height = 100;
    Material mMaterial;

    public override float alpha { get { return color.a; } set { color.a = value; } }
    public virtual Material material { get { return mMaterial; } set { mMaterial = value; } }
    public virtual Texture mainTexture { get { return material != null ? material.mainTexture : null; } set { } }
    /// <summary>
    /// Does nothing here, while NGUI's UIWidget snaps its position and size to whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect() { }
    public void SetDimensions(int w, int h) { width = w; height = h; }
}

public class UIBasicSprite : UIWidget
{
    float mFill = 1f;
    public float fillAmount { get { return mFill; } set { mFill = value < 0f ? 0f : value > 1f ? 1f : value; } }
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UITexture : UIBasicSprite
{
    Texture mTexture;
    public override Texture mainTexture
    {
        get { return mTexture != null ? mTexture : base.mainTexture; }
        set { mTexture = value; }
    }
    public override void MakePixelPerfect()
    {
        Texture t = mainTexture;
        if (t != null) SetDimensions(t.width, t.height);
    }
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
}

public class UIAtlas : MonoBehaviour { }

/// <summary>
/// Holds depth, render queue and clip values only; unlike NGUI, nothing here clips or orders
/// drawing by them.
/// </summary>
public class UIPanel : UIRect
{
    public enum RenderQueue { Automatic, StartAt, Explicit }

    public int depth, sortingOrder, startingRenderQueue = 3000;
    public RenderQueue renderQueue = RenderQueue.Automatic;
    public Vector2 clipOffset;
    public Vector4 baseClipRegion;
}
