// Stands in for the author's UIFramework list helpers ScrollViewLoop and ScrollLoopItemEx.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UIFramework
{
    /// <summary>A list of rows cloned from a template under the scroll content. With no viewport to recycle for,
    /// every row up to the count exists: onCreate runs once per row object, onBind each time a row gets its index.
    /// Rows are named "&lt;template&gt;(i)".</summary>
    public class ScrollViewLoop
    {
        readonly GameObject template;
        readonly Transform content;
        readonly Action<int, GameObject> onCreate, onBind;
        readonly List<GameObject> rows = new List<GameObject>();

        public ScrollViewLoop(ScrollRectCus scrollRect, GameObject itemTemplate, Action<int, GameObject> onCreate, Action<int, GameObject> onBind)
        {
            template = itemTemplate;
            this.onCreate = onCreate;
            this.onBind = onBind;
            if (scrollRect.content == null)
            {
                var c = new GameObject("Content", typeof(RectTransform));
                c.transform.SetParent(scrollRect.transform, false);
                scrollRect.content = (RectTransform)c.transform;
            }
            content = scrollRect.content;
            // The template keeps its own lookups to itself and stays hidden.
            template.GetMissOrAddComponent<AComponent>().InitComponent();
            template.SetActive(false);
        }

        public void SetCount(int count)
        {
            count = Math.Max(0, count);
            while (rows.Count < count)
            {
                GameObject go = UnityEngine.Object.Instantiate(template, content);
                go.name = template.name + "(" + rows.Count + ")";
                go.SetActive(true);
                rows.Add(go);
                onCreate?.Invoke(rows.Count - 1, go);
            }
            for (int i = 0; i < rows.Count; i++) rows[i].SetActive(i < count);
            for (int i = 0; i < count; i++) onBind?.Invoke(i, rows[i]);
        }

        public void Destroy()
        {
            foreach (GameObject go in rows) if (go != null) UnityEngine.Object.Destroy(go);
            rows.Clear();
        }
    }

    /// <summary>A row of a ScrollViewLoop: its index and lookups inside the row.</summary>
    public class ScrollLoopItemEx
    {
        public int dataIndex;
        readonly AComponent acom;

        public ScrollLoopItemEx(int dataIndex, GameObject go)
        {
            this.dataIndex = dataIndex;
            acom = go.GetMissOrAddComponent<AComponent>();
            acom.InitComponent();
        }

        public T GetComp<T>(string name) where T : Component => acom.GetComp<T>(name);
        public GameObject GetGameObject(string name) => acom.GetGameObject(name);
        public void SetButtonClickEvent(string name, Action action) => acom.SetButtonClickEvent(name, action);
        public void SetPointerExHandle<T>(string name, Action<PointerEventData> action) where T : PointerHandler => acom.SetPointerExHandle<T>(name, action);
    }
}
