/*
 * Boots the hotfix game layer and keeps running the UI. OnInit only adds the scene and asset
 * components, and it waits for the "assetFinish" message before Start adds the remaining
 * components. Start then loads config tables, registers view classes by reflection and hooks
 * UIManager to the asset layer through LoadUIProperty, LoadAsset and DestroyAsset. The fade view
 * is opened first, and when it reports it is ready, EnterLogin opens the login screens. A
 * successful login switches to the Battle scene. The new BattleEntityView is only created in that
 * scene-change callback.
 */
using ABundle;
using DataConfig;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using HttpRequest;
using HUnityFrame;
using System;
using System.Collections.Generic;
using System.Reflection;
using UIFramework;
using UnityEngine;

namespace HotfixScript.View {
    class GameView : TimerRuntime {
        /// <summary>
        /// Set in OnInit and cleared in OnDestroy. Other views, such as TextPopup, schedule timers
        /// through it.
        /// </summary>
        public static GameView Instance;
        /// <summary>
        /// Maps each loaded Unity object back to the AssetObject that owns it, so DestroyAsset can
        /// unload it later. If the same object is loaded twice, the later entry replaces the
        /// earlier one.
        /// </summary>
        private Dictionary<UnityEngine.Object, AssetObject> uiAssetCacheDic = new Dictionary<UnityEngine.Object, AssetObject>(50);
        public BattleEntityView battleEntityView;
        protected override void OnInit() {
            base.OnInit();
            Instance = this;
            // Stays false until Start has finished all of its setup.
            this.enabled = false;
            this.AddEntityObject<SceneManagerComp>();
            // The handler is registered before AssetComp is added, so it is already in place when
            // that component starts.
            this.AddMessageEvent("assetFinish", Start);
            this.AddEntityObject<AssetComp>();
            EventSystem.Instance.AddEvent(EventIdDefine.LoginSuccess, StartLoadGame);
        }
        protected override void OnDestroy() {
            EventSystem.Instance.RemoveEvent(EventIdDefine.LoginSuccess, StartLoadGame);
            // This listener is only added in Start, but it is removed here in every case.
            EventSystem.Instance.RemoveEvent(EventIdDefine.FadeViewInitFinish, EnterLogin);
            Instance = null;
        }
        void Start() {
            this.AddEntityObject<ViewEventHelperComp>();
            this.AddEntityObject<PlatformDataComp>();
            this.AddEntityObject<PanleAdapterComp>();
            Http.RegisterExHttp(this.AddEntityObject<WebHttpRequest>());
            // The config tables must be loaded before the UIConfigCategory loop below reads them.
            LoadConfigHelper.InitAllConfig(this.GetType().Assembly, LoadConfigDatas);
            Assembly assembly = this.GetType().Assembly;
            foreach (var item in UIConfigCategory.Instance.GetAll()) {
                // A class is found only when className names a type in exactly this namespace.
                // Entries with no matching type are skipped, so those views are never registered.
                var viewType = assembly.GetType("HotfixScript.View." + item.Value.className);
                if (viewType != null) {
                    UIManager.RegisterViewClass(item.Value.Id, viewType);
                }
            }
            UIManager.InitUI(LoadUIProperty, LoadAsset, DestroyAsset);
            // This is subscribed before the fade view is opened, so EnterLogin is in place when
            // the fade view reports that it is ready.
            EventSystem.Instance.AddEvent(EventIdDefine.FadeViewInitFinish, EnterLogin);
            UIManager.OpenView(UIConfigDefine.UIFadeInOutView);
            GameObject.Find("Main").SendMessage("LoadFinish");
            this.enabled = true;
        }

        void EnterLogin() {
            UIManager.OpenView(UIConfigDefine.UIPopupTextView);
            UIManager.OpenView(UIConfigDefine.UILoginView);
        }

        public void StartLoadGame() {
            SceneManagerComp.Instance.ChangeScene("Battle", () => {
                this.battleEntityView = this.AddEntityObject<BattleEntityView>();
            });
        }

        /// <summary>
        /// Closes every view except fade and popup text, and destroys the battle runtime, the battle
        /// view and the object pool. It then reloads the Battle scene. The new BattleEntityView is
        /// created only once the scene change completes.
        /// </summary>
        public void ResetRefshAllGame() {
            foreach (var item in UIConfigCategory.Instance.GetAll()) {
                if (item.Key != UIConfigDefine.UIFadeInOutView && item.Key != UIConfigDefine.UIPopupTextView) {
                    UIManager.CloseView(item.Key);
                }
            }
            BattleRuntime.Instance.Destroy();
            // Clearing the static reference leaves BattleRuntime.Instance null once the old
            // runtime has been destroyed.
            BattleRuntime.Instance = null;
            battleEntityView.Destroy();
            GameObjectPool.Instance.Destroy();
            SceneManagerComp.Instance.ChangeScene("Battle", () => {
                this.battleEntityView = this.AddEntityObject<BattleEntityView>();
            });
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime) {
            base.OnUpdate(milliDeltaTime, deltaTime);
            UIManager.Update();
        }

        byte[] LoadConfigDatas(string fileName) {
            return AssetComp.Instance.LoadBytes("DirPack/Config/" + fileName);
        }

        /// <summary>
        /// Copies one view's settings from its config row into the UIManager property object. If
        /// the viewId is unknown, the object is left untouched. The flags are stored as ints where
        /// only 1 means true, so isForceTop = 1 gives true and 0 or 2 gives false.
        /// </summary>
        void LoadUIProperty(int viewId, UIProperty uIProperty) {
            UIConfig uIConfig = UIConfigCategory.Instance.Get(viewId);
            if (uIConfig == null) {
                return;
            }
            uIProperty.viewId = viewId;
            uIProperty.resAsset = uIConfig.resAsset;
            uIProperty.layer = uIConfig.layer;
            uIProperty.isForceTop = uIConfig.isForceTop == 1;
            uIProperty.isNotAutoTop = uIConfig.isNotAutoTop == 1;
            uIProperty.groupComViewIds = uIConfig.groupIds;
        }
        void LoadAsset(string resAsset, Action<UnityEngine.Object> objEv) {
            AssetObject assetObject = AssetComp.Instance.LoadAsset(resAsset, typeof(UnityEngine.Object));
            uiAssetCacheDic[assetObject.asset] = assetObject;
            objEv(assetObject.asset);
        }

        /// <summary>
        /// Objects that were not loaded through LoadAsset are ignored.
        /// </summary>
        void DestroyAsset(UnityEngine.Object obj) {
            if (uiAssetCacheDic.ContainsKey(obj)) {
                uiAssetCacheDic[obj].UnLoad();
                uiAssetCacheDic.Remove(obj);
            }
        }


    }
}
