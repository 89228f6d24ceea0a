using UnityEngine;

/// <summary>
/// 渲染队列设置.
/// </summary>
public class SetRenderQueue : MonoBehaviour
{
}
