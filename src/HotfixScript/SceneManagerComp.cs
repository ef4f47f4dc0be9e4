/*
 * Switches scenes in step with a screen fade. ChangeScene records the target and callback and
 * raises FadeToBlack, the OnFadeToBlack event starts the async load, and per-frame updates poll
 * it. When loading finishes, the component collects garbage, unloads unused assets, runs the
 * callback once, picks up the new Main Camera and raises FadeToClear. The coordinate helpers use
 * that camera and return Vector3.zero until one is found.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HotfixScript
{
    public class SceneManagerComp : EntityObject
    {
        public static SceneManagerComp Instance;
        private string currScene="";
        private Action callBackEvent;

        private AsyncOperation asyncOperation;

        public Camera camera;

        protected override void OnInit()
        {
            Instance = this;
            enabled = false;
            // ChangeScene only raises FadeToBlack; the load itself starts when OnFadeToBlack
            // fires.
            EventSystem.Instance.AddEvent(EventIdDefine.OnFadeToBlack, new Event(OnFadeToBlack));
        }
     
        private void OnFadeToBlack()
        {
            // 开始异步读取LoadLevelAsync
            asyncOperation = SceneManager.LoadSceneAsync(currScene);
            // Enabled only while a load is in flight; OnUpdate turns it off once the load is done.
            enabled = true;
        }

        protected override void OnDestroy()
        {
            Instance = null;
            EventSystem.Instance.RemoveEvent(EventIdDefine.OnFadeToBlack, new Event(OnFadeToBlack));
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            if (asyncOperation != null && asyncOperation.isDone)
            {
                System.GC.Collect();
                Resources.UnloadUnusedAssets();
                asyncOperation = null;
                enabled = false;

                if (callBackEvent != null)
                {
                    // The callback is cleared before it runs, so a callback that calls ChangeScene
                    // keeps its new one; camera still holds the previous lookup while it runs.
                    Action action = this.callBackEvent;
                    this.callBackEvent = null;
                    action();
                }
                GameObject go = GameObject.Find("Main Camera");
                if (go != null)
                {
                    camera = go.GetComponent<Camera>();
                }
                EventSystem.Instance.CallEvent(EventIdDefine.FadeToClear);
            }
        }

        /// <summary>
        /// 场景切换
        /// </summary>
        /// <param name="sceneName"></param>
        /// <param name="callBack"></param>
        public void ChangeScene(string sceneName, Action callBack)
        {
            // A second call before the fade completes overwrites both the scene and the callback,
            // so the first callback never runs.
            callBackEvent = callBack;
            this.currScene = sceneName;
            EventSystem.Instance.CallEvent(EventIdDefine.FadeToBlack);
        }


        public Vector3 WorldToScreenPoint(Vector3 pos)
        {
            if(camera==null)
            {
                return Vector3.zero;
            }
            return camera.WorldToScreenPoint(pos);
        }

        public Vector3 ScreenToWorldPoint(Vector3 pos)
        {
            if (camera == null)
            {
                return Vector3.zero;
            }
            return camera.ScreenToWorldPoint(pos);
        }

    }
}
