/*
 * Shows a treasure chest that drifts back and forth across this view, spawned on a GameView timer.
 * The config string lineBaoxiangAward gives, by comma, the spawn interval, the failure percent
 * shown to the player, the gold percent and an ad slot id. Tapping the chest opens a choice panel.
 * Button1 pays the gold percent of the level's gold at once. Button2 plays a rewarded ad and pays
 * three times that factor on success. Either payout hides the chest and schedules the next spawn.
 */
using DataConfig;
using HotfixScript.Runtime;
using UIFramework;
using UnityEngine;
using ABundle;
using UnityEngine.UI;

namespace HotfixScript.View
{
    class UILineBaoxiangView : UIBaseView
    {
        int minInterval;

        int failRatio;

        int currLevelGoldRatio;

        float speed = 20;

        AComponent SelectBaoxiangWin;

        AssetObject assetObject;

        GameObject go;

        Transform goTrans;

        float clampBanWidth;

        int currDir;

        TimerEvent timerEvent;

        protected override void OnLoad()
        {
            // Needs at least four comma-separated fields. A field that fails to parse leaves its
            // value at 0.
            string[] strs = GameConfigCategory.Instance.GetGameConfigStrEx(GameConfigType.lineBaoxiangAward).Split(',');
            int.TryParse(strs[0], out minInterval);
            int.TryParse(strs[1], out failRatio);
            int.TryParse(strs[2], out currLevelGoldRatio);
            slotId = strs[3];
            SelectBaoxiangWin = uiACom.GetComp<AComponent>("SelectBaoxiangWin");
            SelectBaoxiangWin.InitComponent();
            SelectBaoxiangWin.SetButtonClickEvent("Button1", OnButton1);
            SelectBaoxiangWin.SetButtonClickEvent("Button2", OnButton2);
            // The choice panel shows only once a chest is tapped.
            SelectBaoxiangWin.gameObject.SetActive(false);
        }

        protected override void OnShow()
        {
            // Half the view's width. The chest turns 100 units inside each edge.
            clampBanWidth = uiACom.rectTrans.sizeDelta.x * 0.5f;
            if (timerEvent != null)
            {
                // Cancels a pending spawn from an earlier show, so a re-show leaves only one timer
                // pending.
                timerEvent.isClose = true;
            }
            timerEvent = GameView.Instance.AddTimerEvent(60 * minInterval, RefshBaoxiang);
        }

        protected override void OnDestroy()
        {
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            timerEvent = null;
            if (assetObject != null)
            {
                assetObject.UnLoad();
                assetObject = null;
            }
            GameObject.Destroy(go);
            go = null;
            goTrans = null;
        }

        void RefshBaoxiang()
        {
            // The chest is loaded and instantiated once, then reused on every later spawn.
            if (assetObject == null)
            {
                assetObject = AssetComp.Instance.LoadAsset("FilePack/Model/baoxiang", typeof(GameObject));
                go = GameObject.Instantiate(assetObject.asset) as GameObject;
                goTrans = go.transform;
                goTrans.SetParent(uiACom.rectTrans);
                goTrans.localScale = Vector3.one;
                goTrans.localPosition = Vector3.zero;
                go.GetComponent<ButtonCus>().onClick.AddListener(ClickBaoxiang);
            }
            enabled = true;
            go.SetActive(true);
            currDir = 1;
            if (UnityEngine.Random.Range(0, 100) < 50)
            {
                currDir = -1;
            }
            // Spawns on the turn line opposite its travel direction so it crosses the screen.
            goTrans.localPosition = Vector3.right * (clampBanWidth - 100) * -currDir;
        }

        protected override void OnUpdate()
        {
            goTrans.localPosition += Vector3.right * Time.deltaTime * speed * currDir;
            // At speed 20 one pass across 600 units takes 30 s.
            if (Mathf.Abs(goTrans.localPosition.x) > clampBanWidth - 100)
            {
                currDir = -currDir;
            }
        }

        void ClickBaoxiang()
        {
            SelectBaoxiangWin.gameObject.SetActive(true);
            SelectBaoxiangWin.GetComp<UITextMeshProCus>("TextDesc1").text = $"抓住它？<size=28>{failRatio}%概率失败</size>";
            var goldComp = SelectBaoxiangWin.GetComp<UITextMeshProCus>("TextGold");
            var gold = BattleRuntime.Instance.levelRuntime.addLevelGold;
            // With currLevelGoldRatio 10 the factor passed to CalcMaxValueRatio is 0.1, the same
            // value Button1 pays.
            gold = gold.CalcMaxValueRatio(currLevelGoldRatio * 0.01f);
            goldComp.text = gold.ToNumberString();
        }

        void OnButton1()
        {
            go.SetActive(false);
            SelectBaoxiangWin.gameObject.SetActive(false);
            PropertyData.PlayerDatas.Instance.Gold += BattleRuntime.Instance.levelRuntime.addLevelGold.CalcMaxValueRatio(currLevelGoldRatio * 0.01f);
            EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
            // Replaces timerEvent with the next spawn timer.
            timerEvent = GameView.Instance.AddTimerEvent(60 * minInterval, RefshBaoxiang);
        }

        void OnButton2()
        {
            PanleAdapterComp.Instance.LoadRewardAd(slotId, AdSlotSuccessBack);
        }
        void AdSlotSuccessBack()
        {
            go.SetActive(false);
            SelectBaoxiangWin.gameObject.SetActive(false);
            // The factor here is 0.03 per point, three times Button1's, e.g. 10 gives 0.3.
            PropertyData.PlayerDatas.Instance.Gold += BattleRuntime.Instance.levelRuntime.addLevelGold.CalcMaxValueRatio(currLevelGoldRatio * 0.03f);
            EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
            timerEvent = GameView.Instance.AddTimerEvent(60 * minInterval, RefshBaoxiang);
        }

        string slotId = "";
    }
}
