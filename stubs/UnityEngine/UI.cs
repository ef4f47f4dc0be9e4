// Plain headless stand-in for Unity's API: UnityEngine.Events, UnityEngine.EventSystems (no EventSystem class), UnityEngine.UI and TMPro.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract partial class UnityEventBase
    {
        protected readonly List<Delegate> m_Calls = new List<Delegate>();
        public void RemoveAllListeners() => m_Calls.Clear();
        public int listenerCount => m_Calls.Count;
        protected void Add(Delegate d) { if (d != null) m_Calls.Add(d); }
        protected void Remove(Delegate d) { int i = m_Calls.LastIndexOf(d); if (i >= 0) m_Calls.RemoveAt(i); }
        protected Delegate[] Snapshot() => m_Calls.ToArray();
    }

    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (var d in Snapshot()) ((UnityAction)d)(); }
    }

    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public partial class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public partial class BaseEventData
    {
        public BaseEventData() { }
        public BaseEventData(object eventSystem) { }
        public bool used { get; private set; }
        public void Use() => used = true;
    }

    public partial class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public PointerEventData() { }
        public PointerEventData(object eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; } = InputButton.Left;
    }
}

namespace UnityEngine.UI
{
    public partial class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
    }

    public partial class MaskableGraphic : Graphic { }

    public partial class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; } = Type.Simple;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public partial class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public partial class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public virtual bool IsInteractable() => interactable;
    }

    public partial class Button : Selectable, IPointerClickHandler
    {
        public partial class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public partial class Slider : Selectable
    {
        public partial class SliderEvent : UnityEvent<float> { }
        float m_Value, m_Min, m_Max = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get => m_Min; set { m_Min = value; Set(m_Value); } }
        public float maxValue { get => m_Max; set { m_Max = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }
        void Set(float input)
        {
            float v = Mathf.Clamp(input, Math.Min(m_Min, m_Max), Math.Max(m_Min, m_Max));
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    // Scrolls content inside viewport: positions are the content's anchoredPosition, clamped to the content size.
    public partial class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public partial class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public RectTransform viewRect => viewport != null ? viewport : transform as RectTransform;
        bool m_Dragging;

        Vector2 ViewSize => viewRect != null ? viewRect.rect.size : Vector2.zero;
        Vector2 Hidden => content == null ? Vector2.zero : Vector2.Max(content.rect.size - ViewSize, Vector2.zero);

        public float horizontalNormalizedPosition
        {
            get { float h = Hidden.x; return content == null || h <= 0 ? 0 : Mathf.Clamp01(-content.anchoredPosition.x / h); }
            set => SetNormalized(value, 0);
        }
        public float verticalNormalizedPosition
        {
            get { float h = Hidden.y; return content == null || h <= 0 ? (content != null && content.anchoredPosition.y > 0 ? 0 : 1) : Mathf.Clamp01(1f - content.anchoredPosition.y / h); }
            set => SetNormalized(value, 1);
        }
        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }
        void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            Vector2 p = content.anchoredPosition;
            if (axis == 0) p.x = -value * Hidden.x; else p.y = (1f - value) * Hidden.y;
            SetContentAnchoredPosition(p);
        }
        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (content == null) return;
            if (!horizontal) position.x = content.anchoredPosition.x;
            if (!vertical) position.y = content.anchoredPosition.y;
            Vector2 h = Hidden;
            position.x = Mathf.Clamp(position.x, -h.x, 0);
            position.y = Mathf.Clamp(position.y, 0, h.y);
            if (position == content.anchoredPosition) return;
            content.anchoredPosition = position;
            onValueChanged.Invoke(normalizedPosition);
        }
        public virtual void OnBeginDrag(PointerEventData eventData) { if (IsActive()) m_Dragging = true; }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive() || content == null) return;
            SetContentAnchoredPosition(content.anchoredPosition + eventData.delta);
        }
        public virtual void OnEndDrag(PointerEventData eventData) => m_Dragging = false;
    }

    public partial class GraphicRaycaster : UIBehaviour { }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.UI;

    public enum HorizontalAlignmentOptions { Left = 1, Center = 2, Right = 4, Justified = 8, Flush = 16, Geometry = 32 }

    public partial class TMP_Text : MaskableGraphic
    {
        protected string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public float fontSize { get; set; } = 36f;
        public HorizontalAlignmentOptions horizontalAlignment { get; set; } = HorizontalAlignmentOptions.Left;
    }

    public partial class TextMeshProUGUI : TMP_Text { }

    public partial class TMP_InputField : Selectable
    {
        public partial class OnChangeEvent : UnityEngine.Events.UnityEvent<string> { }
        public partial class SubmitEvent : UnityEngine.Events.UnityEvent<string> { }

        string m_Text = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public string text
        {
            get => m_Text;
            set { value ??= ""; if (value == m_Text) return; m_Text = value; onValueChanged.Invoke(m_Text); }
        }
        /// Host side: what a player typing into the field and leaving it does (edit, onValueChanged, onEndEdit).
        public void TypeText(string value)
        {
            if (!IsActive() || !IsInteractable()) return;
            text = value;
            onEndEdit.Invoke(m_Text);
        }
    }
}
