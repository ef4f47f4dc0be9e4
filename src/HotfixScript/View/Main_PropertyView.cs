/*
 * Shows the player's combat stats and levels the player up by a chosen step. Four step buttons set
 * optIndex into upLevels, tint the chosen button green and the rest white, and refresh the panel
 * so the gold line matches the step. RefshBattlePro rebuilds every stat text from PlayerDatas and
 * BattleRuntime. It runs on show, on each step change, and on the RolePropertyChange and
 * PlayerUpLevel events, which the constructor registers and OnDestroy removes. The level-up button
 * calls PlayerDatas.PlayerRoleUpLevel and does not refresh the panel itself.
 */
using DataConfig;
using HAppRuntime;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotfixScript.View
{
    class Main_PropertyView : UICompBase
    {
        /// <summary>
        /// Step sizes indexed by optIndex, in the same order as buttonImages and the four
        /// OnClickUpCount handlers; for example optIndex 2 means 100 levels, and ButtonMax uses
        /// 999.
        /// </summary>
        int[] upLevels = new int[4] { 1, 10, 100, 999 };
        /// <summary>
        /// Set only by RefshUpCount, which the handlers call with 0 to 3, so it is a direct index
        /// into upLevels and buttonImages.
        /// </summary>
        private int optIndex = 0;//1,2,3,4

        private ImageCus[] buttonImages;
        public Main_PropertyView(AComponent aComponent) : base(aComponent)
        {
            RegsisMenuButton(2);

            uiACom.SetButtonClickEvent("Button1", OnClickUpCount1);
            uiACom.SetButtonClickEvent("Button10", OnClickUpCount10);
            uiACom.SetButtonClickEvent("Button100", OnClickUpCount100);
            uiACom.SetButtonClickEvent("ButtonMax", OnClickUpCountMax);
            uiACom.SetButtonClickEvent("ButtonLvUp", OnClickUpLevel);

            // Same order as upLevels, so RefshUpCount can pick the highlighted button by the same
            // index.
            buttonImages = new ImageCus[4]{uiACom.GetGameObject("Button1").GetComponent<ImageCus>(),
                                           uiACom.GetGameObject("Button10").GetComponent<ImageCus>(),
                                           uiACom.GetGameObject("Button100").GetComponent<ImageCus>(),
                                           uiACom.GetGameObject("ButtonMax").GetComponent<ImageCus>()
            };

            EventSystem.Instance.AddEvent(EventIdDefine.RolePropertyChange, new Event(RefshBattlePro));
            ///基础属性改变
            EventSystem.Instance.AddEvent(EventIdDefine.PlayerUpLevel, new Event(RefshBattlePro));

            // Chooses the 1-level step during construction so the first button starts green. This
            // also runs RefshBattlePro, which needs PlayerDatas to be ready.
            OnClickUpCount1();
        }

        protected override void OnShow()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.ToolbarChangeItem, 1);
            RefshBattlePro();
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.RolePropertyChange, new Event(RefshBattlePro));
            EventSystem.Instance.RemoveEvent(EventIdDefine.PlayerUpLevel, new Event(RefshBattlePro));
        }

        /// <summary>
        /// 强化属性面板
        /// </summary>
        void RefshBattlePro()
        {
            uiACom.GetComp<UITextMeshProCus>("TextLevel").text = "召唤师等级：                Lv." + PlayerDatas.Instance.PlayerLevel;
            uiACom.GetComp<UITextMeshProCus>("TextAttack").text = "点击伤害：" + PlayerDatas.Instance.playerAttackValue.ToNumberString();
            uiACom.GetComp<UITextMeshProCus>("TextSecoAttack").text = "每秒伤害：" + PlayerDatas.Instance.GetSecoHurtValue().ToNumberString();
            uiACom.GetComp<UITextMeshProCus>("TextPhyRatio").text = "物理加成：" + BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.physicsAddRatio) + "%";
            uiACom.GetComp<UITextMeshProCus>("TextMagicRatio").text = "魔法加成：" + BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.magicAddRatio) + "%";
            uiACom.GetComp<UITextMeshProCus>("TextHitValue").text = "暴击伤害：" + PlayerDatas.Instance.GetHitHurtValue().ToNumberString();
            uiACom.GetComp<UITextMeshProCus>("TextHitRatio").text = "暴击概率：" + PlayerDatas.Instance.GetHitRatio() + "%";
            // Gold needed for the chosen step; for example optIndex 3 asks PlayerDatas for the
            // cost of 999 levels.
            uiACom.GetComp<UITextMeshProCus>("TextGold").text = PlayerDatas.Instance.GetPlayerUpLevelGoldNumber(upLevels[optIndex]).ToNumberString();
        }

        void RefshFuZhuPro()
        {
            
        }

        void OnClickUpLevel()
        {
            // Uses the same step that TextGold priced, so the cost shown and the levels bought
            // match.
            PlayerDatas.Instance.PlayerRoleUpLevel(upLevels[optIndex]);
        }

        void OnClickUpCount1()
        {
            RefshUpCount(0);
        }
        void OnClickUpCount10()
        {
            RefshUpCount(1);
        }
        void OnClickUpCount100()
        {
            RefshUpCount(2);
        }
        void OnClickUpCountMax()
        {
            RefshUpCount(3);
        }

        /// <summary>
        /// Trace: OnClickUpCount10 passes 1, so optIndex becomes 1, Button10 turns green, the other
        /// three turn white, and TextGold shows the cost of 10 levels.
        /// </summary>
        void RefshUpCount(int index)
        {
            optIndex = index;
            for (int i = 0; i < buttonImages.Length; i++)
            {
                if (index == i)
                {
                    buttonImages[i].color = Color.green;
                }
                else
                {
                    buttonImages[i].color = Color.white;
                }
            }
            RefshBattlePro();
        }
    }
}
