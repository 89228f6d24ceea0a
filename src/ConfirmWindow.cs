/*
 * A confirm dialog. Init fills the title, the text and the button labels, swaps the button sprites
 * when names are given, stores both callbacks and shows the window. Each button then runs PressOK
 * or PressCancle, which closes the window before calling back.
 */
using System;
using UnityEngine;

/// <summary>
/// 确认框: 标题、内容、确定/取消按钮及其回调.
/// </summary>
public class ConfirmWindow : MonoBehaviour
{
    public UILabel mTitle;
    public UILabel mContent;
    public UILabel mOkLabel;
    public UILabel mCancelLabel;
    public GameObject mOkButton;
    public GameObject mCancelButton;
    Action<bool> mOnOk;
    Action<bool> mOnCancel;

    // okSprite/cancelSprite: 按钮底图, 为空时不变
    public void Init(string content, Action<bool> onOk, Action<bool> onCancel, string title,
        string okText, string cancelText, string okSprite, string cancelSprite)
    {
        mContent.text = content;
        mTitle.text = title;
        mOkLabel.text = okText;
        mCancelLabel.text = cancelText;
        SetSprite(mOkButton, okSprite);
        SetSprite(mCancelButton, cancelSprite);
        mOnOk = onOk;
        mOnCancel = onCancel;
        // Assigning onClick replaces any earlier handler, so calling Init again does not stack
        // clicks.
        UIEventListener.Get(mOkButton).onClick = delegate (GameObject go) { PressOK(); };
        UIEventListener.Get(mCancelButton).onClick = delegate (GameObject go) { PressCancle(); };
        gameObject.SetActive(true);
    }

    static void SetSprite(GameObject button, string sprite)
    {
        if (string.IsNullOrEmpty(sprite)) return;
        UISprite s = button.GetComponent<UISprite>();
        if (s != null) s.spriteName = sprite;
    }

    public void PressOK()
    {
        // The callback is saved before Close clears it, so it still runs exactly once. A callback
        // that calls Init again keeps the window open, because Close has already run.
        Action<bool> cb = mOnOk;
        Close();
        if (cb != null) cb(true);
    }

    public void PressCancle()
    {
        Action<bool> cb = mOnCancel;
        Close();
        if (cb != null) cb(false);
    }

    void Close()
    {
        mOnOk = null;
        mOnCancel = null;
        gameObject.SetActive(false);
    }
}
