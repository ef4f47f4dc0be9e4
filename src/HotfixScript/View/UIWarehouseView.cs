/*
 * Runs the warehouse screen: four tab buttons, a treasure tab panel, and a find-treasure panel
 * showing the soul stone cost. Only the treasure panel exists in uICompBases, so ChangeMenuType
 * flips the tab highlight images and shows or closes that one panel. Two of the tabs pop a
 * not-yet-open message. Finding a treasure goes through PlayerDatas, then reshows the treasure
 * panel to rebuild its list and refreshes the cost text. The cost text also follows SoulGoldUpdate
 * events while the view is loaded.
 */
using DataConfig;
using HotfixScript;
using HotfixScript.PropertyData;
using UIEventType;
using UIFramework;
using UnityEngine;

namespace HotfixScript.View
{
    internal class UIWarehouseView : UIBaseView
    {
        private UICompBase[] uICompBases;
        private AComponent findtreasure;
        private AComponent ClickState;

        protected override void OnLoad()
        {
            uiACom.SetButtonClickEvent("Button1", OnClickBaoku);
            uiACom.SetButtonClickEvent("Button2", OnClickMidian);
            uiACom.SetButtonClickEvent("Button3", OnClickBag);
            uiACom.SetButtonClickEvent("Button4", OnClickXunbao);
            ClickState = uiACom.GetComp<AComponent>("ClickState");
            ClickState.InitComponent();
            // There are three slots but only index 0 is filled; both loops over the array skip
            // null slots.
            uICompBases = new UICompBase[3];
            uICompBases[0] = new Bag_baokuView(uiACom.GetComp<AComponent>("TreasureView"));

            findtreasure = uiACom.GetComp<AComponent>("findtreasure");
            findtreasure.InitComponent();
            findtreasure.SetButtonClickEvent("Button", OnFindTreasure);
            // Pairs with the removal in OnDestroy.
            EventSystem.Instance.AddEvent(EventIdDefine.SoulGoldUpdate, RefshSoulValue);
        }

        protected override void OnDestroy()
        {
            for (int i = 0; i < uICompBases.Length; i++)
            {
                if (uICompBases[i] != null)
                {
                    uICompBases[i].Destroy();
                }
            }

            uICompBases = null;
            EventSystem.Instance.RemoveEvent(EventIdDefine.SoulGoldUpdate, RefshSoulValue);
        }

        protected override void OnShow()
        {
            // Showing the view always opens the treasure tab with the find panel visible.
            findtreasure.gameObject.SetActive(true);
            OnClickBaoku();
            RefshSoulValue();
        }

        private void OnClickBag()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "暂未开放");
        }

        private void OnClickMidian()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "暂未开放");
        }

        private void OnClickBaoku()
        {
            ChangeMenuType(0);
        }

        private void OnClickXunbao()
        {
            if (!findtreasure.gameObject.activeInHierarchy)
            {
                findtreasure.gameObject.SetActive(true);
                RefshSoulValue();
            }
        }

        private void OnFindTreasure()
        {
            PlayerDatas.Instance.FindTreasure();
            // Show on the treasure panel resets its list count, which picks up the newly found
            // treasure.
            uICompBases[0].Show();
            RefshSoulValue();
        }

        private void ChangeMenuType(int index)
        {
            for (int i = 0; i < uICompBases.Length; i++)
            {
                if (i < 3)
                {
                    // The image is disabled for the selected tab and enabled for the others; for
                    // example, index 0 disables Image1 and enables Image2 and Image3.
                    ClickState.GetComp<ImageCus>("Image" + (i + 1)).enabled = (i != index);
                }

                if (uICompBases[i] != null)
                {
                    if (i == index)
                    {
                        uICompBases[i].Show();
                    }
                    else
                    {
                        uICompBases[i].Close();
                    }
                }
            }
        }

        private void RefshSoulValue()
        {
            // Cost rows are keyed by the number of the next find, so with findCount 2 the cost
            // comes from config 3. A missing entry means every find is done, and the button is
            // hidden.
            int id = PlayerDatas.Instance.treasureBag.findCount + 1;
            if (TreasureFindCostConfigCategory.Instance.Contain(id))
            {
                findtreasure.GetComp<UITextMeshProCus>("Text_Desc1").text =
                    "当前魂石：" + PlayerDatas.Instance.SoulMoney;
                findtreasure.GetComp<UITextMeshProCus>("Text_Desc2").text = "发掘新宝藏所需：" +
                                                                            TreasureFindCostConfigCategory.Instance
                                                                                .Get(id).costSoul;
                findtreasure.GetGameObject("Button").SetActive(true);
            }
            else
            {
                findtreasure.GetComp<UITextMeshProCus>("Text_Desc1").text =
                    "恭喜你已经发掘了所有宝藏!!";
                findtreasure.GetComp<UITextMeshProCus>("Text_Desc2").text = "";
                findtreasure.GetGameObject("Button").SetActive(false);
            }
        }
    }
}
