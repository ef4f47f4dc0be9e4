/*
 * A lazily created singleton pool of TextPopup objects. Init must supply the prefab and parent
 * before the first Get that needs a new object. Get activates an object and Release deactivates
 * it.
 */
using HUnityFrame;
using UIFramework;
using UnityEngine;

namespace HotfixScript.View {
    class TextPopupPool : ObjectPool<TextPopup> {
        private static TextPopupPool m_instance;
        GameObject pre;
        Transform parent;
        public static TextPopupPool Instance {
            get {
                if (m_instance == null) {
                    m_instance = new TextPopupPool();
                }
                return m_instance;
            }
        }

        public TextPopupPool() : base(0) {

        }
        public void Init(GameObject go, Transform parent) {
            pre = go;
            this.parent = parent;
        }
        protected override TextPopup OnCreate() {
            
            // Each new object is a clone of the Init prefab placed under the Init parent. The
            // scale is reset to one after the parenting.
            GameObject go = GameObject.Instantiate(pre);
            go.transform.SetParent(parent);
            go.transform.localScale = Vector3.one;
            TextPopup textPopup = new TextPopup();
            textPopup.Init(go);
            return textPopup;
        }
        public override TextPopup Get() {
            TextPopup textPopup = base.Get();
            textPopup.go.SetActive(true);
            return textPopup;
        }

        protected override void OnRelease(TextPopup textPopup) {
            textPopup.go.SetActive(false);
        }

        protected override void OnDestroy() {
            // Clearing the static field makes the next Instance access build a new pool.
            m_instance = null;
        }
    }
}
