/*
 * Drives the scroll-style rebirth panel: the open animation, a message that depends on progress,
 * and a confirm popup with a plain option and an ad-gated option. OnShow and Close play opposite
 * animations. Close hides the GameObject only after a 0.5 second timer, and OnShow or OnDestroy
 * flags that timer closed if it is still pending. Both rebirth paths call
 * PlayerDatas.ReLifeAllData and then GameView.ResetRefshAllGame; the plain path passes 1 and the
 * ad path passes 3.
 */
using UIFramework;
using UnityEngine;

namespace HotfixScript.View
{
    //刷新游戏界面
    class Main_RefshLifeView : UICompBase
    {
        Animator animator;
        UITextMeshProCus textDesc;

        /// <summary>
        /// Pending deferred hide from Close; it is null once the hide has run or been cancelled.
        /// </summary>
        TimerEvent timerEvent;

        public Main_RefshLifeView(AComponent aComponent, GameObject ClickState) : base(aComponent)
        {
            uiACom.SetButtonClickEvent("Button", Button_onekeyUp);
            animator = uiACom.GetGameObject("Image").GetComponent<Animator>();
            // Five times the normal speed for both the open and close clips.
            animator.speed = 5;
            textDesc = uiACom.GetComp<UITextMeshProCus>("Text_Desc");

            uiACom.SetButtonClickEvent("ButtonCanel", OnButtonCanel);
            uiACom.SetButtonClickEvent("ButtonOK", OnButtonOK);
            uiACom.SetButtonClickEvent("ButtonAD", OnButtonAD);
            uiACom.GetGameObject("ImagePopup").SetActive(false);
        }

        protected override void OnShow()
        {
            // Cancels a hide still pending from an earlier Close, which would otherwise deactivate
            // the panel just after it reopened.
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            timerEvent = null;

            uiACom.GetGameObject("Button").SetActive(true);
            // Restarts the open clip from its beginning on layer 0, even if it was mid-play.
            animator.Play("JuanzhouToRight", 0, 0);

            // The rebirth threshold is read from the config param as an integer; if parsing fails,
            // levelNum is 0.
            int.TryParse(DataConfig.GameConfigCategory.Instance.Get(GameConfigType.zhuanshengCondition).pamas, out int levelNum);
            if (PropertyData.PlayerDatas.Instance.battlePro.levelBossNum >= levelNum)
            {
                textDesc.fontSize = 28;
                textDesc.text = "将你目前的进度转换为魂石，再次展开你的旅程，让自己更加强大!";
                textDesc.horizontalAlignment = TMPro.HorizontalAlignmentOptions.Left;
            }
            else
            {
                textDesc.fontSize = 36;
                textDesc.text = "到达" + levelNum + "关后可以转生!";
                textDesc.horizontalAlignment = TMPro.HorizontalAlignmentOptions.Center;
            }
        }

        /// <summary>
        /// Hides the button and text, plays the closing clip, and defers the deactivation 0.5
        /// seconds so the clip can play.
        /// </summary>
        public override void Close()
        {
            uiACom.GetGameObject("Button").SetActive(false);
            textDesc.text = "";
            animator.Play("JuanzhouToRight1", 0, 0);

            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            timerEvent = GameView.Instance.AddTimerEvent(0.5f, () =>
            {
                // Cleared before the deactivation so a later OnShow or OnDestroy has no spent
                // timer to flag.
                timerEvent = null;
                uiACom.gameObject.SetActive(false);
            });
        }


        protected override void OnDestroy()
        {
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            timerEvent = null;
        }

        private void Button_onekeyUp()
        {
            // The same threshold check as OnShow, done again on click so the popup only opens when
            // rebirth is allowed.
            int.TryParse(DataConfig.GameConfigCategory.Instance.Get(GameConfigType.zhuanshengCondition).pamas, out int levelNum);
            if (PropertyData.PlayerDatas.Instance.battlePro.levelBossNum < levelNum)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "关卡数不足");
                return;
            }
            EventSystem.Instance.CallEvent(EventIdDefine.GuideCheck, 4);
            uiACom.GetGameObject("ImagePopup").SetActive(true);
            // Shows the result of GetSoulCalc in the confirm popup before the player commits.
            uiACom.GetComp<UITextMeshProCus>("TextLeft").text = PropertyData.PlayerDatas.Instance.GetSoulCalc().ToString();
        }

        void OnButtonOK()
        {
            uiACom.GetGameObject("ImagePopup").SetActive(false);
            // The order matters: the player data is rebuilt first, then the game view refreshes
            // from it.
            PropertyData.PlayerDatas.Instance.ReLifeAllData(1);
            GameView.Instance.ResetRefshAllGame();
        }

        void OnButtonAD()
        {
            PanleAdapterComp.Instance.LoadRewardAd(ExCommonStatic.GetGameConfigStrEx(DataConfig.GameConfigCategory.Instance, GameConfigType.zhuanshengSlotId), AdSlotSuccessBack);
        }

        void AdSlotSuccessBack()
        {
            uiACom.GetGameObject("ImagePopup").SetActive(false);
            // Runs only from the reward ad's success callback and passes 3 where the plain path
            // passes 1.
            PropertyData.PlayerDatas.Instance.ReLifeAllData(3);
            GameView.Instance.ResetRefshAllGame();
        }

        void OnButtonCanel()
        {
            uiACom.GetGameObject("ImagePopup").SetActive(false);
        }
    }
}
