// Stands in for iTween: MoveTo eases the local position over "time" (after "delay"), then sends "oncomplete"; Stop ends a object's tweens.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutCubic, easeOutBack, easeInOutBack }

    Hashtable mArgs;
    Vector3 mFrom, mTo;
    float mTime, mDelay, mElapsed;
    /// <summary>
    /// iTween's own default ease is easeOutExpo, but this stub uses easeOutCubic when none is
    /// given.
    /// </summary>
    EaseType mEase = EaseType.easeOutCubic;
    bool mRunning, mStopped;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween t = target.AddComponent<iTween>();
        t.mArgs = args;
        t.mTime = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        t.mDelay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        object e = args["easetype"];
        if (e is EaseType et) t.mEase = et;
        else if (e is string s) Enum.TryParse(s, out t.mEase);
    }

    public static void Stop(GameObject target)
    {
        foreach (Component c in target.mComps)
            if (c is iTween t) { t.mStopped = true; Destroy(t); }
    }

    void Update()
    {
        if (mStopped) return;
        mElapsed += Time.deltaTime;
        if (mElapsed < mDelay) return;
        if (!mRunning)
        {
            mRunning = true;
            // Always moves the local position, while iTween's MoveTo moves the world position
            // unless "islocal" is true.
            mFrom = transform.localPosition;
            mTo = mArgs.ContainsKey("position") ? (Vector3)mArgs["position"] : mFrom;
            if (mArgs.ContainsKey("x")) mTo.x = Convert.ToSingle(mArgs["x"]);
            if (mArgs.ContainsKey("y")) mTo.y = Convert.ToSingle(mArgs["y"]);
            if (mArgs.ContainsKey("z")) mTo.z = Convert.ToSingle(mArgs["z"]);
        }
        float p = mTime > 0f ? Math.Min(1f, (mElapsed - mDelay) / mTime) : 1f;
        transform.localPosition = Vector3.Lerp(mFrom, mTo, Ease(p));
        if (p < 1f) return;
        mStopped = true;
        Destroy(this);
        if (mArgs.ContainsKey("oncomplete"))
        {
            GameObject to = mArgs["oncompletetarget"] as GameObject;
            (to != null ? to : gameObject).SendMessage((string)mArgs["oncomplete"], mArgs["oncompleteparams"]);
        }
    }

    float Ease(float t)
    {
        const float s = 1.70158f, s2 = s * 1.525f;
        switch (mEase)
        {
            case EaseType.linear: return t;
            case EaseType.easeOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
            case EaseType.easeInOutBack:
                t *= 2;
                if (t < 1) return 0.5f * (t * t * ((s2 + 1) * t - s2));
                t -= 2; return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
            default: t -= 1; return t * t * t + 1;
        }
    }
}
