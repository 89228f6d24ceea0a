using UnityEngine;

// A rotating effect ring; SetRenderQueue draws it from the given render queue on.
public class RotaryButtonRing : MonoBehaviour
{
    public int mRenderQueue;

    public void SetRenderQueue(int renderQueue)
    {
        mRenderQueue = renderQueue;
        foreach (UIPanel p in GetComponentsInChildren<UIPanel>())
        {
            p.renderQueue = UIPanel.RenderQueue.StartAt;
            p.startingRenderQueue = renderQueue;
        }
    }
}
