using UnityEngine;

// The portable shop window: a tapped slot becomes the selected goods.
public class PortableShop : MonoBehaviour
{
    public int mSelectIndex = -1;

    public void ItemClick(int index)
    {
        mSelectIndex = index;
    }
}
