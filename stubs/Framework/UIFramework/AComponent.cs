// Stands in for the author's UIFramework.AComponent: named-child lookup on a panel root; missing children are created as blank placeholders (no prefabs here).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIFramework
{
    public class AComponent : MonoBehaviour
    {
        Dictionary<string, GameObject> nodes;
        public Transform trans => transform;
        public RectTransform rectTrans => transform as RectTransform;

        public void InitComponent()
        {
            if (nodes != null) return;
            nodes = new Dictionary<string, GameObject>();
            gameObject.AddComponent<RectTransform>();
        }

        /// <summary>The child of that name (or path "a/b"), searched breadth-first without entering nested AComponents.
        /// A missing one is created blank with an ImageCus, the usual graphic of a UI node.</summary>
        public GameObject GetGameObject(string name) => Node(name, typeof(ImageCus));

        /// <summary>Component T on the named child; the child, and T on it, are created when missing.</summary>
        public T GetComp<T>(string name) where T : Component
        {
            GameObject go = Node(name, typeof(T));
            if (typeof(Transform).IsAssignableFrom(typeof(T))) return (T)(Component)go.AddComponent(typeof(T));
            T c = go.GetMissOrAddComponent<T>();
            if (c is AComponent a) a.InitComponent();
            return c;
        }

        public void SetButtonClickEvent(string name, Action action)
        {
            // A button node carries its graphic too, as a UI button does.
            Button button = GetGameObject(name).GetMissOrAddComponent<Button>();
            button.onClick.RemoveAllListeners();
            if (action != null) button.onClick.AddListener(() => action());
        }

        public void SetPointerExHandle<T>(string name, Action<PointerEventData> action) where T : PointerHandler
            => GetComp<T>(name).SetEvent(action);

        GameObject Node(string name, Type firstComponent)
        {
            InitComponent();
            if (nodes.TryGetValue(name, out GameObject go) && go != null) return go;
            Transform t = name.Contains('/') ? transform.Find(name) : Search(transform, name);
            if (t == null)
            {
                // Create the missing path, segment by segment.
                t = transform;
                foreach (string part in name.Split('/'))
                {
                    if (part.Length == 0) continue;
                    Transform next = t.Find(part);
                    if (next == null)
                    {
                        next = new GameObject(part, typeof(RectTransform)) { placeholder = true }.transform;
                        next.SetParent(t, false);
                    }
                    t = next;
                }
                if (firstComponent != null && !typeof(Transform).IsAssignableFrom(firstComponent) && t.GetComponent(firstComponent) == null)
                    t.gameObject.AddComponent(firstComponent);
            }
            nodes[name] = t.gameObject;
            return t.gameObject;
        }

        static Transform Search(Transform root, string name)
        {
            var queue = new Queue<Transform>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                for (int i = 0; i < t.childCount; i++)
                {
                    Transform c = t.GetChild(i);
                    if (c.name == name) return c;
                    if (c.GetComponents<AComponent>().Length == 0) queue.Enqueue(c);
                }
            }
            return null;
        }
    }

    public static class GameObjectExtensions
    {
        public static T GetMissOrAddComponent<T>(this GameObject go) where T : Component
        {
            T c = go.GetComponent<T>();
            if (c == null) c = go.AddComponent<T>();
            return c;
        }
    }
}
