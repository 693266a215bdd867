// Stand-in for Unity's UI components (UnityEngine.UI), UnityEvent and the EventSystem, holding the
// state the scripts read and write; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Persistent calls (target and method name, as wired in a scene, copied and pointed at the
    /// copies by Instantiate) and runtime listeners.</summary>
    public class UnityEvent
    {
        readonly List<KeyValuePair<Object, string>> _persistent = new List<KeyValuePair<Object, string>>();
        readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction call) { _listeners.Remove(call); }

        /// <summary>Wires a call to the named public method of the target, as the inspector does.</summary>
        public void AddPersistentListener(Object target, string methodName) { _persistent.Add(new KeyValuePair<Object, string>(target, methodName)); }

        public void Invoke()
        {
            foreach (var call in _persistent.ToList())
            {
                if (call.Key == null) continue;
                call.Key.GetType().GetMethod(call.Value, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null).Invoke(call.Key, null);
            }
            foreach (var listener in _listeners.ToList()) listener();
        }

        internal UnityEvent CopyRemapped(Func<Object, Object> remap)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (var call in _persistent) copy._persistent.Add(new KeyValuePair<Object, string>(remap(call.Key), call.Value));
            return copy;
        }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        float _alpha = 1f;

        /// <summary>Clamped to 0..1.</summary>
        public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
        public TextAnchor alignment = TextAnchor.MiddleCenter;
        public int fontSize = 40;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        /// <summary>Its own flag and every parent CanvasGroup's.</summary>
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var group in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (!group.interactable) return false;
                }
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class ScrollRect : Behaviour
    {
        public bool vertical = true;
        public RectTransform content;
    }

    public class LayoutElement : Behaviour
    {
        public float minHeight = -1;
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }

    /// <summary>Preferred sizes worked out from the Text on the object: rich-text tags are not counted,
    /// a character is half the font size wide and a line 1.2 font sizes high.</summary>
    public static class LayoutUtility
    {
        static string[] Lines(RectTransform rect)
        {
            var text = rect.GetComponent<Text>();
            if (text == null) return new string[0];
            return Regex.Replace(text.text ?? "", "<[^>]+>", "").Split('\n');
        }

        static int FontSize(RectTransform rect)
        {
            var text = rect.GetComponent<Text>();
            return text == null ? 0 : text.fontSize;
        }

        public static float GetPreferredWidth(RectTransform rect)
        {
            var lines = Lines(rect);
            return lines.Length == 0 ? 0 : lines.Max(l => l.Length) * FontSize(rect) * 0.5f;
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return Lines(rect).Length * FontSize(rect) * 1.2f;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; private set; }

        public int pixelDragThreshold = 10;
        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable() { current = this; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}
