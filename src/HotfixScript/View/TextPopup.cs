/*
 * Wraps one pooled floating-text object. It sets the text, plays an animation and returns itself
 * to TextPopupPool after a timer run by GameView.
 */
using UIFramework;
using UnityEngine;

namespace HotfixScript.View {
    class TextPopup {
        public GameObject go;
        public Animator animator;
        public UITextMeshProCus uiTextProCus;

        public void Init(GameObject go) {
            this.go = go;
            animator = go.GetComponentInChildren<Animator>();
            uiTextProCus = go.GetComponentInChildren<UITextMeshProCus>();
        }

        public TextPopup SetText(string text,string animaName) {
            uiTextProCus.text = text;
            animator.Play(animaName, 0);
            // The timer uses GameView.Instance, so GameView must exist when the text is set.
            GameView.Instance.AddTimerEvent(2, Destroy);
            return this;
        }

        void Destroy() {
            TextPopupPool.Instance.Release(this);
        }
    }
}
