/*
 * A help box. ShowHelp fills the title and text, sizes the background and keeps the layer name. It
 * sets the panel depth when a UIPanel is present, then shows the box.
 */
using UnityEngine;

/// <summary>
/// 帮助说明框.
/// </summary>
public class HelpPanel : MonoBehaviour
{
    public UILabel mTitle;
    public UILabel mDesc;
    public UISprite mBg;
    public string mLayer;

    public void ShowHelp(string title, string desc, int depth, string layer, int width, int height)
    {
        mTitle.text = title;
        mDesc.text = desc;
        mBg.SetDimensions(width, height);
        mLayer = layer;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.depth = depth;
        gameObject.SetActive(true);
    }
}
