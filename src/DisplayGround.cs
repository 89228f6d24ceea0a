using UnityEngine;

/// <summary>
/// 游戏场景底层: 是否在游戏中, 称号定义.
/// </summary>
public class DisplayGround : MonoBehaviour
{
    public TitleDefLoader titleDefLoader = new TitleDefLoader();
    public bool isingame = false;
}
