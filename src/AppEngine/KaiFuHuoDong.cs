using System.Collections.Generic;
using UnityEngine;

namespace AppEngine
{
    // The opening-event window: its tab buttons by index and the selected tab (0: none yet).
    public class KaiFuHuoDong : MonoBehaviour
    {
        public Dictionary<int, KaiFuButton> AllButtons = new Dictionary<int, KaiFuButton>();
        public int SelectButton;
    }
}
