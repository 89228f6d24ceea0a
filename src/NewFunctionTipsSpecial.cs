/*
 * DestroyTheEnd removes the tip's whole object.
 */
using UnityEngine;

/// <summary>
/// 新功能开启提示.
/// </summary>
public class NewFunctionTipsSpecial : MonoBehaviour
{
    public void DestroyTheEnd()
    {
        Destroy(gameObject);
    }
}
