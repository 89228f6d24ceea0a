using UnityEngine;

/// <summary>
/// 副本倒计时面板.
/// </summary>
public class FBCOUNTTIME : MonoBehaviour
{
    public GameObject TimeAnchor;
}
