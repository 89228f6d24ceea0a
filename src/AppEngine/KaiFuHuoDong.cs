using System.Collections.Generic;
using UnityEngine;

namespace AppEngine
{
    // The opening-event window: its tab buttons by index and the selected tab (0: none yet).
    public class KaiFuHuoDong : MonoBehaviour
    {
        public Dictionary<int, KaiFuButton> AllButtons = new Dictionary<int, KaiFuButton>();
        public int SelectButton;
        public List<KaiFuButton> Buttons = new List<KaiFuButton>();

        // Window update: the tabs "label_name_msg_count", '#'-separated before '?'; tab 1 is selected.
        void SetButtons(object msg)
        {
            string[] tabs = ((string)msg).Split('?')[0].Split('#');
            for (int i = 0; i < tabs.Length && i < Buttons.Count; i++)
            {
                Buttons[i].mTarget = this;
                AllButtons[i + 1] = Buttons[i];
            }
            for (int i = 0; i < tabs.Length && i < Buttons.Count; i++)
            {
                Buttons[i].SetButton(i + 1, tabs[i]);
            }
        }

        // Window update: one badge item of the selected tab was used up.
        void RefreshNum(object msg)
        {
            KaiFuButton b;
            if (AllButtons.TryGetValue(SelectButton, out b)) b.RefreshNum();
        }
    }
}
