/*
 * Panel that lists each SacrificeSummonerConfig in a looping scroll view, showing its race name
 * and how many summoned units of that race the player owns, in red when below costNum. The two
 * buttons choose single or ten mode, stored in isTen. Clicking an item's Button calls
 * LaunchSummoner for that race with a count of 1 or 10, then calls SetCount again to refresh the
 * list. CreateHandle registers each item GameObject in scrollItemDic, and DataHandle reassigns
 * that item's dataIndex, so items are found by GameObject rather than by index.
 */
using HotfixScript.PropertyData;
using System.Collections.Generic;
using DataConfig;
using UIFramework;
using UnityEngine;

namespace HotfixScript.View
{
    class Zhaohuan_Jipin
    {
        AComponent uiAcom;
        ScrollViewLoop scrollViewLoop;
        /// <summary>
        /// Keyed by the item root GameObject passed to CreateHandle; ItemClick reaches the entry
        /// through the clicked button's parent, so Button must be a direct child of that root.
        /// </summary>
        Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        List<SacrificeSummonerConfig> configList;
        ImageCus image_bt1;
        ImageCus image_bt10;
        bool isTen;
        string[] raceDescNames;

        public Zhaohuan_Jipin(AComponent aComponent) {
            uiAcom = aComponent;

            uiAcom.InitComponent();
            uiAcom.SetButtonClickEvent("Button1", OnClick_1);
            uiAcom.SetButtonClickEvent("Button10", OnClick_10);
            image_bt1 = uiAcom.GetGameObject("Button1").GetComponent<ImageCus>();
            image_bt10 = uiAcom.GetGameObject("Button10").GetComponent<ImageCus>();

            configList = new List<SacrificeSummonerConfig>(SacrificeSummonerConfigCategory.Instance.GetAll().Values);
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();

            scrollViewLoop = new ScrollViewLoop(uiAcom.GetComp<ScrollRectCus>("Scroll View"), uiAcom.GetGameObject("Item"),
                CreateHandle, DataHandle);
            raceDescNames = DataConfig.GameConfigCategory.Instance.Get(GameConfigType.raceTypeNameId).pamas.Split(',');
        }

        /// <summary>
        /// Each show resets to single mode and reloads the list.
        /// </summary>
        public void Show() {
            uiAcom.gameObject.SetActive(true);
            OnClick_1();
            scrollViewLoop.SetCount(configList.Count);

        }

        public void Close()
        {
            uiAcom.gameObject.SetActive(false);
        }

        void OnClick_1()
        {
            image_bt1.color = Color.green;
            image_bt10.color = Color.white;
            isTen = false;
        }

        void OnClick_10()
        {
            image_bt1.color = Color.white;
            image_bt10.color = Color.green;
            isTen = true;
        }

        void CreateHandle(int dataIndex, GameObject go) {
            ScrollLoopItemEx scrollLoopItem = new ScrollLoopItemEx(dataIndex, go);
            scrollLoopItem.SetPointerExHandle<PointerClickHandler>("Button", ItemClick);
            scrollItemDic[go] = scrollLoopItem;
        }

        void DataHandle(int dataIndex, GameObject go) {
            var scrollLoopItem = scrollItemDic[go];
            scrollLoopItem.dataIndex = dataIndex;
            var config = configList[dataIndex];
            // config.Id also serves as the race: Id N uses raceDescNames[N-1] and RaceType N, so
            // Ids must start at 1.
            scrollLoopItem.GetComp<UITextMeshProCus>("TextDesc").text = raceDescNames[config.Id - 1];
            int totalNum = PlayerDatas.Instance.GetSummonedNumByRaceType((RaceType)config.Id);
            // Example: costNum 5 with 3 owned shows a red 3.
            if (totalNum < config.costNum)
            {
                scrollLoopItem.GetComp<UITextMeshProCus>("Text_Num").text = "<color=red>"
                    + totalNum.ToString() + "</color>";
            }
            else {
                scrollLoopItem.GetComp<UITextMeshProCus>("Text_Num").text = totalNum.ToString();
            }
        }

        void ItemClick(UnityEngine.EventSystems.PointerEventData pointerEventData) {
            // pointerPress is the pressed Button object, and its parent is the item root stored in
            // scrollItemDic.
            GameObject go = pointerEventData.pointerPress;
            if(go.transform.parent == null) {
                return;
            }
            go = go.transform.parent.gameObject;
            if (scrollItemDic.ContainsKey(go)) {
                var scrollLoopItem = scrollItemDic[go];
                var config = configList[scrollLoopItem.dataIndex];

                PlayerDatas.Instance.LaunchSummoner((RaceType)config.Id, isTen ? 10 : 1);
                scrollViewLoop.SetCount(configList.Count);
            }

        }

    }
}
