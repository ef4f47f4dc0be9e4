/*
 * Base for a sub-panel held in an AComponent, initialized in the constructor. Show and Close
 * toggle the GameObject and then call the OnShow and OnClose hooks. Destroy only runs the
 * OnDestroy hook and deactivates nothing. Derived panels can call RegsisMenuButton to wire tab
 * buttons. Clicking an "ImageMenuN" image reorders siblings so that tab's button is drawn on top.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;

namespace HotfixScript.View
{
    class UICompBase
    {
        protected AComponent uiACom;

        RectTransform[] buttonRects;

        public UICompBase(AComponent aComponent)
        {
            uiACom = aComponent;
            uiACom.InitComponent();
        }

        public void Show()
        {
            // Activation happens before OnShow, so overrides run on an active object.
            uiACom.gameObject.SetActive(true);
            OnShow();
        }

        public virtual void Close()
        {
            uiACom.gameObject.SetActive(false);
            OnClose();
        }

        public void Destroy()
        {
            OnDestroy();
        }

        protected virtual void OnShow()
        {

        }
        protected virtual void OnClose()
        {

        }
        protected virtual void OnDestroy()
        {

        }

        /// <summary>
        /// Needs GameObjects named "Button1" to "Button&lt;count&gt;". Click handlers exist only
        /// for the first five, so a count above 5 stores extra rects that no click can select.
        /// </summary>
        protected void RegsisMenuButton(int count)
        {
            buttonRects = new RectTransform[count];
            for (int i = 1; i <= count; i++)
            {
                buttonRects[i - 1] = uiACom.GetGameObject("Button" + i).transform as RectTransform;
            }
            if (count >= 1)
            {
                uiACom.SetPointerExHandle<PointerClickHandler>("ImageMenu1", OnClickSubMenu1);
            }
            if (count >= 2)
            {
                uiACom.SetPointerExHandle<PointerClickHandler>("ImageMenu2", OnClickSubMenu2);
            }
            if (count >= 3)
            {
                uiACom.SetPointerExHandle<PointerClickHandler>("ImageMenu3", OnClickSubMenu3);
            }
            if (count >= 4)
            {
                uiACom.SetPointerExHandle<PointerClickHandler>("ImageMenu4", OnClickSubMenu4);
            }
            if (count >= 5)
            {
                uiACom.SetPointerExHandle<PointerClickHandler>("ImageMenu5", OnClickSubMenu5);
            }
        }

        protected virtual void OnClickSubMenu1(PointerEventData pointerClick)
        {
            ChangeMenuType(0);
        }
        protected virtual void OnClickSubMenu2(PointerEventData pointerClick)
        {
            ChangeMenuType(1);
        }
        protected virtual void OnClickSubMenu3(PointerEventData pointerClick)
        {
            ChangeMenuType(2);
        }
        protected virtual void OnClickSubMenu4(PointerEventData pointerClick)
        {
            ChangeMenuType(3);
        }
        protected virtual void OnClickSubMenu5(PointerEventData pointerClick)
        {
            ChangeMenuType(4);
        }


        /// <summary>
        /// Example with 3 buttons and index 1: button 0 goes to sibling 0, button 2 to 1, button 1
        /// to 2. The chosen one is last and so renders above the others. buttonRects is set only by
        /// RegsisMenuButton, which must run first.
        /// </summary>
        void ChangeMenuType(int index)
        {
            int k = 0;
            for (int i = 0; i < buttonRects.Length; i++)
            {
                if (i != index)
                {
                    buttonRects[i].SetSiblingIndex(k++);
                }
            }
            buttonRects[index].SetSiblingIndex(k);
        }
    }
}
