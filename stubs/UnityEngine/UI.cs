// Stand-in for Unity's UI, events and TextMeshPro (no Unity here): images, buttons with their
// click event, texts and input fields keep what is set; the pointer handler interfaces are the
// host's to call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Listeners set in code, and persistent calls (a target, a method and its arguments), which a
    // copy of the target's hierarchy points at the copied target, as a scene's buttons are.
    public class UnityEvent : ICopiedWith
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        readonly List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        internal void AddPersistentListener(Object target, string method, params object[] args)
        {
            persistent.Add((target, method, args));
        }

        public void Invoke()
        {
            foreach ((Object target, string method, object[] args) in persistent.ToArray())
            {
                if (target != null)
                {
                    Type[] types = args.Select(a => a.GetType()).ToArray();
                    target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, types, null).Invoke(target, args);
                }
            }
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }

        object ICopiedWith.CopyWith(Func<object, object> remap)
        {
            UnityEvent copy = new UnityEvent();
            copy.listeners.AddRange(listeners);
            foreach ((Object target, string method, object[] args) in persistent)
            {
                copy.persistent.Add(((Object)remap(target), method, args));
            }
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_InputField : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}
