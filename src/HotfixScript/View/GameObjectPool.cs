using ABundle;
using System.Collections.Generic;
using UnityEngine;

namespace HotfixScript.View {
    /// <summary>
    /// Scene objects keyed by asset path. A released object is hidden and handed out again for the
    /// same path; otherwise the asset is loaded once and instantiated. Destroy removes the free
    /// objects, unloads the assets and clears Instance, so the next access builds a fresh pool.
    /// </summary>
    class GameObjectPool : ObjectPool<string, GameObject> {
        private static GameObjectPool m_instance;
        public static GameObjectPool Instance {
            get {
                if (m_instance == null) {
                    m_instance = new GameObjectPool();
                }
                return m_instance;
            }
        }

        private Dictionary<string, AssetObject> assetDic = new Dictionary<string, AssetObject>();

        protected override GameObject OnCreate(string resAsset) {
            AssetObject assetObject;
            if (!assetDic.TryGetValue(resAsset, out assetObject)) {
                assetObject = AssetComp.Instance.LoadAsset(resAsset, typeof(GameObject));
                assetDic.Add(resAsset, assetObject);
            }
            return GameObject.Instantiate(assetObject.asset) as GameObject;
        }

        public override GameObject Get(string resAsset) {
            GameObject go = base.Get(resAsset);
            go.SetActive(true);
            return go;
        }

        protected override void OnRelease(GameObject go) {
            if (go != null) {
                go.SetActive(false);
            }
        }

        protected override void OnRemove(GameObject go) {
            GameObject.Destroy(go);
        }

        protected override void OnDestroy() {
            foreach (var item in assetDic) {
                item.Value.UnLoad();
            }
            assetDic.Clear();
            m_instance = null;
        }
    }
}
