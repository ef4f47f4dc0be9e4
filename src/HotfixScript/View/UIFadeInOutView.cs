/*
 * Full-screen fade overlay driven by events. FadeToBlack snaps the image to opaque black and makes
 * it block clicks. FadeToClear enables OnUpdate, which fades toward clear and then raises
 * OnFadeToClear and hides the view. On load it registers both events and signals
 * FadeViewInitFinish. It then starts fading out from black.
 */
using UnityEngine;
using UIFramework;

namespace HotfixScript.View
{
    class UIFadeInOutView : UIBaseView
    {
        RawImageCus imageCus;

        Color clearColor = Color.clear;

        float speed = 2;

        protected override void OnLoad()
        {
            imageCus = uiACom.GetComp<RawImageCus>("RawImage");
            EventSystem.Instance.AddEvent(EventIdDefine.FadeToBlack, new Event(ToBlack));
            EventSystem.Instance.AddEvent(EventIdDefine.FadeToClear, new Event(ToClear));
            enabled = false;
            EventSystem.Instance.CallEvent(EventIdDefine.FadeViewInitFinish);
            imageCus.color = Color.black;
            ToClear();
        }

        void ToBlack()
        {
            uiACom.gameObject.SetActive(true);
            imageCus.color = Color.black;
            // Blocks clicks on the UI beneath while the screen is black.
            imageCus.raycastTarget = true;
            EventSystem.Instance.CallEvent(EventIdDefine.OnFadeToBlack);
        }

        void ToClear()
        {
            uiACom.gameObject.SetActive(true);
            enabled = true;
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.FadeToBlack, new Event(ToBlack));
            EventSystem.Instance.RemoveEvent(EventIdDefine.FadeToClear, new Event(ToClear));
        }

        protected override void OnUpdate()
        {
            // Each frame covers a fraction deltaTime * 2 of the remaining distance. At 60 fps
            // alpha drops below 0.5 after about 20 frames and below 0.01 after about 136 frames
            // (roughly 2.3 s).
            imageCus.color = Color.Lerp(imageCus.color, clearColor, Time.deltaTime * speed);
            // Clicks pass through once the overlay is more than half transparent.
            if (imageCus.color.a < 0.5f && imageCus.raycastTarget)
            {
                imageCus.raycastTarget = false;
            }
            // Lerp never reaches exactly clear, so the fade ends at this threshold.
            if (imageCus.color.a < 0.01f)
            {
                enabled = false;
                EventSystem.Instance.CallEvent(EventIdDefine.OnFadeToClear);
                uiACom.gameObject.SetActive(false);
            }
        }
    }
}
