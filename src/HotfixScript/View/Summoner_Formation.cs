/*
 * Lists every formation config in a recycling scroll view and lets the player level one up by a
 * chosen step. The constructor copies all configs into formatConfigs once. DataHandle fills each
 * row from the config and the player's formation data: a row without data shows base attack and
 * unlock state, and a row with data shows level, attack and the assigned hero's head. Sub-menu
 * tabs 1 to 4 set currUpCount to 999, 100, 10 or 1. Every step change, upgrade or battle-level
 * change redraws all rows through SetCount.
 */
using DataConfig;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using System;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotfixScript.View
{
    class Summoner_Formation : UICompBase
    {
        private ScrollViewLoop scrollViewLoop;
        private Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        /// <summary>
        /// Copied once from FormatConfigCategory, in the order GetAll().Values returns. Row index N
        /// shows formatConfigs[N].
        /// </summary>
        private List<FormatConfig> formatConfigs;
        /// <summary>
        /// 当前一次升多少级
        /// </summary>
        private int currUpCount = 1;
        public Summoner_Formation(AComponent aComponent) : base(aComponent)
        {
            formatConfigs = new List<FormatConfig>(FormatConfigCategory.Instance.GetAll().Values);
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"), uiACom.GetGameObject("Item"),
                CreateHandle, DataHandle);

            RegsisMenuButton(4);

            // Called after the scroll loop exists because it calls SetCount. It selects a step of
            // 1 as the default.
            OnClickSubMenu4(null);

            // Unlock text depends on CurrLevelId, so a battle-level change redraws the rows.
            EventSystem.Instance.AddEvent(EventIdDefine.BattleLevelChange, OnBattleLevelChange);
        }

        private void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItemEx = new ScrollLoopItemEx(dataIndex, go);
            scrollLoopItemEx.SetButtonClickEvent("Button", () => ItemClick(go));
            // ButtonFormation only shows the formation in the battle view and does not upgrade it.
            scrollLoopItemEx.SetButtonClickEvent("ButtonFormation", () => OnButtonFormation(go));
            scrollItemDic[go] = scrollLoopItemEx;
        }

        private void DataHandle(int dataIndex, GameObject go)
        {
            var scrollItem = scrollItemDic[go];
            scrollItem.dataIndex = dataIndex;
            var formatConfig = formatConfigs[dataIndex];

            var pro = PlayerDatas.Instance.GetFormationDataPro(formatConfig.Id);

            // Both markers are hidden first because rows are recycled and would otherwise keep the
            // previous config's state.
            scrollItem.GetGameObject("ImageRedPoint").SetActive(false);
            scrollItem.GetGameObject("ImageIcon").SetActive(false);

            // With no formation data, the row shows the config's base attack and either an
            // unlockable marker or the level needed.
            if (pro == null)
            {
                scrollItem.GetComp<UITextMeshProCus>("TextDesc").text = "攻击力："
                    + new NumberSuperValue(formatConfig.attackUnitType, formatConfig.attackValue).ToNumberString();
                
                // Example: unLockLevel 20 with CurrLevelId 15 shows "20关可解锁". At CurrLevelId 20,
                // the red point and unlockable text show instead.
                if(PlayerDatas.Instance.CurrLevelId >= formatConfig.unLockLevel)
                {
                    scrollItem.GetGameObject("ImageRedPoint").SetActive(true);
                    scrollItem.GetComp<UITextMeshProCus>("TextLevel").text = "可解锁阵形";
                }
                else
                {
                    scrollItem.GetComp<UITextMeshProCus>("TextLevel").text =
                        formatConfig.unLockLevel.ToString() + "关可解锁";
                }
                
            }
            else
            {
                scrollItem.GetGameObject("ImageIcon").SetActive(true);
                // The player's own formation shows the player head, and its description becomes a
                // red note instead of attack.
                if(formatConfig.Id == PlayerDatas.Instance.PlayerFormationId)
                {
                    scrollItem.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", "Icon_Head_player");
                }
                else
                {
                    // For other formations, the icon is hidden again if the hero, its config or
                    // its image config is missing.
                    var summoner = PlayerDatas.Instance.GetSummoned(pro.summonerId);
                    if (summoner != null)
                    {
                        if (SummonedConfigCategory.Instance.Contain(summoner.configId))
                        {
                            int spriteId = SummonedConfigCategory.Instance.Get(summoner.configId).animaAssetId;
                            if (ImageAnimaConfigCategory.Instance.Contain(spriteId))
                            {
                                scrollItem.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon",
                                    ImageAnimaConfigCategory.Instance.Get(spriteId).headIcon);
                            }
                            else
                            {
                                scrollItem.GetGameObject("ImageIcon").SetActive(false);
                            }
                        }
                        else
                        {
                            scrollItem.GetGameObject("ImageIcon").SetActive(false);
                        }
                    }
                    else
                    {
                        scrollItem.GetGameObject("ImageIcon").SetActive(false);
                    }
                }

                scrollItem.GetComp<UITextMeshProCus>("TextLevel").text = "Lv." + pro.level;

                if (formatConfig.Id == PlayerDatas.Instance.PlayerFormationId)
                {
                    scrollItem.GetComp<UITextMeshProCus>("TextDesc").text = "<color=red>召唤师不受召唤阵加成</color>";
                }
                else
                {
                    scrollItem.GetComp<UITextMeshProCus>("TextDesc").text = "攻击力：" + new NumberSuperValue(pro.attackNumber).ToNumberString();
                }
                    
            }

            scrollItem.GetComp<UITextMeshProCus>("TextName").text = formatConfig.name;
            // Cost covers currUpCount levels, so switching the step tab changes every row's cost
            // text.
            scrollItem.GetComp<UITextMeshProCus>("TextCost").text = PlayerDatas.Instance.GetFormatUpLevelCostNumber(formatConfig.Id, currUpCount).ToNumberString();

            
        }

        private void ItemClick(GameObject go)
        {
           
            var item = scrollItemDic[go];
            var formatConfig = formatConfigs[item.dataIndex];

            // Upgrades by currUpCount levels, then redraws all rows so levels and costs update.
            PlayerDatas.Instance.FormatUpLevel(formatConfig.Id, currUpCount);

            scrollViewLoop.SetCount(formatConfigs.Count);
        }

        private void OnButtonFormation(GameObject go)
        {
            var item = scrollItemDic[go];
            var formatConfig = formatConfigs[item.dataIndex];

            GameView.Instance.battleEntityView.BigShowwFormation(formatConfig.Id);
        }

        protected override void OnShow()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.BattleSceneSet, 6);
            scrollViewLoop.SetCount(formatConfigs.Count);
            
        }

        private void OnBattleLevelChange()
        {
            // If uiACom is gone, the listener removes itself and skips the redraw.
            if(uiACom == null)
            {
                EventSystem.Instance.RemoveEvent(EventIdDefine.BattleLevelChange, OnBattleLevelChange);
                return;
            }
            scrollViewLoop.SetCount(formatConfigs.Count);
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.BattleLevelChange, OnBattleLevelChange);
        }

        //一键升级
        protected override void OnClickSubMenu1(PointerEventData pointerClick)
        {
            base.OnClickSubMenu1(pointerClick);
            // 999 is the step used for one-key upgrade.
            currUpCount = 999;
            scrollViewLoop.SetCount(formatConfigs.Count);
        }

        //100级
        protected override void OnClickSubMenu2(PointerEventData pointerClick)
        {
            base.OnClickSubMenu2(pointerClick);
            currUpCount = 100;
            scrollViewLoop.SetCount(formatConfigs.Count);
        }

        protected override void OnClickSubMenu3(PointerEventData pointerClick)
        {
            base.OnClickSubMenu3(pointerClick);
            currUpCount = 10;
            scrollViewLoop.SetCount(formatConfigs.Count);
        }

        protected override void OnClickSubMenu4(PointerEventData pointerClick)
        {
            base.OnClickSubMenu4(pointerClick);
            currUpCount = 1;
            scrollViewLoop.SetCount(formatConfigs.Count);
        }
    }
}
