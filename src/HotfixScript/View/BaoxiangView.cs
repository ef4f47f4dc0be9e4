/*
 * Shows three ad-reward chests, each with a cooldown, and pays out a chest's rewards after its ad
 * finishes. A chest button first checks that chest's cooldown in chestAwardPro.cds against the
 * player's running seconds. If the chest is ready, the button fills chestWin from
 * ShopAdChestConfig entry 1, 2 or 3. It also stores the chosen slot in index and the config in
 * chestConfig. The ad button and its success callback read those two fields, so a chest must be
 * picked before an ad is watched. TimerCD refreshes the three countdown labels once a second
 * through a self-rescheduling timer, which OnDestroy stops.
 */
using System;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using DataConfig;
using HUnityFrame;

namespace HotfixScript.View
{
    class BaoxiangView : UICompBase
    {
        /// <summary>
        /// Detail popup shared by all three chests; it starts hidden and the chest buttons fill and
        /// show it.
        /// </summary>
        AComponent chestWin;

        /// <summary>
        /// Per-chest cooldown end times, held in PlayerDatas, in the same seconds as
        /// playerPro.totalSeco; slot 0, 1 and 2 match the three chest buttons.
        /// </summary>
        ChestAwardPro chestAwardPro;
        /// <summary>
        /// Config of the chest last opened in the popup, read later by the ad request and the
        /// reward payout.
        /// </summary>
        ShopAdChestConfig chestConfig;

        /// <summary>
        /// The one pending countdown refresh, kept so it can be flagged closed on re-show or
        /// destroy.
        /// </summary>
        TimerEvent timerEvent;
        public BaoxiangView(AComponent aComponent) : base(aComponent)
        {
            uiACom.SetButtonClickEvent("baoxiang1", OnClickBaoxiang1);
            uiACom.SetButtonClickEvent("baoxiang2", OnClickBaoxiang2);
            uiACom.SetButtonClickEvent("baoxiang3", OnClickBaoxiang3);

            chestWin = uiACom.GetComp<AComponent>("chestWin");
            chestWin.InitComponent();

            // A click on the mask behind the popup closes it without watching an ad.
            chestWin.SetPointerExHandle<PointerClickHandler>("ImageMask", OnPointerClick);
            chestWin.SetButtonClickEvent("Button", OnLookGuanggao);

            chestWin.gameObject.SetActive(false);

            chestAwardPro = PlayerDatas.Instance.chestAwardPro;
        }

        protected override void OnShow()
        {
            TimerCD();
        }

        protected override void OnDestroy()
        {
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            timerEvent = null;
        }

        /// <summary>
        /// Slot of the chest last opened, shared with AdSlotSuccessBack so the payout starts the
        /// right chest's cooldown.
        /// </summary>
        int index = 0;
        void OnClickBaoxiang1()
        {
            index = 0;
            // A chest is locked only while its stored end time is positive and still ahead of the
            // current seconds; 0 means it has never been opened.
            if (chestAwardPro.cds[index] > 0 && chestAwardPro.cds[index] > PlayerDatas.Instance.playerPro.totalSeco)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这不可以急的哦，耐心等待吧!");
                return;
            }
            chestWin.gameObject.SetActive(true);
            chestWin.GetComp<UITextMeshProCus>("TextChestName").text = "小型视频宝箱";
            chestWin.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Baoxiang", "木箱开");

            chestConfig = ShopAdChestConfigCategory.Instance.Get(1);
            chestWin.GetComp<UITextMeshProCus>("TextMoney").text = chestConfig.awardMoney.ToString();
            {
                // The gold preview is goldRatio percent of the level's gold value; for example,
                // goldRatio 50 passes 0.5. AdSlotSuccessBack computes the amount again at payout
                // time instead of reusing this value.
                var gold = BattleRuntime.Instance.levelRuntime.addLevelGold.CalcMaxValueRatio(chestConfig.goldRatio * 0.01f);
                chestWin.GetComp<UITextMeshProCus>("TextGold").text = gold.ToNumberString();
                chestWin.GetComp<UITextMeshProCus>("TextSoul").text = chestConfig.soulNum.ToString();
                chestWin.GetComp<UITextMeshProCus>("TextSumoner").text = "随机召唤物：" + chestConfig.summonerNum + "个";
            }
        }

        void OnClickBaoxiang2()
        {
            index = 1;
            if (chestAwardPro.cds[index] > 0 && chestAwardPro.cds[index] > PlayerDatas.Instance.playerPro.totalSeco)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这不可以急的哦，耐心等待吧!");
                return;
            }
            chestWin.gameObject.SetActive(true);

            chestWin.GetComp<UITextMeshProCus>("TextChestName").text = "中型视频宝箱";
            chestWin.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Baoxiang", "银箱开");

