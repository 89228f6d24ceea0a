// Stands in for NGUI's grid, event listener, slider/scroll bar, drag helpers, button and UICamera (with this project's NGUI changes).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f, cellHeight = 200f;
    public int maxPerLine;
    public bool repositionNow;

    void Start() { Reposition(); }
    void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

    // Lays the active children out left to right, maxPerLine to a row (0: one row), rows downwards.
    public void Reposition()
    {
        int i = 0;
        foreach (Transform t in transform)
        {
            if (!t.gameObject.activeSelf) continue;
            int col = maxPerLine > 0 ? i % maxPerLine : i, row = maxPerLine > 0 ? i / maxPerLine : 0;
            t.localPosition = new Vector3(col * cellWidth, -row * cellHeight, t.localPosition.z);
            i++;
        }
    }

    public void AddChild(Transform trans)
    {
        if (trans == null) return;
        trans.parent = transform;
        Reposition();
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }
}

public class UIProgressBar : MonoBehaviour
{
    public UIWidget foregroundWidget;
    public int numberOfSteps;
    float mValue = 1f;

    // Clamped to 0..1 and snapped to numberOfSteps when that is above 1; the foreground fill follows.
    public float value
    {
        get { return mValue; }
        set
        {
            float v = value < 0f ? 0f : value > 1f ? 1f : value;
            if (numberOfSteps > 1) v = Mathf.RoundToInt(v * (numberOfSteps - 1)) / (float)(numberOfSteps - 1);
            mValue = v;
            UIBasicSprite s = foregroundWidget as UIBasicSprite;
            if (s != null) s.fillAmount = v;
        }
    }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider
{
    public float barSize = 1f;
    public bool Velvovan_IsChange;
}

public class UIDragObject : MonoBehaviour
{
    public bool Karl_iSDiy = true;
    public int mTouchID = int.MinValue;
    bool mPressed;

    // While pressed, drags move this object's own transform.
    public void OnPress(bool pressed) { mPressed = pressed && enabled; }

    void OnDrag(Vector2 delta)
    {
        if (!mPressed) return;
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x + delta.x, p.y + delta.y, p.z);
    }
}

/// <summary>
/// Only records presses, while NGUI's UIDragScrollView forwards presses and drags to its scroll
/// view.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
    internal bool mPressed;
    public void OnPress(bool pressed) { mPressed = pressed && enabled; }
}

/// <summary>
/// Empty here, while NGUI's UIButton tints its target on hover and press and raises its onClick
/// list.
/// </summary>
public class UIButton : MonoBehaviour { }

public class SpringPanel : MonoBehaviour { }

/// <summary>
/// Only tracks enabled cameras, while NGUI's UICamera also raycasts input and sends OnPress,
/// OnClick and OnDrag, which this stub never sends.
/// </summary>
public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> sList = new List<UICamera>();

    public static Camera mainCamera
    {
        get { return sList.Count > 0 ? sList[0].GetComponent<Camera>() : null; }
    }

    void OnEnable() { sList.Add(this); }
    void OnDisable() { sList.Remove(this); }
}

public class UIToggle : MonoBehaviour { }

public class UIAnchor : MonoBehaviour { }
