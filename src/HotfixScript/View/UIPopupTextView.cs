/*
 * Turns popup events into pooled floating text. OnLoad sets up TextPopupPool with the PopupItem
 * template under this view and subscribes three handlers, which OnDestroy unsubscribes before
 * destroying the pool. Damage numbers are placed at the screen point of a world position with
 * random jitter, colored by hit type, enlarged on isHit, and alternate between two animations. Two
 * handlers share the PopupText id but take different argument types: a plain string message, or a
 * typed message where only type 0 is handled.
 */
using System;
using UIFramework;
using UnityEngine.UI;
using UnityEngine;

namespace HotfixScript.View
{
    class UIPopupTextView : UIBaseView
    {
        protected override void OnLoad()
        {
            TextPopupPool.Instance.Init(uiACom.GetGameObject("PopupItem"), uiACom.trans);
            EventSystem.Instance.AddEvent<NumberSuperValue, float, float, int, bool>(EventIdDefine.PopupTextHurt, OnPopupTextHurt);
            EventSystem.Instance.AddEvent<string>(EventIdDefine.PopupText, OnPopupText);
            // Same event id as the string handler above; the generic argument types decide which
            // subscription a call reaches.
            EventSystem.Instance.AddEvent<int,string>(EventIdDefine.PopupText, OnPopupTypeText);
        }

        /// <summary>
        /// popupToggle flips between 1 and -1 on each damage number so that consecutive hits alternate
        /// between two popup animations.
        /// </summary>
        int popupToggle = 1;
        void OnPopupTextHurt(NumberSuperValue value, float x, float y, int attackHurtType, bool isHit)
        {
            Vector3 pos = new Vector3(x, y, 0f);
            // The world position goes to screen space, then into this view's local rect space
            // through the UI camera, so the text lands over the hit target.
            pos = SceneManagerComp.Instance.WorldToScreenPoint(pos);
            Vector2 locatePos;
            //得到局部坐标点
            bool isResult = RectTransformUtility.ScreenPointToLocalPointInRectangle(uiACom.rectTrans, pos, UIManager.Instance.viewCamera, out locatePos);
            // Only a successful conversion gets the 20-unit downward shift and jitter;
            // Random.Range with ints excludes the maximum, so x moves by -10 to 9 and y by -50 to
            // 49.
            if (isResult)
            {
                locatePos.y -= 20;
                locatePos.x += UnityEngine.Random.Range(-10, 10);
                locatePos.y += UnityEngine.Random.Range(-50, 50);
            }
            string text = value.ToNumberString();
            if (attackHurtType == 1)
            {
                // Type 1 is wrapped in a gold rich-text color and type 2 in cyan; other types keep
                // the default color.
                text = "<color=#" + "FFC900" + ">" + text + "</color>";
            }else if(attackHurtType == 2)
            {
                text = "<color=#" + "00EEFF" + ">" + text + "</color>";
            }
            if (isHit)
            {
                // Applied after the color, so the size tag wraps the color tag; for example, type
                // 1 with isHit gives <size=50><color=#FFC900>123</color></size>.
                text = "<size=50>" + text + "</size>";
            }

            var popup = TextPopupPool.Instance.Get().SetText(text, popupToggle == 1 ? "text_popup" : "text_popup2");
            popup.go.transform.localPosition = new Vector3(locatePos.x, locatePos.y,0);
            // Flipping the sign alternates the clip between text_popup and text_popup2 for the
            // next hit.
            popupToggle = -popupToggle;
        }

        void OnPopupText(string text)
        {
            var popup = TextPopupPool.Instance.Get().SetText("<color=red><size=38>"+ text + "</size></color>", "text_popup3");
            // Plain messages always appear at the view's center.
            popup.go.transform.localPosition = Vector3.zero;
        }

        void OnPopupTypeText(int type,string text)
        {
            // Any type other than 0 shows nothing.
            if (type == 0)
            {
                var popup = TextPopupPool.Instance.Get().SetText("<size=40>" + text + "</size>", "text_popup3");
                popup.go.transform.localPosition = new Vector3(404, 125, 0);
            }
        }

        protected override void OnDestroy()
        {
            // Unsubscribes with the same type arguments used in OnLoad, so each removal matches
            // its subscription.
            EventSystem.Instance.RemoveEvent<NumberSuperValue, float, float, int, bool>(EventIdDefine.PopupTextHurt, OnPopupTextHurt);
            EventSystem.Instance.RemoveEvent<string>(EventIdDefine.PopupText, OnPopupText);
            EventSystem.Instance.RemoveEvent<int, string>(EventIdDefine.PopupText, OnPopupTypeText);

            TextPopupPool.Instance.Destroy();
        }
    }
}
