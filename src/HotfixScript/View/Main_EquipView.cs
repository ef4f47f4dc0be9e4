/*
 * Lists the battle bag's equipment in a recycling scroll view, one equipment type per tab. OnShow
 * groups every bag entry whose config id exists in EquipConfigCategory into equipDic by the
 * config's equipType, then opens the first tab. Each tab handler passes a type to ChangeSubMenu,
 * which points equipPros at that group and resets the scroll count. The scroll view calls
 * CreateHandle to wrap an item GameObject and DataHandle to bind it to a data index. DataHandle
 * reads equipPros, so a tab must be chosen before any item is bound.
 */
using HotfixScript.PropertyData;
using System;
using System.Collections.Generic;
using DataConfig;
using UnityEngine;
using UnityEngine.EventSystems;
using UIFramework;
using TMPro;

namespace HotfixScript.View
{
    class Main_EquipView : UICompBase
    {
        ScrollViewLoop scrollViewLoop;
        /// <summary>
        /// Maps each item GameObject given to CreateHandle to its wrapper, so DataHandle can find
        /// that wrapper again when the same GameObject is bound to other data.
        /// </summary>
        Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        List<EquipPro> equipPros;
        /// <summary>
        /// Bag equipment grouped by equipType and rebuilt on every OnShow; a type with no equipment
        /// has no key at all, not an empty list.
        /// </summary>
        Dictionary<int, List<EquipPro>> equipDic;
        int equipType = 0;
        public Main_EquipView(AComponent aComponent):base(aComponent)
        {
            RegsisMenuButton(4);
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            // DataHandle indexes scrollItemDic without a check, so CreateHandle must have run for
            // a GameObject before DataHandle gets it, or the lookup throws KeyNotFoundException.
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"), uiACom.GetGameObject("Item"),CreateHandle,DataHandle);
        }

        protected override void OnShow()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.ToolbarChangeItem, 3);
            equipDic = new Dictionary<int, List<EquipPro>>();

            for (int i = 0; i < PlayerDatas.Instance.battleBag.equips.Length; i++)
            {
                EquipPro equipPro = PlayerDatas.Instance.battleBag.equips[i];
                // Entries whose configId is unknown to EquipConfigCategory are skipped, so they
                // never appear under any tab.
                if (EquipConfigCategory.Instance.Contain(equipPro.configId))
                {
                    EquipConfig equipConfig = EquipConfigCategory.Instance.Get(equipPro.configId);
                    if (!equipDic.ContainsKey(equipConfig.equipType))
                    {
                        equipDic.Add(equipConfig.equipType, new List<EquipPro>());
                    }
                    equipDic[equipConfig.equipType].Add(equipPro);
                }
            }

            // Every show starts on the Clothes tab, with no pointer data passed.
            OnClickSubMenu1(null);
        }

        void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItemEx = new ScrollLoopItemEx(dataIndex, go);
            // The handlers capture the GameObject, not dataIndex, because DataHandle later rebinds
            // the same GameObject to other indexes.
            scrollLoopItemEx.SetButtonClickEvent("ButtonUpLevel", () => { ItemClickUpLevel(go); });
            scrollLoopItemEx.SetButtonClickEvent("ButtonDesc", () => { ItemClickDesc(go); });
            // The indexer overwrites an earlier wrapper for the same GameObject instead of
            // throwing on a duplicate key.
            scrollItemDic[go] = scrollLoopItemEx;
        }

        void DataHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItemEx = scrollItemDic[go];
            // Kept current because one GameObject can show a different entry after each rebind.
            scrollLoopItemEx.dataIndex = dataIndex;
            EquipPro equipPro = equipPros[dataIndex];
            // Get is not guarded here; this holds only because OnShow grouped just those entries
            // whose config id exists.
            EquipConfig equipConfig = EquipConfigCategory.Instance.Get(equipPro.configId);
            scrollLoopItemEx.GetComp<UITextMeshProCus>("TextName").text = equipConfig.name;
            scrollLoopItemEx.GetComp<UITextMeshProCus>("TextDesc").text = equipConfig.desc;
            scrollLoopItemEx.GetComp<UITextMeshProCus>("TextLevel").text = equipPro.level.ToString();
            scrollLoopItemEx.GetComp<ImageCus>("Image_icon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", equipConfig.icon);
        }

        void ItemClickUpLevel(GameObject go)
        {
            
        }

        void ItemClickDesc(GameObject go)
        {
           
        }

        protected override void OnClickSubMenu1(PointerEventData pointerClick)
        {
            base.OnClickSubMenu1(pointerClick);
            ChangeSubMenu((int)EquipTypeEnum.Clothes);
        }

        protected override void OnClickSubMenu2(PointerEventData pointerClick)
        {
            base.OnClickSubMenu2(pointerClick);
            ChangeSubMenu((int)EquipTypeEnum.Hemet);
        }

        protected override void OnClickSubMenu3(PointerEventData pointerClick)
        {
            base.OnClickSubMenu3(pointerClick);
            ChangeSubMenu((int)EquipTypeEnum.Ring);
        }

        protected override void OnClickSubMenu4(PointerEventData pointerClick)
        {
            base.OnClickSubMenu4(pointerClick);
            ChangeSubMenu((int)EquipTypeEnum.Bracelet);
        }

        void ChangeSubMenu(int equipType)
        {
            this.equipType = equipType;

            // A type with no group gets an empty list, so SetCount(0) empties the view instead of
            // leaving the previous tab's items.
            if (equipDic.ContainsKey(equipType))
            {
                equipPros = equipDic[equipType];
            }
            else
            {
                equipPros = new List<EquipPro>();
            }

            RefshScrollView();
        }

        void RefshScrollView()
        {
            scrollViewLoop.SetCount(equipPros.Count);
        }
    }
}
