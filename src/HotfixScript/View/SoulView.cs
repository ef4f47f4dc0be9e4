/*
 * Runs the soul shop tab, which has eight paid summoner slots filled from the player's soul-shop
 * data, a countdown to the automatic restock, and a paid forced restock. Slot i (0-based) reads
 * soulItems[i] for its summoner and ShopAdSoulConfig id i + 1 for its price. Clicking a slot
 * records its index and opens SoulShopSummonerWin; that window's buy button calls back into
 * ItemBack, which checks the price, charges and grants the summoner. A one-second timer re-armed
 * by TimerCD keeps the countdown text current and restocks once the stored refresh time has
 * passed.
 */
using DataConfig;
using HotfixScript.PropertyData;
using UIFramework;
using UnityEngine;

namespace HotfixScript.View
{
    /// <summary>
    /// 灵魂商店
    /// </summary>
    class SoulView:UICompBase
    {
        /// <summary>
        /// OnItemButton sets this and ItemBack reads it; it keeps the last clicked slot until
        /// another slot is clicked.
        /// </summary>
        private int currSelectIndex;//当前选中的灵魂位置

        /// <summary>
        /// This is the pending one-second tick; it is marked closed before a new one is scheduled
        /// and again on destroy.
        /// </summary>
        private TimerEvent timerEvent;

        /// <summary>
        /// 强制刷新需要消耗的钻石数量
        /// </summary>
        private int forceRefshZhuanshi;
        /// <summary>
        /// 额外召唤师详情窗口
        /// </summary>
        SoulShopSummonerWin soulShopSummonerWin;

        public SoulView(AComponent aComponent) : base(aComponent)
        {
            // Initializes the eight slot components Item_1 to Item_8; the component names are
            // 1-based, while the indexes passed to OnItemButton are 0-based.
            for (int i = 0; i < 8; i++)
            {
                uiACom.GetComp<AComponent>("Item_" + (i + 1)).InitComponent();
            }
            uiACom.GetComp<AComponent>("Item_1").SetButtonClickEvent("Button",()=>{OnItemButton(0);});
            uiACom.GetComp<AComponent>("Item_2").SetButtonClickEvent("Button",()=>{OnItemButton(1);});
            uiACom.GetComp<AComponent>("Item_3").SetButtonClickEvent("Button",()=>{OnItemButton(2);});
            uiACom.GetComp<AComponent>("Item_4").SetButtonClickEvent("Button",()=>{OnItemButton(3);});
            uiACom.GetComp<AComponent>("Item_5").SetButtonClickEvent("Button",()=>{OnItemButton(4);});
            uiACom.GetComp<AComponent>("Item_6").SetButtonClickEvent("Button",()=>{OnItemButton(5);});
            uiACom.GetComp<AComponent>("Item_7").SetButtonClickEvent("Button",()=>{OnItemButton(6);});
            uiACom.GetComp<AComponent>("Item_8").SetButtonClickEvent("Button",()=>{OnItemButton(7);});
            uiACom.SetButtonClickEvent("Button", OnButton);

            soulShopSummonerWin = new SoulShopSummonerWin(uiACom.GetComp<AComponent>("SummonerWin"));
            soulShopSummonerWin.Close();
            
            // The cost is read once here, and int.TryParse leaves it at 0 when the config text is
            // not a number.
            int.TryParse(ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.soulShopForceRefshMoney), out forceRefshZhuanshi);

            EventSystem.Instance.AddEvent(EventIdDefine.SoulGoldUpdate, new Event(RefshMoney));
        }
        protected override void OnDestroy()
        {
            // Marks the running tick closed and drops the reference before unsubscribing from the
            // balance event.
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            timerEvent = null;
            EventSystem.Instance.RemoveEvent(EventIdDefine.SoulGoldUpdate, new Event(RefshMoney));
        }

        protected override void OnShow()
        {
            RefshData();
            TimerCD();
        }

        void RefshData()
        {
            RefshMoney();
            for (int i = 0; i < 8; i++)
            {
                SoulShopAdItem  soulShopAdItem= PlayerDatas.Instance.soulShopAdPro.soulItems[i];
                AComponent aCom = uiACom.GetComp<AComponent>("Item_" + (i + 1));
                aCom.GetComp<ImageCus>("Image_Star").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_BattleView", soulShopAdItem.starLevel.ToString());
                // The icon is replaced only when both the summoner config and its image config
                // exist; otherwise the slot keeps whatever sprite it already had.
                if (DataConfig.SummonedConfigCategory.Instance.Contain(soulShopAdItem.summonerId))
                {
                    int imageAssetId = DataConfig.SummonedConfigCategory.Instance.Get(soulShopAdItem.summonerId).animaAssetId;
                    if (DataConfig.ImageAnimaConfigCategory.Instance.Contain(imageAssetId))
                    {
                        aCom.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", DataConfig.ImageAnimaConfigCategory.Instance.Get(imageAssetId).headIcon);
                    }
                }


                // Prices come from config rather than from the player's data, so a price belongs
                // to the slot position and not to the summoner in it.
                ShopAdSoulConfig shopAdSoulConfig = ShopAdSoulConfigCategory.Instance.Get(i + 1);
                aCom.GetComp<UITextMeshProCus>("TextZhuanshi").text = shopAdSoulConfig.money.ToString();
            }
        }

