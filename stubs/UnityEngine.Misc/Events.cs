// Stand-in of the Unity engine: UnityEvent and UnityAction (UnityEngine.Events).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        // Listeners added from code are not serialized, so a copied object does not share them.
        [NonSerialized] List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => (_listeners ??= new List<UnityAction>()).Add(call);
        public void Invoke()
        {
            if (_listeners == null) return;
            foreach (UnityAction call in _listeners.ToArray()) call();
        }
    }
}
