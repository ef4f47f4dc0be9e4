/*
 * Lists skills in a recycled scroll view, one row per skill chain, and shows the level the player
 * holds, its cost and its button state. OnShow rebuilds skillConfigs from the config table and
 * keeps only the first level of each chain. CurrLevelConfig then walks each chain to the level the
 * player owns. Rows come from ScrollViewLoop: CreateHandle wraps each pooled GameObject once, and
 * DataHandle binds it to a data index. A skill level-up event, or a sub-menu click, resets the row
 * count so every visible row is bound again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataConfig;
using HotfixScript.PropertyData;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotfixScript.View
{
    //强化界面
    class Main_SkillView : UICompBase
    {
        ScrollViewLoop scrollViewLoop;
        /// <summary>
        /// Maps each pooled row GameObject to its wrapper, whose dataIndex changes as rows are
        /// recycled.
        /// </summary>
        Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
        /// <summary>
        /// First level of each skill chain, in the order the config table returns them; it is null
        /// until the first OnShow.
        /// </summary>
        List<SkillConfig> skillConfigs;
        Dictionary<int, List<SkillConfig>> skillConfigDic;

        int skillType;
        public Main_SkillView(AComponent aComponent) : base(aComponent)
        {
            RegsisMenuButton(3);

            scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
            scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"),
                uiACom.GetGameObject("Item"), CreateHandle, DataHandle);

            // Any SkillUpLevelEvent recounts the list. The matching removal in OnDestroy stops the
            // handler from outliving the view.
            EventSystem.Instance.AddEvent<int>(EventIdDefine.SkillUpLevelEvent, RefshScrollView);
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.SkillUpLevelEvent, RefshScrollView);
        }

        protected override void OnShow()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.GuideCheck, 2);

            // The config list is rebuilt on each show, so indexes from an earlier show must not be
            // kept. One row per skill: its first level, the one no other level points at.
            var allSkills = SkillConfigCategory.Instance.GetAll().Values;
            // A level is a chain start when no config names it as nextLevelId. For example, with
            // 101→102→103 only 101 is kept. The Any scan makes this quadratic in the number of
            // skills.
            skillConfigs = allSkills.Where(c => !allSkills.Any(o => o.nextLevelId == c.Id)).ToList();
            OnClickSubMenu1(null);
        }

        private void CreateHandle(int dataIndex, GameObject go)
        {
            ScrollLoopItemEx scroll = new ScrollLoopItemEx(dataIndex, go);
            // The handler captures the GameObject rather than the index, so after recycling a
            // click reads the row's current dataIndex.
            scroll.SetButtonClickEvent("Button", () => { ItemClickUpLevel(go); });
            scrollItemDic[go] = scroll;
        }
        private void DataHandle(int dataIndex, GameObject go)
        {
            var scroll = scrollItemDic[go];
            scroll.dataIndex = dataIndex;
            // The row shows the owned level of the chain, or the first level if none is owned, so
            // name, cost and icon follow upgrades.
            var config = CurrLevelConfig(skillConfigs[dataIndex]);
            scroll.GetComp<UITextMeshProCus>("TextName").text = config.name;
            scroll.GetComp<UITextMeshProCus>("TextDesc").text = config.desc;

            scroll.GetComp<UITextMeshProCus>("Text_Cost").text = PlayerDatas.Instance.GetSkillUpLevelCostNumber(config.Id).ToNumberString();
            var skillpro = PlayerDatas.Instance.GetSkillProByConfig(config.Id);
            // No skill data means not yet learned: the label says either that it can be unlocked
            // or which level unlocks it, by comparing CurrLevelId with unLockLevel.
            if (skillpro == null)
            {
                if (PlayerDatas.Instance.CurrLevelId >= config.unLockLevel)
                    scroll.GetComp<UITextMeshProCus>("Text_ButtonDesc").text = "可解锁技能";
                else
                    scroll.GetComp<UITextMeshProCus>("Text_ButtonDesc").text = config.unLockLevel + "关可解锁";
            }
            else if (config.nextLevelId > 0)
            {
                scroll.GetComp<UITextMeshProCus>("Text_ButtonDesc").text = "升级";
            }
            else
            {
                scroll.GetComp<UITextMeshProCus>("Text_ButtonDesc").text = "已满级";
            }
            scroll.GetComp<ImageCus>("Image_icon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_Equip", config.icon);
        }

        private void ItemClickUpLevel(GameObject go)
        {
            var scroll = scrollItemDic[go];
            // Resolves the owned level at click time, so the upgrade is requested for the level
            // the player currently holds.
            var config = CurrLevelConfig(skillConfigs[scroll.dataIndex]);
            PlayerDatas.Instance.SkillUpLevel(config.Id);
        }

        // 沿升级链找到已拥有的那一级（升级会把 skillPro.configId 换成下一级），未拥有时为首级
        SkillConfig CurrLevelConfig(SkillConfig config)
        {
            // The walk stops at the first owned level, or when nextLevelId is not in the table,
            // such as a chain end.
            for (var c = config; c != null; c = SkillConfigCategory.Instance.Contain(c.nextLevelId) ? SkillConfigCategory.Instance.Get(c.nextLevelId) : null)
            {
                if (PlayerDatas.Instance.GetSkillProByConfig(c.Id) != null)
                    return c;
            }
            // Nothing in the chain is owned, so the first level is shown.
            return config;
        }


        protected override void OnClickSubMenu1(PointerEventData pointerClick)
        {
            base.OnClickSubMenu1(pointerClick);
            ChangeSubMenu(1);
        }
        protected override void OnClickSubMenu2(PointerEventData pointerClick)
        {
            base.OnClickSubMenu2(pointerClick);
            ChangeSubMenu(2);
        }
        protected override void OnClickSubMenu3(PointerEventData pointerClick)
        {
            base.OnClickSubMenu3(pointerClick);
            ChangeSubMenu(3);
        }

        void ChangeSubMenu(int skillType)
        {
            // The sub-menu argument does not filter the list here; every tab rebinds the same full
            // list.
            RefshScrollView();
        }

        /// <summary>
        /// This overload exists to match the int signature of the SkillUpLevelEvent; the argument
        /// is unused.
        /// </summary>
        void RefshScrollView(int configId)
        {
            // The list exists once the view has been shown.
            if (skillConfigs != null)
                scrollViewLoop.SetCount(skillConfigs.Count);
        }
        /// <summary>
        /// Called only after OnShow has filled skillConfigs.
        /// </summary>
        void RefshScrollView()
        {
            scrollViewLoop.SetCount(skillConfigs.Count);
        }
    }
}
