// Stands in for NGUI's tweens: UITweener.Begin and TweenRotation, advanced by Update.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    float mFactor;

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mFactor = 0f;
        comp.duration = duration;
        comp.enabled = true;
        return comp;
    }

    void Update()
    {
        // Always linear and played once, while NGUI's tweener also applies its animation curve and
        // loop styles.
        mFactor = duration > 0f ? mFactor + Time.deltaTime / duration : 1f;
        if (mFactor >= 1f) { mFactor = 1f; enabled = false; }
        OnUpdate(mFactor);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float factor) { transform.localEulerAngles = Vector3.Lerp(from, to, factor); }
}
