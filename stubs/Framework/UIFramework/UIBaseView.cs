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

    /// <summary>One instance per opening of a view: OnLoad, OnShow, OnUpdate while enabled, OnDestroy when closed.</summary>
    public class UIBaseView
    {
        public AComponent uiACom;
        public UIProperty property;
        public int currLayer;
        public bool enabled;
        internal Object asset;
        internal Canvas canvas;

        protected internal virtual void OnLoad() { }
        protected internal virtual void OnShow() { }
        protected internal virtual void OnUpdate() { }
        protected internal virtual void OnDestroy() { }
        public virtual void CallEvent(string key, object obj) { }
        public void Close() => UIManager.CloseView(property.viewId);
    }
}
