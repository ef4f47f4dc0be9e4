// Stands in for the author's UIFramework widget subclasses and pointer-event forwarders.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIFramework
{
    public class ImageCus : Image { }
    public class RawImageCus : RawImage { }
    public class UITextMeshProCus : TextMeshProUGUI { }
    public class ScrollRectCus : ScrollRect { }
    public class ButtonCus : Button { }

    /// <summary>Base of the handlers below: forwards one pointer event to the action set with SetEvent.</summary>
    public class PointerHandler : MonoBehaviour
    {
        protected Action<PointerEventData> action;
        public void SetEvent(Action<PointerEventData> ev) => action = ev;
        protected void Raise(PointerEventData data) { if (action != null) action(data); }
    }

    public class PointerClickHandler : PointerHandler, IPointerClickHandler { public void OnPointerClick(PointerEventData data) => Raise(data); }
    public class PointerDownHandler : PointerHandler, IPointerDownHandler { public void OnPointerDown(PointerEventData data) => Raise(data); }
    public class PointerEnterHandler : PointerHandler, IPointerEnterHandler { public void OnPointerEnter(PointerEventData data) => Raise(data); }
}
