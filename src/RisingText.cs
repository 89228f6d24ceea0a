using UnityEngine;

/// <summary>
/// 飘字(掉血、暴击).
/// </summary>
public class RisingText : MonoBehaviour
{
}
