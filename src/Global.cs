using System;
using System.IO;
using System.Xml;
using UnityEngine;

// Process-wide state and helpers of the game client.
public static class Global
{
    public static InterMsg.InterClient mInterClient;
    public static NetLoad netload;
    public static GameObject mUIReceive;
    public static UIMsgReceive uiMsgReceive;
    public static UIAtlas ItemAtlas;
    public static UIAtlas WuXingAtlas;
    public static bool ReplaceWelcomeName = true;
    // The bundled files (src/StreamingAssets, copied beside the program).
    public static string ASSERT_PATH = "file://" + AppContext.BaseDirectory + "StreamingAssets/";
    // The text of the last tip Alert showed.
    public static string mAlertText = string.Empty;

    public static XmlNode SelectNodeFromXmlDocument(XmlDocument doc, string name)
    {
        return doc.SelectSingleNode(name);
    }

    // A picture shipped as a TextAsset (PNG bytes) under Resources.
    public static Texture TextAssetToTexture(string path)
    {
        TextAsset asset = Resources.Load(path) as TextAsset;
        if (asset == null)
        {
            return null;
        }
        return byte2texture(asset.bytes);
    }

    public static Texture2D byte2texture(byte[] bytes)
    {
        if (bytes == null || bytes.Length == 0)
        {
            return null;
        }
        Texture2D tex = new Texture2D(2, 2);
        return tex.LoadImage(bytes) ? tex : null;
    }

    // This client runs on no iPhone, so never on an iPhone X.
    public static bool IsIPhoneX()
    {
        return false;
    }

    // Gold and ingots: below 10000 as is, then whole 万 (10^4), from 10^8 whole 亿.
    public static string GetShortNum(int num)
    {
        if (num >= 100000000)
        {
            return (num / 100000000) + "亿";
        }
        if (num >= 10000)
        {
            return (num / 10000) + "万";
        }
        return num.ToString();
    }

    public static void Alert(string text)
    {
        mAlertText = text;
        Debug.Log("Alert: " + text);
    }

    // The click sound: the AudioSource on the UI root's child "OpenCloseSound", if there is one.
    public static void OpenCloseSound()
    {
        if (mUIReceive == null)
        {
            return;
        }
        Transform t = mUIReceive.transform.FindChild("OpenCloseSound");
        AudioSource source = t == null ? null : t.GetComponent<AudioSource>();
        if (source != null && source.enabled)
        {
            source.Play();
        }
    }

    public static void WriteBytes(string path, byte[] bytes)
    {
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }
        File.WriteAllBytes(path, bytes);
    }
}
