using System;
using System.Collections.Generic;

namespace AFEngine
{
    // Event hub: listeners per message id, called in the order they were added.
    public static class MsgDispatch
    {
        private static readonly Dictionary<uint, List<Action<object>>> mListeners = new Dictionary<uint, List<Action<object>>>();

        public static void AddListener(uint id, Action<object> listener)
        {
            List<Action<object>> list;
            if (!mListeners.TryGetValue(id, out list))
            {
                list = new List<Action<object>>();
                mListeners[id] = list;
            }
            list.Add(listener);
        }

        public static void RemoveListener(uint id, Action<object> listener)
        {
            List<Action<object>> list;
            if (mListeners.TryGetValue(id, out list))
            {
                list.Remove(listener);
            }
        }

        public static void Dispatch(uint id, object param)
        {
            List<Action<object>> list;
            if (!mListeners.TryGetValue(id, out list))
            {
                return;
            }
            // A copy, so a listener may add or remove listeners while being called.
            foreach (Action<object> listener in list.ToArray())
            {
                listener(param);
            }
        }
    }
}
