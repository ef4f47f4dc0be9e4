/*
 * Hosts the shop's three tabs (BaoxiangView, SoulView and DuiHuanView) and shows one at a time.
 * OnLoad builds the tabs and wires one button to each, OnShow always opens the first tab, and
 * OnDestroy destroys all three.
 */
using UIFramework;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotfixScript.View
{
    /// <summary>
    /// 商场界面
    /// </summary>
    class UIShopView : UIBaseView
    {
        private UICompBase[] uICompBases;
        private AComponent ClickState;

        protected override void OnLoad()
        {
            uiACom.SetButtonClickEvent("Button1", OnClickMenu1);
            uiACom.SetButtonClickEvent("Button2", OnClickMenu2);
            uiACom.SetButtonClickEvent("Button3", OnClickMenu3);

            ClickState = uiACom.GetComp<AComponent>("ClickState");
            ClickState.InitComponent();

            // Index order matters: button N calls ChangeMenuType(N - 1), which shows this array's
            // element at that index.
            uICompBases = new UICompBase[3];
            uICompBases[0] = new BaoxiangView(uiACom.GetComp<AComponent>("BaoxiangView"));
            uICompBases[1] = new SoulView(uiACom.GetComp<AComponent>("SoulView"));
            uICompBases[2] = new DuiHuanView(uiACom.GetComp<AComponent>("DuiHuanView"));
        }

        protected override void OnDestroy()
        {
            for (int i = 0; i < uICompBases.Length; i++)
            {
                uICompBases[i].Destroy();
            }
            uICompBases = null;
        }

        protected override void OnShow()
        {
            OnClickMenu1();
        }

        void OnClickMenu1()
        {
            ChangeMenuType(0);
        }

        void OnClickMenu2()
        {
            ChangeMenuType(1);
        }
        void OnClickMenu3()
        {
            ChangeMenuType(2);
        }

        /// <summary>
        /// 改变选择菜单
        /// </summary>
        /// <param name="index"></param>
        void ChangeMenuType(int index)
        {
            for (int i = 0; i < uICompBases.Length; ++i)
            {
                if (i < 3)
                {
                    // The selected tab's image is hidden and the others are shown; for example,
                    // index 1 hides Image2 and enables Image1 and Image3.
                    ClickState.GetComp<ImageCus>("Image" + (i + 1)).enabled = (i != index);
                }
                // Every other tab is closed, so only the chosen tab stays shown.
                if (i == index)
                    uICompBases[i].Show();
                else
                    uICompBases[i].Close();
            }
        }
    }
}
