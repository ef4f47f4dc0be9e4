/*
 * Shows each numbered guide at most once. Guide 1 starts when the asset-ready event fires, and any
 * other id starts when it is raised with GuideCheck. ShowGuide skips logged ids, parses the
 * guide's JSON into currConfig, appends the id to the player's log and then opens the guide view.
 */
using System;
using System.Collections.Generic;
using HAppRuntime;
using HotfixScript.PropertyData;
using LitJson;
using UIFramework;

namespace HotfixScript.View
{
    /// <summary>
    /// 新手引导：登录（或公告）后加入。战斗界面就绪时打开引导1，界面以 GuideCheck(id) 请求其它引导。
    /// 步骤数据在 assets/guide/guide{id}.json，已显示的引导记在 playerPro.guideLogValues。
    /// </summary>
    class GuideComp : EntityObject
    {
        public static GuideComp Instance;
        public GuideConfigSerial currConfig;

        protected override void OnInit()
        {
            Instance = this;
            EventSystem.Instance.AddEvent(EventIdDefine.GameAssetReadyFinish, OnGameAssetReadyFinish);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.GuideCheck, ShowGuide);
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.GameAssetReadyFinish, OnGameAssetReadyFinish);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.GuideCheck, ShowGuide);
            Instance = null;
        }

        void OnGameAssetReadyFinish()
        {
            ShowGuide(1);
        }

        public void ShowGuide(int guideId)
        {
            // A null log is treated as empty, so a new player's first guide is not skipped.
            int[] logs = PlayerDatas.Instance.playerPro.guideLogValues ?? new int[0];
            if (Array.IndexOf(logs, guideId) >= 0)
            {
                return;
            }
            string text = AssetComp.Instance.LoadText("guide/guide" + guideId);
            // A missing or empty file returns before the id is logged, so a later check for the
            // same id tries again.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            currConfig = JsonMapper.ToObject<GuideConfigSerial>(text);
            // The log array is rebuilt with the id appended: a log of [1] plus guide 3 gives [1,
            // 3]. The id is logged before the view opens, so a repeated GuideCheck returns early
            // while the guide is shown.
            List<int> list = new List<int>(logs);
            list.Add(guideId);
            PlayerDatas.Instance.playerPro.guideLogValues = list.ToArray();
            UIManager.OpenView(UIConfigDefine.UIGuideView);
        }
    }
}
