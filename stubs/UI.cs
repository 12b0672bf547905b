// Stand-in for Unity's UI without drawing (UnityEngine.UI, UnityEngine.Events): Graphic, Image, Text,
// Button with serialized persistent calls, CanvasGroup, Canvas, Mask, Shadow, UnityEvent; plus the
// 2D renderers the game sets (SpriteRenderer, ParticleSystem) and Camera. Written from the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call set in a layout: a component (or GameObject) method with an int/string/bool/float argument,
    /// or with none, when it takes the event's own argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;

        internal void Invoke(object[] dynamic)
        {
            if (target == null) return;
            if (target is GameObject go && methodName == "SetActive") { go.SetActive(bool.Parse(argument)); return; }
            int n = argument != null ? 1 : dynamic.Length;
            var m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == n)
                ?? throw new MissingMethodException(target.GetType().Name, methodName);
            object[] args = argument == null ? dynamic
                : new[] { Convert.ChangeType(argument, m.GetParameters()[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
            m.Invoke(target, args);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        public int GetPersistentEventCount() => m_PersistentCalls.Count;
        protected void InvokePersistent(params object[] dynamic) { foreach (var p in m_PersistentCalls.ToList()) p.Invoke(dynamic); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => (_listeners ??= new List<UnityAction>()).Add(call);
        public void RemoveListener(UnityAction call) => _listeners?.Remove(call);
        public void RemoveAllListeners() => _listeners?.Clear();
        public void Invoke()
        {
            InvokePersistent();
            foreach (var l in (_listeners ?? new List<UnityAction>()).ToList()) l();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => (_listeners ??= new List<UnityAction<T0>>()).Add(call);
        public void RemoveListener(UnityAction<T0> call) => _listeners?.Remove(call);
        public void RemoveAllListeners() => _listeners?.Clear();
        public void Invoke(T0 arg)
        {
            InvokePersistent(arg);
            foreach (var l in (_listeners ?? new List<UnityAction<T0>>()).ToList()) l(arg);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }
    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite;
        /// <summary>
        /// Setting it replaces sprite itself; Unity keeps the override apart and falls back to
        /// sprite when the override is null.
        /// </summary>
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public Type type;
        public FillMethod fillMethod;
        [SerializeField] float m_FillAmount = 1;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public void SetNativeSize()
        {
            if (sprite != null && transform is RectTransform rt) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite, pressedSprite, disabledSprite;
    }

    public class Selectable : Behaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public SpriteState spriteState;
        public Graphic targetGraphic;
        public Image image => targetGraphic as Image ?? GetComponent<Image>();
        public bool IsActive() => enabled && gameObject.activeInHierarchy;
        /// <summary>Interactable, and no CanvasGroup above it says otherwise.</summary>
        public bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>Scrolling without drawing: a drag moves the content inside the viewport's bounds and reports the
    /// normalized position (0 at the start, 1 at the end) through onValueChanged.</summary>
    public class ScrollRect : Behaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        /// <summary>
        /// vertical starts false here, while Unity's ScrollRect scrolls both ways by default.
        /// </summary>
        public bool horizontal = true, vertical;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        Vector2 Room()
        {
            var view = viewport != null ? viewport.rect.size : ((RectTransform)transform).rect.size;
            return new Vector2(Mathf.Max(0, content.rect.width - view.x), Mathf.Max(0, content.rect.height - view.y));
        }
        public Vector2 normalizedPosition
        {
            get { var r = Room(); return new Vector2(r.x > 0 ? -content.anchoredPosition.x / r.x : 0, r.y > 0 ? content.anchoredPosition.y / r.y : 0); }
            set { var r = Room(); content.anchoredPosition = new Vector2(horizontal ? -value.x * r.x : content.anchoredPosition.x, vertical ? value.y * r.y : content.anchoredPosition.y); onValueChanged.Invoke(normalizedPosition); }
        }

        /// <summary>The host drags by (dx, dy) pixels.</summary>
        public void Drag(Vector2 delta)
        {
            var r = Room();
            var p = content.anchoredPosition;
            if (horizontal) p.x = Mathf.Clamp(p.x + delta.x, -r.x, 0);
            if (vertical) p.y = Mathf.Clamp(p.y + delta.y, 0, r.y);
            content.anchoredPosition = p;
            onValueChanged.Invoke(normalizedPosition);
        }
    }

    public class Mask : Behaviour { public bool showMaskGraphic = true; }
    /// <summary>
    /// Only a stored colour, drawn nowhere; its default is opaque black, where Unity's Shadow
    /// starts at half-transparent black.
    /// </summary>
    public class Shadow : Behaviour { public Color effectColor = Color.black; }
    public class Outline : Shadow { }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public Camera worldCamera;
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play, Stop and Pause only flip isPlaying: nothing is emitted and playOnAwake is never
        /// acted on, unlike Unity.
        /// </summary>
        public bool playOnAwake = true;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>Orthographic projection onto the 1366x768 screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            // The camera's rotation, viewport rect and orthographic flag are ignored, unlike
            // Unity. With orthographicSize 5 a pixel is 10/768 world units, so a point one unit
            // right of the camera lands at x = 76.8 + 683 = 759.8.
            Vector3 c = transform.position;
            float unitsPerPixel = orthographicSize * 2 / Screen.height;
            return new Vector3((p.x - c.x) / unitsPerPixel + Screen.width / 2f, (p.y - c.y) / unitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }
}
