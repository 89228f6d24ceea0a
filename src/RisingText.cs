using UnityEngine;

/// <summary>
/// 飘字(掉血、暴击): 上升后消失.
/// </summary>
public class RisingText : MonoBehaviour
{
    public float mLife = 1f;
    public float mSpeed = 60f;

    void Update()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x, p.y + mSpeed * Time.deltaTime, p.z);
        mLife -= Time.deltaTime;
        if (mLife <= 0) Destroy(gameObject);
    }
}
