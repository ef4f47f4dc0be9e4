/*
 * Shows the player's buffs in a recycled scroll list and refreshes each visible item's remaining
 * time about once per second. The constructor builds the ScrollViewLoop with two callbacks.
 * CreateHandle wraps each new item GameObject and records it in scrollItemDic. DataHandle binds a
 * recycled item to a buff index and sets its name from BuffConfig. OnShow runs on show and again
 * on every BuffChangeEvent, resizing the list to the buff count. Update reads the same dictionary
 * to rewrite the countdown text of every item it holds.
 */
using System.Collections.Generic;
using DataConfig;
using HotfixScript.PropertyData;
using UIFramework;
using UnityEngine;
using UnityEngine.Events;

namespace HotfixScript.View
{
    class Battle_BuffView : UICompBase
    {
        public Battle_BuffView(AComponent aComponent) : base(aComponent)
        {
            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"),
                uiACom.GetGameObject("Item"), CreateHandle, DataHandle);
            // Re-shows the list whenever BuffChangeEvent fires; OnDestroy unregisters a new Event
            // wrapping the same method.
            EventSystem.Instance.AddEvent(EventIdDefine.BuffChangeEvent, new Event(OnShow));
        }
        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.BuffChangeEvent, new Event(OnShow));
        }

        protected override void OnShow()
        {
            if (PlayerDatas.Instance.buffBag.buffPros.Length > 0)
            {
                // With at least one buff present, index 0 is announced as the clicked item before
                // the list is resized.
                EventSystem.Instance.CallEvent<int>(EventIdDefine.ClickBattleBuffListItem, 0);
            }
            scrollViewLoop.SetCount(PlayerDatas.Instance.buffBag.buffPros.Length);
        }

        ScrollViewLoop scrollViewLoop;

        Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;

        /// <summary>
        /// Seconds gathered from Time.deltaTime since the last countdown refresh.
        /// </summary>
        float timer;
        public void Update()
        {
            // Strictly greater than 1, so at 60 fps (deltaTime about 0.0167) a refresh happens
            // roughly every 61 frames.
            if (timer > 1)
            {
                timer = 0;
                if (PlayerDatas.Instance.buffBag.buffPros != null && PlayerDatas.Instance.buffBag.buffPros.Length > 0 )
                {
                    foreach (KeyValuePair<GameObject, ScrollLoopItemEx> item in scrollItemDic)
                    {
                        // A pooled item can still hold an index from a longer earlier list, so
                        // out-of-range indexes are skipped.
                        if (item.Value.dataIndex < PlayerDatas.Instance.buffBag.buffPros.Length)
                        {
                            BuffPro buffPro = PlayerDatas.Instance.buffBag.buffPros[item.Value.dataIndex];
                            // Milliseconds become whole seconds, e.g. lifeMilliTime 12345 gives
                            // 12.345, formatted "f0" as "12".
                            item.Value.GetComp<UITextMeshProCus>("TextCD").text = (buffPro.lifeMilliTime * 0.001f).ToString("f0") + "秒"; 
                        }
                    }
                }
            }
            timer += Time.deltaTime;
        }
        void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollItem = new ScrollLoopItemEx(dataIndex, go);
            scrollItem.SetButtonClickEvent("Button", () => ItemClick(go));
            // The indexer overwrites, so a GameObject passed twice keeps only its newest wrapper.
            scrollItemDic[go] = scrollItem;
        }

        void DataHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scrollItem = scrollItemDic[go];
            // Stored so Update knows which buff this recycled item now shows.
            scrollItem.dataIndex = dataIndex;
            BuffPro buffPro = PlayerDatas.Instance.buffBag.buffPros[dataIndex];
            BuffConfig buffConfig = BuffConfigCategory.Instance.Get(buffPro.configId);
            scrollItem.GetComp<UITextMeshProCus>("TextName").text = buffConfig.name;
        }
        void ItemClick(GameObject go)
        {
            ScrollLoopItemEx scrollItem = scrollItemDic[go];
        }
    }
}
