/*
 * Shows the player's summoned heroes for one quality tab in a recycling scroll list, sorted by one
 * of three keys. ResetAllSummonerDic fills a per-quality cache from player data. ChangeSubMenu
 * picks one list into summoneds and sorts it, and RefshScrollView hands its count to the loop,
 * whose DataHandle binds rows by index. A quick tap on a row opens the detail window. Holding
 * still for 0.2 s shows a drag tip, and entering the drop image then starts formation editing
 * focused on the held hero. While editing is on, heroes that already have formation data are left
 * out.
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
    class Summoner_Barracks : UICompBase
    {
        private ScrollViewLoop scrollViewLoop;
        /// <summary>
        /// Maps each pooled row GameObject to its wrapper. CreateHandle fills it, and DataHandle,
        /// ItemClick and the press timer read a row's current dataIndex from it.
        /// </summary>
        private Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        private QualityType currQuality;
        /// <summary>
        /// The list shown now. It is the same List object stored in summonedsDic, so sorting or
        /// removing from it also changes the cache.
        /// </summary>
        private List<SummonedPro> summoneds;
        /// <summary>
        /// Cache keyed by each hero's quality value. ResetAllSummonerDic rebuilds it from scratch.
        /// </summary>
        private Dictionary<int, List<SummonedPro>> summonedsDic;
        private ImageCus[] sortImages;
        private int sortType;//0是质量 1是星级 2是攻击力
        private SummonerWinView summonerWinView;
        /// <summary>
        /// Press state: isItemPress runs from pointer down until Update sees mouse up.
        /// itemPressTime is what ItemClick compares against, itemPressPos tells a still hold from a
        /// drag, and currPressId is the hero id sent when the drop image is entered.
        /// </summary>
        private bool isItemPress;
        private float itemPressTime;
        private int currPressId;
        private Vector3 itemPressPos = Vector3.zero;
        /// <summary>
        /// Highlight for the active sort button. The constructor parses it, and the other buttons
        /// are set to white.
        /// </summary>
        private Color sortSelectColo;
        public Summoner_Barracks(AComponent aComponent) : base(aComponent)
        {
            // Registers five sub-menu tabs, which OnClickSubMenu1 to 5 map to the qualities N, R,
            // S, SR and SSR.
            RegsisMenuButton(5);
            summonerWinView = new SummonerWinView(uiACom.GetComp<AComponent>("SummonerWin"));
            uiACom.SetButtonClickEvent("ButtonSort1", OnSortList1);
            uiACom.SetButtonClickEvent("ButtonSort2", OnSortList2);
            uiACom.SetButtonClickEvent("ButtonSort3", OnSortList3);
            // Parsed before the loop below, which paints the first sort button with it to match
            // the default sortType of 0.
            ColorUtility.TryParseHtmlString("#FF5A0D", out sortSelectColo);

            sortImages = new ImageCus[3];
            for(int i = 0; i < sortImages.Length; i++)
            {
                sortImages[i] = uiACom.GetGameObject("ButtonSort" + (i+1)).GetComponent<ImageCus>();
                if (i == 0)
                {
                    sortImages[i].color = sortSelectColo;
                }
            }

            uiACom.SetButtonClickEvent("ButtonRight2", OnOneKeyUpStar);//一键升星
            uiACom.SetButtonClickEvent("ImageSortBt", OnImageSortBt);

            // Entering this image while a hold is shown is what starts formation editing (see
            // OnItemImageDrap).
            uiACom.SetPointerExHandle<PointerEnterHandler>("ImageDrap", OnItemImageDrap);



            uiACom.GetGameObject("drapTips").SetActive(false);

            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            // The loop is given CreateHandle for new pooled rows and DataHandle for binding a row
            // to a data index.
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"), uiACom.GetGameObject("Item"),
                CreateHandle, DataHandle);


            // Hero additions and star changes only recount the current list. They do not rebuild
            // the cache.
            EventSystem.Instance.AddEvent(EventIdDefine.SummonerAddChange, RefshScrollView);
            EventSystem.Instance.AddEvent(EventIdDefine.SummonerStarLevel, RefshScrollView);
            EventSystem.Instance.AddEvent(EventIdDefine.DragUnitChangeFormationEnd, DragUnitChangeFormationEnd);
            EventSystem.Instance.AddEvent(EventIdDefine.OpenFormationEdit, OnOpenEdit);
            EventSystem.Instance.AddEvent(EventIdDefine.CloseFormationEdit, OnCloseEdit);

            
            // SummonerAddChange also has a listener with an int argument. It rebuilds the whole
            // cache, while the listener without an argument only refreshes the count.
            EventSystem.Instance.AddEvent<int>(EventIdDefine.SummonerAddChange, SummonerUpdateChange);
        }



        protected override void OnShow()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.BattleSceneSet, 7);

            // Rebuilds the cache on every show, then selects the first tab, so the list opens on
            // quality N.
            ResetAllSummonerDic();
            OnClickSubMenu1(null);
        }

        protected override void OnClose()
        {
            
        }


        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.SummonerAddChange, RefshScrollView);
            EventSystem.Instance.RemoveEvent(EventIdDefine.SummonerStarLevel, RefshScrollView);
            EventSystem.Instance.RemoveEvent(EventIdDefine.DragUnitChangeFormationEnd, DragUnitChangeFormationEnd);
            EventSystem.Instance.RemoveEvent(EventIdDefine.OpenFormationEdit, OnOpenEdit);
            EventSystem.Instance.RemoveEvent(EventIdDefine.CloseFormationEdit, OnCloseEdit);

            

            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.SummonerAddChange, SummonerUpdateChange);
            EventSystem.Instance.RemoveEvent(EventIdDefine.OneKeyUpStarEvent, OnOneKeyUpStarFinish);

            // Raises CloseFormationEdit so formation editing does not stay open after this panel
            // is destroyed.
            EventSystem.Instance.CallEvent(EventIdDefine.CloseFormationEdit);
        }

        public void Update()
        {
            // Ends a hold on left mouse release. It hides the drag tip, re-enables the scrolling
            // that the press timer froze, and closes formation editing if it is on.
            if (isItemPress && Input.GetMouseButtonUp(0))
            {
                uiACom.GetGameObject("drapTips").SetActive(false);
                uiACom.GetComp<ScrollRectCus>("Scroll View").enabled = true;
                isItemPress = false;
                if (BattleRuntime.Instance.isFormationEditState)
                {
                    EventSystem.Instance.CallEvent(EventIdDefine.CloseFormationEdit);
                }
                
            }
        }

      

        //缓存所有的英雄列表
        private void ResetAllSummonerDic()
        {

            // Heroes are filed by quality, the key ChangeSubMenu looks up as (int)currQuality.
            summonedsDic = new Dictionary<int, List<SummonedPro>>();
            // Only heroes whose configId exists in SummonedConfigCategory are cached, because Sort
            // and DataHandle read that config.
            for (int i = 0; i < PlayerDatas.Instance.battlePro.summoneds.Length; i++)
            {
                var summonedPro = PlayerDatas.Instance.battlePro.summoneds[i];
                if (SummonedConfigCategory.Instance.Contain(summonedPro.configId))
                {
                    // While editing, a hero already placed in the formation is skipped, so only
                    // heroes still free to place are listed.
                    if (!BattleRuntime.Instance.isFormationEditState || //如果没有打开阵型编辑器
                        PlayerDatas.Instance.GetFormationDataBySummonerId(summonedPro.Id) == null) //或者没有上阵数据
                    {
                        if(!summonedsDic.ContainsKey(summonedPro.quality))
                        {
                            summonedsDic.Add(summonedPro.quality, new List<SummonedPro>());
                        }
                        summonedsDic[summonedPro.quality].Add(summonedPro);
                    }
                    
                }
            }
        }

        private void OnOpenEdit()
        {
            // Removes each hero assigned to a formation slot (summonerId above zero) from the
            // current list. That list is the cached one, so this quality's cache loses them too.
            // Other qualities are rebuilt by ChangeSubMenu while editing is on.
            for (int i = 0; i < PlayerDatas.Instance.battlePro.formations.Length; i++)
            {
                var formation = PlayerDatas.Instance.battlePro.formations[i];
                if(formation.summonerId > 0)
                {
                    for (int j = 0; j < summoneds.Count; j++)
                    {
                        if (summoneds[j].Id == formation.summonerId)
                        {
                            summoneds.RemoveAt(j);
                            break;
                        }
                    }
                }
            }

            RefshScrollView();
        }

        private void OnCloseEdit()
        {
            // Rebuilds the cache so heroes removed during editing return, then reapplies the
            // current tab and sort.
            ResetAllSummonerDic();
            ChangeSubMenu(currQuality);
        }

        //刷新可上阵的英雄列表
        private void RefshScrollView()
        {
            
            // summoneds stays null until the first ChangeSubMenu, so events that arrive earlier do
            // nothing.
            if(summoneds != null)
            {
                scrollViewLoop.SetCount(summoneds.Count);
            }
        }

        //拖拽英雄结束
        private void DragUnitChangeFormationEnd()
        {
            // Scrolling was frozen by the press timer. It is turned back on here before the list
            // is rebuilt for the current quality.
            uiACom.GetComp<ScrollRectCus>("Scroll View").enabled = true;

            ChangeSubMenu(currQuality);
        }


        /// <summary>
        /// The click and pointer-down handlers capture the row GameObject rather than an index, so
        /// they stay valid when the loop rebinds the row.
        /// </summary>
        private void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItemEx = new ScrollLoopItemEx(dataIndex, go);
            scrollLoopItemEx.SetButtonClickEvent("Button", () => ItemClick(go));
            scrollLoopItemEx.SetPointerExHandle<PointerDownHandler>("Button", ItemPressClick);

            scrollItemDic[go] = scrollLoopItemEx;
        }

        /// <summary>
        /// Binds a row to summoneds[dataIndex] and stores the index on the wrapper for the click
        /// handlers. The formation marker shows when the hero has formation data. The star sprite
        /// is named by the star level, and the head icon is set only when both the hero config and
        /// its image config exist.
        /// </summary>
        private void DataHandle(int dataIndex, GameObject go)
        {
            var scrollItem = scrollItemDic[go];
            scrollItem.dataIndex = dataIndex;
            SummonedPro summonedPro = summoneds[dataIndex];

            scrollItem.GetComp<ImageCus>("ImageFormat").enabled 
                = PlayerDatas.Instance.GetFormationDataBySummonerId(summonedPro.Id) != null;
            scrollItem.GetComp<ImageCus>("Image_Star").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_BattleView", summonedPro.starLevel.ToString());
            if (SummonedConfigCategory.Instance.Contain(summonedPro.configId)){ 
                int spriteId = SummonedConfigCategory.Instance.Get(summonedPro.configId).animaAssetId;
                if (ImageAnimaConfigCategory.Instance.Contain(spriteId))
                {
                    scrollItem.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", 
                        ImageAnimaConfigCategory.Instance.Get(spriteId).headIcon);
                }
            }
        }

        private void ItemClick(GameObject go)
        {
            
            // Opens the detail window only for a tap. Example: a press at 10.00 s followed by a
            // click at 10.15 s opens the window, but a click at 10.30 s counts as the end of a
            // hold and returns.
            if(Time.time - itemPressTime > 0.2f)
            {
                return;
            }
            
            var item = scrollItemDic[go];
            summonerWinView.Show();
            summonerWinView.SetSummoner(summoneds[item.dataIndex]);
        }

        private void ItemPressClick(PointerEventData pointerEventData)
        {
            if(pointerEventData.pointerEnter == null)
            {
                return;
            }

            // The hit object's parent is taken as the row root. Only hits whose parent is a known
            // pooled row start a hold.
            var go = pointerEventData.pointerEnter.transform.parent.gameObject;
            if (scrollItemDic.ContainsKey(go))
            {
                isItemPress = true;
                itemPressTime = Time.time;
                itemPressPos = Input.mousePosition;


                // After 0.2 s, the hold counts only if the pointer moved less than 1 unit (squared
                // distance below 1) and is still down. The drag tip is then placed over the row,
                // scrolling is frozen, and the hero id is kept for the drop.
                GameView.Instance.AddTimerEvent(0.2f, () =>
                {
                    if((itemPressPos - Input.mousePosition).sqrMagnitude < 1f && isItemPress)
                    {
                        uiACom.GetGameObject("drapTips").SetActive(true);
                        var item = scrollItemDic[go];
                        uiACom.GetGameObject("drapTips").transform.position = item.GetGameObject("Button").transform.position;
                        uiACom.GetComp<ScrollRectCus>("Scroll View").enabled = false;
                        currPressId = summoneds[item.dataIndex].Id;
                    }
                    
                });
                
            }
            
        }

        private void OnItemImageDrap(PointerEventData pointerEventData)
        {
            // Hides the tip, opens formation editing, and asks it to focus the hero recorded by
            // the press timer.
            uiACom.GetGameObject("drapTips").SetActive(false);
            EventSystem.Instance.CallEvent(EventIdDefine.OpenFormationEdit);
            EventSystem.Instance.CallEvent(EventIdDefine.SummonerFormationFocus, currPressId);
        }

        
        protected override void OnClickSubMenu1(PointerEventData pointerClick)
        {
            base.OnClickSubMenu1(pointerClick);
            ChangeSubMenu(QualityType.N);
        }

        protected override void OnClickSubMenu2(PointerEventData pointerClick)
        {
            base.OnClickSubMenu2(pointerClick);
            ChangeSubMenu(QualityType.R);
        }

        protected override void OnClickSubMenu3(PointerEventData pointerClick)
        {
            base.OnClickSubMenu3(pointerClick);
            ChangeSubMenu(QualityType.S);
        }

        protected override void OnClickSubMenu4(PointerEventData pointerClick)
        {
            base.OnClickSubMenu4(pointerClick);
            ChangeSubMenu(QualityType.SR);
        }

        protected override void OnClickSubMenu5(PointerEventData pointerClick)
        {
            base.OnClickSubMenu5(pointerClick);
            ChangeSubMenu(QualityType.SSR);
        }

        //切换不同的英雄质量
        private void ChangeSubMenu(QualityType quality)
        {
            
            // Rebuilds while editing is on, so heroes placed in the formation since the last build
            // drop out of the list.
            if (summonedsDic == null || BattleRuntime.Instance.isFormationEditState)
            {
                ResetAllSummonerDic();
            }

            currQuality = quality;


            // A quality with no heroes gets a fresh empty list, so the scroll is set to zero rows.
            if (summonedsDic.ContainsKey((int)currQuality))
            {
                summoneds = summonedsDic[(int)currQuality];
            }
            else
            {
                summoneds = new List<SummonedPro>();
            }

            if (summoneds.Count > 0)
            {
                summoneds.Sort(Sort);
            }

            RefshScrollView();
        }

        //排序方法
        private int Sort(SummonedPro a, SummonedPro b)
        {
            // r1 and r2 become 1 when the hero has formation data. The branches below scale that
            // flag by 10000 so placed heroes rank ahead.
            int r1 = 0;
            int r2 = 0;

            var formationDataA =  PlayerDatas.Instance.GetFormationDataBySummonerId(a.Id);
            var formationDataB = PlayerDatas.Instance.GetFormationDataBySummonerId(b.Id);
            if(formationDataA != null)
            {
                r1 = 1;
            }
            if(formationDataB != null)
            {
                r2 = 1;
            }

            var aConfig = SummonedConfigCategory.Instance.Get(a.configId);
            var bConfig = SummonedConfigCategory.Instance.Get(b.configId);



            if (sortType == 0)
            {
                // Quality key is flag*10000 + config quality*1000 + star level. Example: a placed
                // quality-2 hero at 3 stars scores 12003, and an unplaced quality-4 hero at 5
                // stars scores 4005, so the placed one comes first.
                r1 = r1 * 10000 + aConfig.quality * 1000 + a.starLevel;
                r2 = r2 * 10000 + bConfig.quality * 1000 + b.starLevel;
            }
            else if(sortType == 1)
            {
                // Star key is flag*10000 + starLevel*10. Example: 4 stars unplaced scores 40.
                r1 = r1 * 10000 + a.starLevel * 10;
                r2 = r2 * 10000 + b.starLevel * 10;
            }
            else
            {
                // Attack key is attackRatio times (1 + starLevel), truncated to int. Example:
                // ratio 2.5 at 3 stars gives 10, or 10010 if placed.
                float rr1 = aConfig.attackRatio * (1 + a.starLevel);
                float rr2 = bConfig.attackRatio * (1 + b.starLevel);

                r1 = r1 * 10000 + (int) rr1;
                r2 = r2 * 10000 + (int) rr2;
                
            }

            // Equal scores fall back to ascending configId. Otherwise the comparison is negated so
            // higher scores come first.
            if(r1 == r2)
            {
                return a.configId.CompareTo(b.configId);
            }

            return r1.CompareTo(r2) * -1;
        }

        private void OnSortList1()
        {
            OnSortImages(0);
        }


        private void OnSortList2()
        {
            OnSortImages(1);
        }

        private void OnSortList3()
        {
            OnSortImages(2);
        }

        private void OnSortImages(int index)
        {
            // Stores the key Sort reads and highlights the chosen button. It then resorts the
            // current list in place and redraws it.
            sortType = index;
            for(int i = 0; i < sortImages.Length; i++)
            {
                if(index == i)
                {
                    sortImages[i].color = sortSelectColo;
                }
                else
                {
                    sortImages[i].color = Color.white;
                }
            }

            if(summoneds.Count > 0)
            {
                summoneds.Sort(Sort);
            }

            RefshScrollView();
        }


        private void OnImageSortBt()
        {
            // Toggles the ImageRight panel each time the sort button is pressed.
            var go = uiACom.GetGameObject("ImageRight");
            if (go.activeInHierarchy)
            {
                go.SetActive(false);
            }
            else
            {
                go.SetActive(true);
            }
        }

        private void OnOneKeyUpStar()
        {
            // This is a one-shot listener that is removed in OnOneKeyUpStarFinish or OnDestroy.
            // Pressing again before success arrives keeps a single one.
            EventSystem.Instance.RemoveEvent(EventIdDefine.OneKeyUpStarEvent, OnOneKeyUpStarFinish);
            EventSystem.Instance.AddEvent(EventIdDefine.OneKeyUpStarEvent, OnOneKeyUpStarFinish);
            // Requests a star-up of all heroes of the current quality. The list is rebuilt when
            // OneKeyUpStarEvent arrives.
            PlayerDatas.Instance.OneKeyUpStarSummoner((int)currQuality);
        }

        private void OnOneKeyUpStarFinish()
        {
            // Removes itself first so each request refreshes only once, then rebuilds the cache
            // and the current tab.
            EventSystem.Instance.RemoveEvent(EventIdDefine.OneKeyUpStarEvent, OnOneKeyUpStarFinish);
            ResetAllSummonerDic();
            ChangeSubMenu(currQuality);
        }

        private void SummonerUpdateChange(int id)
        {
            ResetAllSummonerDic();
            ChangeSubMenu(currQuality);

        }

    }
}
