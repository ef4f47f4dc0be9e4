/*
 * Shows the player's treasures in a recycling scroll list with a level-up button on each row. The
 * ScrollViewLoop calls CreateHandle once per pooled row object and DataHandle whenever a row is
 * bound to a data index. scrollItemDic links the two by row GameObject, so CreateHandle must have
 * run for an object before DataHandle or a click can reach it. OnShow and a successful upgrade
 * both reset the list count, which rebinds the visible rows from PlayerDatas.
 */
using System.Collections.Generic;
using DataConfig;
using HotfixScript;
using HotfixScript.PropertyData;
using UIEventType;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotfixScript.View
{
    internal class Bag_baokuView : UICompBase
    {
        /// <summary>
        /// Keyed by the pooled row object. Each rebind rewrites the stored dataIndex, so a click
        /// reads the treasure the row shows at that moment.
        /// </summary>
        private Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        private ScrollViewLoop scrollViewLoop;

        public Bag_baokuView(AComponent aComponent) : base(aComponent)
        {
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"),
                uiACom.GetGameObject("Item"),
                CreateHandle, DataHandle);
        }

        private void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItemEx = new ScrollLoopItemEx(dataIndex, go);
            // The closure captures the row object, not a data index, so a reused row upgrades
            // whichever treasure it was last bound to.
            scrollLoopItemEx.SetButtonClickEvent("Button", () => { ItemClick(go); });
            scrollItemDic[go] = scrollLoopItemEx;
        }

        private void DataHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollLoopItemEx = scrollItemDic[go];
            scrollLoopItemEx.dataIndex = dataIndex;
            TreasurePro treasurePro =
                PlayerDatas.Instance.treasureBag.treasures[scrollLoopItemEx.dataIndex];
            // If a treasure's configId is not in the table, the row's texts and icon stay as an
            // earlier binding left them.
            if (TreasureConfigCategory.Instance.Contain(treasurePro.configId))
            {
                TreasureConfig treasureConfig = TreasureConfigCategory.Instance.Get(treasurePro.configId);
                scrollLoopItemEx.GetComp<UITextMeshProCus>("TextName").text = treasureConfig.name;
                scrollLoopItemEx.GetComp<UITextMeshProCus>("TextLevel").text = "Lv." + treasurePro.level;
                scrollLoopItemEx.GetComp<UITextMeshProCus>("TextDesc").text =
                    treasureConfig.desc1 + "    " + treasureConfig.desc2;
                scrollLoopItemEx.GetComp<ImageCus>("ImageIcon").sprite =
                    AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", treasureConfig.icon);
                // A next level counts only when nextLvId is positive and present in the table.
                // Otherwise the row hides the button and shows the max-level text.
                if (treasureConfig.nextLvId > 0 && TreasureConfigCategory.Instance.Contain(treasureConfig.nextLvId))
                {
                    scrollLoopItemEx.GetGameObject("Button").SetActive(true);
                    scrollLoopItemEx.GetGameObject("TextMax").gameObject.SetActive(false);
                    scrollLoopItemEx.GetComp<UITextMeshProCus>("TextMax").text = "";
                    scrollLoopItemEx.GetComp<UITextMeshProCus>("TextCost").text = treasureConfig.nextLvCost.ToString();
                }
                else
                {
                    scrollLoopItemEx.GetGameObject("Button").SetActive(false);
                    scrollLoopItemEx.GetGameObject("TextMax").gameObject.SetActive(true);
                    scrollLoopItemEx.GetComp<UITextMeshProCus>("TextMax").text = "已满级";
                }
            }
        }

        private void ItemClick(GameObject go)
        {
            ScrollLoopItemEx scrollLoopItemEx = scrollItemDic[go];
            TreasurePro treasurePro =
                PlayerDatas.Instance.treasureBag.treasures[scrollLoopItemEx.dataIndex];
            // The list is refreshed only when the upgrade reports success; a refused upgrade
            // leaves the rows as they are.
            if (PlayerDatas.Instance.UpLevelTreasure(treasurePro.configId))
            {
                scrollViewLoop.SetCount(PlayerDatas.Instance.treasureBag.treasures.Length);
            }
        }

        protected override void OnShow()
        {
            // With no treasure array the count is not set, so the list keeps whatever it last
            // showed.
            if (PlayerDatas.Instance.treasureBag.treasures != null)
            {
                scrollViewLoop.SetCount(PlayerDatas.Instance.treasureBag.treasures.Length);
            }
        }
    }
}
