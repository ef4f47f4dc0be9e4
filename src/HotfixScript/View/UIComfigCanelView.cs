/*
 * Confirmation dialog. CallEvent takes its key as the message, stores it and shows it. OK and
 * cancel each close the dialog and raise ComfigCanelClickEvent with true or false.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

namespace HotfixScript.View
{
    class UIComfigCanelView: UIBaseView
    {
        string textDesc = "";

        public override void CallEvent(string key, object obj)
        {
            textDesc = key;
            OnShow();
        }

        protected override void OnLoad()
        {
            uiACom.SetButtonClickEvent("ButtonOK", OnButtonOK);
            uiACom.SetButtonClickEvent("ButtonCanel", OnButtonCanel);
        }

        protected override void OnShow()
        {
            // The message is kept in textDesc, so a CallEvent arriving while uiACom is still null
            // only skips writing the text.
            if (uiACom != null)
            {
                uiACom.GetComp<UITextMeshProCus>("TextDesc").text = textDesc;
            }
        }

        void OnButtonOK()
        {
            // Closes first, so listeners of the event see the dialog already hidden.
            Close();
            EventSystem.Instance.CallEvent(EventIdDefine.ComfigCanelClickEvent, true);
        }
        void OnButtonCanel()
        {
            Close();
            EventSystem.Instance.CallEvent(EventIdDefine.ComfigCanelClickEvent, false);
        }
    }
}
