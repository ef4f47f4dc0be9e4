/*
 * Summoner screen with four tab buttons and four UICompBase panels: property, formation, barracks
 * and a Zhaohuan panel. ChangeMenuType shows the chosen panel, closes the others and toggles the
 * ClickState images, and OnShow refreshes the red point before opening the property tab. The
 * barracks panel is also kept in its own field so that OnUpdate can forward updates to it.
 * OnDestroy unsubscribes from RedPointUpdate and destroys all four panels.
 */
using HotfixScript.PropertyData;
using UIFramework;

namespace HotfixScript.View
{
    class UISummonerView : UIBaseView
    {
        /// <summary>
        /// Indexed by tab: 0 property, 1 formation, 2 barracks, 3 Zhaohuan; the ChangeMenuType
        /// index refers to these slots.
        /// </summary>
        UICompBase[] uICompBases;
        // 兵营脚本
        Summoner_Barracks summoner_Barracks;
        AComponent ClickState;

        protected override void OnLoad()
        {
            uiACom.SetButtonClickEvent("Button1", OnClickPro);
            uiACom.SetButtonClickEvent("Button2", OnClickFormation);
            uiACom.SetButtonClickEvent("Button3", OnClickBarracks);
            uiACom.SetButtonClickEvent("Button4", OnClickSummoner);

            uICompBases = new UICompBase[4];
            uICompBases[0] = new Summoner_Property(uiACom.GetComp<AComponent>("propertyView"));
            uICompBases[1] = new Summoner_Formation(uiACom.GetComp<AComponent>("FormatView"));
            summoner_Barracks = new Summoner_Barracks(uiACom.GetComp<AComponent>("BarracksView"));
            uICompBases[2] = summoner_Barracks;

            uICompBases[3] = new Summoner_Zhaohuan(uiACom.GetComp<AComponent>("SummonerView"));
            ClickState = uiACom.GetComp<AComponent>("ClickState");            
            ClickState.InitComponent();

            EventSystem.Instance.AddEvent(EventIdDefine.RedPointUpdate, OnRedPointUpdate);
            enabled = true;
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.RedPointUpdate, OnRedPointUpdate);
            for (int i = 0; i < uICompBases.Length; i++)
            {
                uICompBases[i].Destroy();
            }
            uICompBases = null;
        }

        protected override void OnUpdate()
        {
            summoner_Barracks.Update();
        }

        protected override void OnShow()
        {
            OnRedPointUpdate();
            OnClickPro();
        }

        void OnClickPro()
        {
            ChangeMenuType(0);
        }

        void OnClickFormation()
        {
            ChangeMenuType(1);
        }

        void OnClickBarracks()
        {
            ChangeMenuType(2);
        }

        /// <summary>
        /// Button4 only shows a popup, so none of the buttons here selects slot 3.
        /// </summary>
        void OnClickSummoner()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "暂未开放");
        }

        /// <summary>
        /// 选择菜单
        /// </summary>
        /// <param name="index">菜单番号</param>
        void ChangeMenuType(int index)
        {
            for (int i = 0; i < uICompBases.Length; i++)
            {
                // There are only three state images, Image1 to Image3. The selected tab's image is
                // disabled and the others are enabled, e.g. index 1 disables Image2.
                if (i < 3)
                {
                    ClickState.GetComp<ImageCus>("Image" + (i + 1)).enabled = (i != index);
                }
                
                if (i == index)
                {
                    uICompBases[i].Show();
                    continue;
                }
                uICompBases[i].Close();
            }
        }

        void OnRedPointUpdate()
        {
            var go = uiACom.GetGameObject("ImageRedPoint");
            // The red point reflects only the barrackCanUpLv check.
            bool isActive = PlayerDatas.Instance.IsCheckRedPoint(RedPointType.barrackCanUpLv);
            go.SetActive(isActive);
        }

    }

}
