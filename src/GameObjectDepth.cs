using UnityEngine;

/// <summary>
/// 物体深度(与所在 UIPanel 同步).
/// </summary>
public class GameObjectDepth : MonoBehaviour
{
}
