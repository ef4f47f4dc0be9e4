// Stands in for the author's UIFramework.UIManager: opens, stacks, updates and closes views; plus the host's finger (Click/Type) and eye (texts).
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UIFramework
{
    /// <summary>
    /// OpenView creates a view from its registered class (OnLoad, then OnShow); CloseView ends it (OnDestroy, its object
    /// destroyed, its asset handed back), so the next OpenView loads it anew.
    /// Views sit under a canvas per layer, or under topCanvas when isForceTop; currLayer is their sorting order.
    /// </summary>
    public class UIManager
    {
        public static UIManager Instance { get; private set; }
        public GameObject root;
        public Camera viewCamera;
        public Camera topCamera;
        public Canvas topCanvas;

        static readonly Dictionary<int, Type> viewTypes = new Dictionary<int, Type>();
        static readonly Dictionary<int, UIBaseView> views = new Dictionary<int, UIBaseView>(); // the open ones
        static readonly List<UIBaseView> openViews = new List<UIBaseView>(); // stacking order, bottom first
        static readonly Dictionary<int, Canvas> layerCanvases = new Dictionary<int, Canvas>();
        static Action<int, UIProperty> loadProperty;
        static Action<string, Action<UnityEngine.Object>> loadAsset;
        static Action<UnityEngine.Object> destroyAsset;

        public static void RegisterViewClass(int viewId, Type type) => viewTypes[viewId] = type;

        /// <summary>Builds the UI root (cameras, top canvas). Calling it again drops the views of the previous world.</summary>
        public static void InitUI(Action<int, UIProperty> loadPropertyEv, Action<string, Action<UnityEngine.Object>> loadAssetEv, Action<UnityEngine.Object> destroyAssetEv)
        {
            loadProperty = loadPropertyEv;
            loadAsset = loadAssetEv;
            destroyAsset = destroyAssetEv;
            if (Instance != null && Instance.root != null) UnityEngine.Object.Destroy(Instance.root);
            views.Clear();
            openViews.Clear();
            layerCanvases.Clear();
            var m = new UIManager { root = new GameObject("UIRoot") };
            UnityEngine.Object.DontDestroyOnLoad(m.root);
            m.viewCamera = Child(m.root.transform, "UICamera").AddComponent<Camera>();
            m.topCamera = Child(m.root.transform, "UITopCamera").AddComponent<Camera>();
            m.topCanvas = Child(m.root.transform, "TopCanvas").AddComponent<Canvas>();
            m.topCanvas.sortingOrder = short.MaxValue;
            Instance = m;
        }

        public static UIBaseView OpenView(int viewId)
        {
            if (views.TryGetValue(viewId, out UIBaseView view))
            {
                if (!view.property.isNotAutoTop) ToTop(view);
                return view;
            }
            view = Load(viewId);
            if (view == null) return null;
            if (view.property.isNotAutoTop) openViews.Insert(0, view); else openViews.Add(view);
            ToTop(view);
            view.OnShow();
            if (GetView(viewId) == view && view.property.groupComViewIds != null)
                foreach (int id in view.property.groupComViewIds)
                    if (id != viewId) OpenView(id);
            return view;
        }

        public static void CloseView(int viewId)
        {
            if (!views.Remove(viewId, out UIBaseView view)) return;
            openViews.Remove(view);
            view.OnDestroy();
            UnityEngine.Object.Destroy(view.uiACom.gameObject);
            if (view.asset != null) destroyAsset?.Invoke(view.asset);
            if (view.property.groupComViewIds != null)
                foreach (int id in view.property.groupComViewIds)
                    if (id != viewId) CloseView(id);
        }

        /// <summary>The view if it is open, else null.</summary>
        public static UIBaseView GetView(int viewId) => views.TryGetValue(viewId, out UIBaseView v) ? v : null;

        public static void Update()
        {
            foreach (UIBaseView v in openViews.ToArray())
                if (GetView(v.property.viewId) == v && v.enabled) v.OnUpdate();
        }

        /// <summary>Open views in drawing order, bottom first (the last one is on top).</summary>
        public static List<UIBaseView> GetOpenViews()
            => openViews.OrderBy(v => v.property.isForceTop ? 1 : 0).ThenBy(v => v.property.layer).ToList();

        static UIBaseView Load(int viewId)
        {
            if (Instance == null) { Debug.LogError("UIManager.InitUI has not run"); return null; }
            if (!viewTypes.TryGetValue(viewId, out Type type)) { Debug.LogError("No view class registered for view " + viewId); return null; }
            var view = (UIBaseView)Activator.CreateInstance(type, true);
            view.property = new UIProperty { viewId = viewId };
            loadProperty?.Invoke(viewId, view.property);
            UnityEngine.Object asset = null;
            if (!string.IsNullOrEmpty(view.property.resAsset)) loadAsset?.Invoke(view.property.resAsset, o => asset = o);
            view.asset = asset;
            Transform parent = view.property.isForceTop ? Instance.topCanvas.transform : LayerCanvas(view.property.layer).transform;
            GameObject go = asset is GameObject prefab ? UnityEngine.Object.Instantiate(prefab, parent) : Child(parent, type.Name);
            go.name = type.Name;
            view.canvas = go.GetMissOrAddComponent<Canvas>();
            view.canvas.overrideSorting = true;
            view.canvas.sortingLayerName = UILayerDefine.GetLayerName(view.property.layer);
            view.uiACom = go.GetMissOrAddComponent<AComponent>();
            view.uiACom.InitComponent();
            // A view's root fills the screen.
            view.uiACom.rectTrans.sizeDelta = new Vector2(Screen.width, Screen.height);
            views[viewId] = view;
            view.OnLoad();
            return view;
        }

        static Canvas LayerCanvas(int layer)
        {
            if (layerCanvases.TryGetValue(layer, out Canvas c) && c != null) return c;
            c = Child(Instance.root.transform, "Layer_" + UILayerDefine.GetLayerName(layer)).AddComponent<Canvas>();
            c.sortingLayerName = UILayerDefine.GetLayerName(layer);
            c.sortingOrder = layer;
            // Keep layer canvases in layer order, the top canvas last.
            int index = layerCanvases.Keys.Count(k => k < layer) + 2;
            c.transform.SetSiblingIndex(index);
            layerCanvases[layer] = c;
            return c;
        }

        static void ToTop(UIBaseView view)
        {
            if (!view.property.isNotAutoTop)
            {
                openViews.Remove(view);
                openViews.Add(view);
                view.uiACom.trans.SetAsLastSibling();
            }
            int order = 0;
            foreach (UIBaseView v in GetOpenViews())
            {
                v.currLayer = ++order * 100;
                if (v.canvas != null) v.canvas.sortingOrder = v.currLayer;
            }
        }

        static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go;
        }

        // ---- the host's finger and eye ----

        /// <summary>Finds an active object by name (or path tail "a/b") in the open views, top view first, then anywhere
        /// under the UI root, then in the world (GameObject.Find).</summary>
        public static GameObject FindActive(string name)
        {
            string[] parts = name.Split('/');
            if (Instance != null)
            {
                var roots = GetOpenViews().Select(v => v.uiACom.gameObject).Reverse().ToList();
                roots.Add(Instance.root);
                foreach (GameObject r in roots)
                {
                    if (r == null || !r.activeInHierarchy) continue;
                    foreach (Transform t in Walk(r.transform))
                        if (t.gameObject.activeInHierarchy && PathEndsWith(t, parts)) return t.gameObject;
                }
            }
            return GameObject.Find(name);
        }

        /// <summary>A tap on the named object (mouse 0 pressed and released, seen by Input in the next frame): pointer down, up and click, each sent to the handlers of the nearest object
        /// up the hierarchy that has one (Button is a click handler). It also lets go of a finger held since Press. False when no active object has that name.</summary>
        public static bool Click(string name) => Touch(name, (go, data) =>
        {
            Press(go, data);
            Input.SetKey(KeyCode.Mouse0, false);
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        });

        /// <summary>A finger put down on the named object and held: pointer down, and mouse 0 stays down across frames until the next Click.</summary>
        public static bool Press(string name) => Touch(name, Press);

        /// <summary>The held finger dragged onto the named object: pointer enter.</summary>
        public static bool Enter(string name) => Touch(name, (go, data) => Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data)));

        static void Press(GameObject go, PointerEventData data)
        {
            Input.SetKey(KeyCode.Mouse0, true);
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        }

        static bool Touch(string name, Action<GameObject, PointerEventData> finger)
        {
            GameObject go = FindActive(name);
            if (go == null) return false;
            finger(go, new PointerEventData { pointerEnter = go, pointerPress = go });
            return true;
        }

        /// <summary>Types text into the named TMP_InputField (replacing its text, then leaving the field). False when there is none.</summary>
        public static bool TypeText(string name, string text)
        {
            GameObject go = FindActive(name);
            TMP_InputField input = go?.GetComponents<TMP_InputField>().FirstOrDefault();
            if (input == null) return false;
            input.TypeText(text);
            return true;
        }

        /// <summary>The non-empty texts shown under an open view: (object name, text), in hierarchy order.</summary>
        public static List<KeyValuePair<string, string>> GetTexts(UIBaseView view)
        {
            var list = new List<KeyValuePair<string, string>>();
            if (view?.uiACom == null || !view.uiACom.gameObject.activeInHierarchy) return list;
            foreach (Transform t in Walk(view.uiACom.trans))
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (TMP_Text tmp in t.GetComponents<TMP_Text>())
                    if (tmp.enabled && !string.IsNullOrEmpty(tmp.text)) list.Add(new KeyValuePair<string, string>(t.name, tmp.text));
                foreach (TMP_InputField input in t.GetComponents<TMP_InputField>())
                    if (!string.IsNullOrEmpty(input.text)) list.Add(new KeyValuePair<string, string>(t.name, input.text));
            }
            return list;
        }

        static void Send<T>(GameObject go, Action<T> call)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                T[] handlers = t.GetComponents<T>().Where(h => IsLive(h as Component)).ToArray();
                if (handlers.Length == 0) continue;
                foreach (T h in handlers) call(h);
                return;
            }
        }

        static bool IsLive(Component c) => c != null && (!(c is Behaviour b) || b.enabled);

        static IEnumerable<Transform> Walk(Transform t)
        {
            yield return t;
            for (int i = 0; i < t.childCount; i++)
                foreach (Transform c in Walk(t.GetChild(i))) yield return c;
        }

        static bool PathEndsWith(Transform t, string[] parts)
        {
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != parts[i]) return false;
            return true;
        }
    }
}