        void RefshMoney()
        {
            this.uiACom.GetComp<UITextMeshProCus>("Textzhuanshi").text = PlayerDatas.Instance.playerPro.money.ToString();
        }

        void TimerCD()
        {
            if (timerEvent != null)
            {
                timerEvent.isClose = true;
            }
            // Example: nextRefshTime 3700 with totalSeco 100 shows the text for 3600 remaining
            // seconds; once totalSeco reaches nextRefshTime, the slots are restocked and redrawn
            // instead.
            if (PlayerDatas.Instance.soulShopAdPro.nextRefshTime > PlayerDatas.Instance.playerPro.totalSeco)
            {
                this.uiACom.GetComp<UITextMeshProCus>("TextNextRefshTime").text = "下次刷新时间：\n" +
                    ExCommonStatic.GetTimeDescBySeco(PlayerDatas.Instance.soulShopAdPro.nextRefshTime - PlayerDatas.Instance.playerPro.totalSeco);
            }
            else
            {
                PlayerDatas.Instance.RefshSoulShopAdItems();
                RefshData();
            }
            // Re-arms itself every second, so the countdown keeps running until OnDestroy closes
            // the last tick.
            timerEvent = GameView.Instance.AddTimerEvent(1f, TimerCD);
        }

        /// <summary>
        /// 强制刷新
        /// </summary>
        void OnButton()
        {
            // Opens the confirm dialog showing the current cost; the answer arrives later through
            // ComfigCanelClickEvent.
            UIManager.OpenView(UIConfigDefine.UIComfigCanelView).CallEvent($"立即刷新需要消耗{forceRefshZhuanshi}钻石，确定吗？",0);
            EventSystem.Instance.AddEvent<bool>(EventIdDefine.ComfigCanelClickEvent, ForceRefsh);
        }

        void ForceRefsh(bool isOk)
        {
            // Unsubscribes first so each confirmation is handled once and a later answer from the
            // same dialog does not cause another refresh.
            EventSystem.Instance.RemoveEvent<bool>(EventIdDefine.ComfigCanelClickEvent, ForceRefsh);
            if (isOk)
            {
                // Example: with a cost of 50 and a balance of 40, only the shortage popup shows;
                // with 50 or more, the cost is taken and the slots are restocked and redrawn.
                if (PlayerDatas.Instance.playerPro.money < forceRefshZhuanshi)
                {
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "钻石不足");
                }
                else
                {
                    PlayerDatas.Instance.AddMoney(-forceRefshZhuanshi);
                    PlayerDatas.Instance.RefshSoulShopAdItems();
                    RefshData();
                }
            }
        }

        /// <summary>
        /// 指定灵魂项点击
        /// </summary>
        /// <param name="index"></param>
        void OnItemButton(int index)
        {
            // The index is stored so that ItemBack, called later from the detail window's buy
            // button, knows which slot is being bought.
            currSelectIndex = index;
            soulShopSummonerWin.Show();
            SoulShopAdItem soulShopAdItem = PlayerDatas.Instance.soulShopAdPro.soulItems[currSelectIndex];
            ShopAdSoulConfig shopAdSoulConfig = ShopAdSoulConfigCategory.Instance.Get(currSelectIndex+1);
            soulShopSummonerWin.SetSummoner(soulShopAdItem.summonerId, soulShopAdItem.starLevel, shopAdSoulConfig.money, ItemBack);
        }
        /// <summary>
        /// 指定灵魂项窗口返回
        /// </summary>
        void ItemBack()
        {
            soulShopSummonerWin.Close();
            ShopAdSoulConfig shopAdSoulConfig = ShopAdSoulConfigCategory.Instance.Get(currSelectIndex + 1);
            // The price is checked only here, at purchase time; the detail window shows the price
            // but does not check it.
            if (PlayerDatas.Instance.playerPro.money < shopAdSoulConfig.money)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "钻石不足");
            }
            else
            {
                PlayerDatas.Instance.AddMoney(-shopAdSoulConfig.money);
                SoulShopAdItem soulShopAdItem = PlayerDatas.Instance.soulShopAdPro.soulItems[currSelectIndex];
                // Grants one summoner with the slot's id at the slot's star level; the slot itself
                // is not changed or redrawn here.
                PlayerDatas.Instance.AddSummonerd(soulShopAdItem.summonerId, 1, soulShopAdItem.starLevel);
            }
              
        }
    }
}
