using UnityEngine;

/// <summary>
/// 快捷键栏: 是否展开.
/// </summary>
public class HotKey : MonoBehaviour
{
    public bool OpenHotkey = false;
}
