// Plain headless stand-in for Unity's API: UnityEngine.Events, UnityEngine.EventSystems (no EventSystem class), UnityEngine.UI and TMPro.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract partial class UnityEventBase
    {
        protected readonly List<Delegate> m_Calls = new List<Delegate>();
        public void RemoveAllListeners() => m_Calls.Clear();
        protected void Add(Delegate d) { if (d != null) m_Calls.Add(d); }
        protected Delegate[] Snapshot() => m_Calls.ToArray();
    }

    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (var d in Snapshot()) ((UnityAction)d)(); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }

    public partial class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public partial class PointerEventData
    {
        public enum InputButton { Left = 0 }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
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
        float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public partial class RawImage : MaskableGraphic { }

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
        float m_Value;
        /// <summary>
        /// The range is fixed at 0 to 1 and no change event fires, unlike Unity's Slider, which
        /// clamps to minValue..maxValue and raises onValueChanged.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }

    // Holds the list content; nothing scrolls headless.
    public partial class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
    }

    public partial class GraphicRaycaster : UIBehaviour { }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.UI;

    public enum HorizontalAlignmentOptions { Left = 1, Center = 2 }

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
        string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
        /// Host side: what a player typing into the field does (replaces its text).
        public void TypeText(string value)
        {
            if (!IsActive() || !IsInteractable()) return;
            text = value;
        }
    }
}
