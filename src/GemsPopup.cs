using UnityEngine;

// The gem chooser of the inlay window.
public class GemsPopup : MonoBehaviour
{
    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }
}
