/*
 * Hosts the main player screen with four sub-panels (property, skill, equip and rebirth) behind
 * four tab buttons, all created in OnLoad. ChangeMenuType shows one of the first panels, closes
 * the others and updates the ClickState tab images. The rebirth button instead toggles the rebirth
 * panel against the ImageJuanzhou image. OnShow always opens on the property tab. OnDestroy calls
 * Destroy on each sub-panel before dropping the array.
 */
using UIFramework;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using HotfixScript.PropertyData;
using DataConfig;
using HotfixScript.Runtime;

namespace HotfixScript.View
{
    class UIMainPlayerView : UIBaseView
    {
        UICompBase[] uICompBases;
        AComponent ClickState;
        protected override void OnLoad()
        {
            uiACom.SetButtonClickEvent("Button1", OnClickPro);
            uiACom.SetButtonClickEvent("Button2", OnClickSkill);
            uiACom.SetButtonClickEvent("Button3", OnClickEquip);
            uiACom.SetButtonClickEvent("Button4", OnClickReLife);

            ClickState = uiACom.GetComp<AComponent>("ClickState");
            ClickState.InitComponent();

            // Index 0 to 3 matches the tab order used by ChangeMenuType and OnClickReLife.
            uICompBases = new UICompBase[4];
            uICompBases[0] = new Main_PropertyView(uiACom.GetComp<AComponent>("propertyView"));
            uICompBases[1] = new Main_SkillView(uiACom.GetComp<AComponent>("skillView"));
            uICompBases[2] = new Main_EquipView(uiACom.GetComp<AComponent>("EquipView"));
            uICompBases[3] = new Main_RefshLifeView(uiACom.GetComp<AComponent>("reLifeView"), ClickState.gameObject);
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
            OnClickPro();
        }

        void OnClickPro()
        {
            ChangeMenuType(0);
        }

        void OnClickSkill()
        {
            ChangeMenuType(1);
        }

        /// <summary>
        /// The equip panel is built but never shown by this tab; the click only shows a popup
        /// message.
        /// </summary>
        void OnClickEquip()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "暂未开放");
        }


        void OnClickReLife()
        {
            var go = uiACom.GetGameObject("ImageJuanzhou");
            // While ImageJuanzhou is visible the rebirth panel is closed, so a click hides the
            // image and shows the panel; a second click reverses this.
            if (go.activeInHierarchy)
            {
                go.SetActive(false);
                uICompBases[3].Show();
            }
            else 
            {
                go.SetActive(true);
                uICompBases[3].Close();
            }
        }

        void ChangeMenuType(int index)
        {
            var go = uiACom.GetGameObject("ImageJuanzhou");
            // Brings ImageJuanzhou back in case the rebirth tab had hidden it.
            if (!go.activeInHierarchy)
            {
                go.SetActive(true);
            }
            for (int i = 0; i < uICompBases.Length ; i++)
            {
                // Only three tab images exist (Image1 to Image3). The selected tab's image is
                // disabled and the other two are enabled.
                if(i<3)
                    ClickState.GetComp<ImageCus>("Image" + (i + 1)).enabled = i != index;
                if (i == index)
                {
                    uICompBases[i].Show();
                }
                else
                {
                    // Close is also called on the rebirth panel at index 3, which starts its
                    // closing clip and delayed hide.
                    uICompBases[i].Close();
                }
            }
        }
    }
}
