// Stand-in for Unity's UI packages: UnityEngine.UI, UnityEngine.Events, and TextMeshPro.
// The event system's click is in Engine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        // listeners added at run time are not serialized: a clone starts without them
        [NonSerialized] List<UnityAction> calls;

        public void AddListener(UnityAction call) => (calls ??= new()).Add(call);
        public void Invoke() { foreach (var call in calls?.ToList() ?? new()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        /// <summary>
        /// This is a plain field here; Unity's image reads and sets targetGraphic.
        /// </summary>
        public Image image;
        public ButtonClickedEvent onClick = new();

        public class ButtonClickedEvent : UnityEvent { }
    }
}

namespace TMPro
{
    public class TMP_InputField : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}
