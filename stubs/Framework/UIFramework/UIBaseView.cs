// Stands in for the author's UIFramework view base, view property and layer names.
using UnityEngine;

namespace UIFramework
{
    public class UIProperty
    {
        public int viewId;
        public string resAsset;
        public int layer;
        public bool isForceTop;
        public bool isNotAutoTop;
        public int[] groupComViewIds;
    }

    public static class UILayerDefine
    {
        public static string GetLayerName(int layer) => "UILayer" + layer;
    }

    /// <summary>One instance per view id, kept for the whole run: OnLoad once, OnShow on each open, OnUpdate while open and enabled.</summary>
    public class UIBaseView
    {
        public AComponent uiACom;
        public UIProperty property;
        public int currLayer;
        public bool enabled;
        public bool IsOpen => isOpen;
        internal bool isOpen;
        internal Object asset;
        internal Canvas canvas;

        protected virtual void OnLoad() { }
        protected virtual void OnShow() { }
        protected virtual void OnUpdate() { }
        protected virtual void OnDestroy() { }
        public virtual void CallEvent(string key, object obj) { }
        public void Close() => UIManager.CloseView(property.viewId);

        internal void DoLoad() => OnLoad();
        internal void DoShow() => OnShow();
        internal void DoUpdate() => OnUpdate();
        internal void DoDestroy() => OnDestroy();
    }
}
