using UIEventType;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

namespace HotfixScript.View
{
    /// <summary>
    /// Update notice; confirming closes it, raises LoginSuccess and starts the guide.
    /// </summary>
    internal class UIUpdateDescView : UIBaseView
    {
        private string text = "";

        protected override void OnLoad()
        {
            uiACom.SetButtonClickEvent("Button", OnButton);
        }

        protected override void OnShow()
        {
        }

        private void OnButton()
        {
            Close();
            EventSystem.Instance.CallEvent(EventIdDefine.LoginSuccess);
            GameView.Instance.AddEntityObject<GuideComp>();
        }
    }
}