            chestConfig = ShopAdChestConfigCategory.Instance.Get(2);
            chestWin.GetComp<UITextMeshProCus>("TextMoney").text = chestConfig.awardMoney.ToString();
            {
                var gold = BattleRuntime.Instance.levelRuntime.addLevelGold.CalcMaxValueRatio(chestConfig.goldRatio * 0.01f);
                chestWin.GetComp<UITextMeshProCus>("TextGold").text = gold.ToNumberString();
                chestWin.GetComp<UITextMeshProCus>("TextSoul").text = chestConfig.soulNum.ToString();
                chestWin.GetComp<UITextMeshProCus>("TextSumoner").text = "随机召唤物：" + chestConfig.summonerNum + "个";
            }
        }

        void OnClickBaoxiang3()
        {
            index = 2;
            if (chestAwardPro.cds[index] > 0 && chestAwardPro.cds[index] > PlayerDatas.Instance.playerPro.totalSeco)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "这不可以急的哦，耐心等待吧!");
                return;
            }
            chestWin.gameObject.SetActive(true);

            chestWin.GetComp<UITextMeshProCus>("TextChestName").text = "大型视频宝箱";
            chestWin.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Baoxiang", "金箱开");

            chestConfig = ShopAdChestConfigCategory.Instance.Get(3);
            chestWin.GetComp<UITextMeshProCus>("TextMoney").text = chestConfig.awardMoney.ToString();
            {
                var gold = BattleRuntime.Instance.levelRuntime.addLevelGold.CalcMaxValueRatio(chestConfig.goldRatio * 0.01f);
                chestWin.GetComp<UITextMeshProCus>("TextGold").text = gold.ToNumberString();
                chestWin.GetComp<UITextMeshProCus>("TextSoul").text = chestConfig.soulNum.ToString();
                chestWin.GetComp<UITextMeshProCus>("TextSumoner").text = "随机召唤物：" + chestConfig.summonerNum + "个";
            }
        }

        /// <summary>
        /// Tapping the mask closes the popup without any reward.
        /// </summary>
        void OnPointerClick(PointerEventData eventData)
        {
            chestWin.gameObject.SetActive(false);
        }

        void OnLookGuanggao()
        {
            // The reward callback runs only through the ad component, so all payout code sits in
            // AdSlotSuccessBack.
            PanleAdapterComp.Instance.LoadRewardAd(chestConfig.adSlotId, AdSlotSuccessBack);
        }

        void AdSlotSuccessBack()
        {
            // Paid out with the chest config and slot stored when the popup was opened.
            chestWin.gameObject.SetActive(false);
            #region
            //倒计时
            chestAwardPro.cds[index] = PlayerDatas.Instance.playerPro.totalSeco + chestConfig.cdMin * 60;
            //金币
            PlayerDatas.Instance.AddMoney(chestConfig.awardMoney);
            // Recomputed at payout from the current level's gold, with the same percentage as the
            // preview.
            PlayerDatas.Instance.Gold += BattleRuntime.Instance.levelRuntime.addLevelGold.CalcMaxValueRatio(chestConfig.goldRatio * 0.01f);
            EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
            //魂石
            PlayerDatas.Instance.AddSoul(chestConfig.soulNum);

            //召唤物
            List<SummonedConfig> summonedConfigs = new List<SummonedConfig>(DataConfig.SummonedConfigCategory.Instance.GetAll().Values);
            // Draws summonerNum configs at random with repeats, one unit each; Next(0, Count)
            // gives an index from 0 to Count-1. With summonerNum 0 nothing is added, but the
            // change event below still fires.
            for (int i = 0; i < chestConfig.summonerNum; i++)
            {
                SummonedConfig config = summonedConfigs[RandomHelper.random.Next(0, summonedConfigs.Count)];
                PlayerDatas.Instance.AddSummonerd(config.Id, 1, 0);
            }
            EventSystem.Instance.CallEvent(EventIdDefine.SummonerAddChange, 0);

            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "宝箱获取成功");
            #endregion
        }

        /// <summary>
        /// Flags the previous timer closed, rewrites the TextCD1 to TextCD3 labels, then schedules
        /// itself again in one second. Each call thus leaves a single pending event in timerEvent.
        /// </summary>
        void TimerCD()
        {
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            for (int i = 0; i < chestAwardPro.cds.Length; i++)
            {
                if (chestAwardPro.cds[i] > 0 && chestAwardPro.cds[i] > PlayerDatas.Instance.playerPro.totalSeco)
                {
                    // The label shows the seconds left. For example, a chest opened at totalSeco
                    // 1000 with cdMin 30 stores 1000 + 1800 = 2800, so at 1100 it shows 1700
                    // seconds.
                    uiACom.GetComp<UITextMeshProCus>("TextCD" + (i + 1)).text = ExCommonStatic.GetTimeDescBySeco(chestAwardPro.cds[i] - PlayerDatas.Instance.playerPro.totalSeco);
                }
                else
                {
                    // A ready chest shows an empty label rather than zero.
                    uiACom.GetComp<UITextMeshProCus>("TextCD" + (i + 1)).text = "";
                }
            }
            timerEvent = GameView.Instance.AddTimerEvent(1f, TimerCD);
        }
    }
}
