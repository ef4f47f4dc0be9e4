/*
 * Fills three tabbed summoner panels: a fetters list built from every FettersConfig, six battle
 * percentages read from BattleRuntime, and the gold, soul and material bonuses on the fuzhu panel.
 * The constructor reads panels and configs once, then subscribes RefshBattleProperty to
 * PropertyChange and RefshFettersDesc to DragUnitChangeFormationEnd. OnDestroy removes these same
 * two handlers, so the two lists must be kept in step. OnShow always opens the fetters tab, and
 * each OnClickSubMenu override activates one panel and rebuilds that panel's text. The fetters
 * text is rebuilt from scratch on each refresh, with fully met fetters listed before the rest.
 */
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using System.Collections.Generic;
using DataConfig;
using UIFramework;

namespace HotfixScript.View
{
    class Summoner_Property: UICompBase
    {
        private AComponent view_fettersPro;
        private AComponent view_battlePro;
        private AComponent view_fuzhuPro;
        List<FettersConfig> fettersConfigs;
        /// <summary>
        /// The one text block that holds every fetter entry; RefshFettersDesc clears and rewrites
        /// it on each call.
        /// </summary>
        UITextMeshProCus TextFetters;

        /// <summary>
        /// Race names split from a comma-separated game config value; race value N uses index N-1,
        /// so race 1 is the first name.
        /// </summary>
        string[] raceDescNames;
        /// <summary>
        /// Scratch lists cleared at the start of each RefshFettersDesc: met fetters go to
        /// descSuccessList and the rest to descNomelList, so met entries print first.
        /// </summary>
        List<string> descSuccessList = new List<string>();
        List<string> descNomelList = new List<string>();

        public Summoner_Property(AComponent aComponent) :base(aComponent) {
            // The argument 3 matches the three OnClickSubMenu overrides below.
            RegsisMenuButton(3);

            raceDescNames = DataConfig.GameConfigCategory.Instance.Get(GameConfigType.raceTypeNameId).pamas.Split(',');
            view_fettersPro = uiACom.GetComp<AComponent>("view_FettersPro");
            view_battlePro = uiACom.GetComp<AComponent>("view_battlePro");
            view_fuzhuPro = uiACom.GetComp<AComponent>("view_fuzhuPro");
            // Each panel is initialized before GetComp is used on it, because TextFetters is
            // looked up from view_fettersPro below.
            view_fettersPro.InitComponent();
            view_battlePro.InitComponent();
            view_fuzhuPro.InitComponent();

            // Copied into a list once, in the order GetAll().Values yields, and that order is the
            // display order within each group.
            fettersConfigs = new List<FettersConfig>(DataConfig.FettersConfigCategory.Instance.GetAll().Values);
            TextFetters = view_fettersPro.GetComp<UITextMeshProCus>("TextFetters");

            // These events can fire while another tab is showing, so the handlers also write to
            // hidden panels.
            EventSystem.Instance.AddEvent(EventIdDefine.PropertyChange, RefshBattleProperty);
            EventSystem.Instance.AddEvent(EventIdDefine.DragUnitChangeFormationEnd, RefshFettersDesc);
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.PropertyChange, RefshBattleProperty);
            EventSystem.Instance.RemoveEvent(EventIdDefine.DragUnitChangeFormationEnd, RefshFettersDesc);
        }

        protected override void OnShow()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.GuideCheck, 5);
            OnClickSubMenu1(null);
        }

        void RefshAllProperty() {
            RefshBattleProperty();
            RefshFuZhuProperty();
        }

        protected override void OnClickSubMenu1(UnityEngine.EventSystems.PointerEventData pointerClick)
        {
            base.OnClickSubMenu1(pointerClick);
            view_fettersPro.gameObject.SetActive(true);
            view_battlePro.gameObject.SetActive(false);
            view_fuzhuPro.gameObject.SetActive(false);
            RefshFettersDesc();
        }

        /// <summary>
        /// DataFetteHandle formats every config into one of the two lists, then all met entries are
        /// appended before the unmet ones; an empty config list leaves the text empty.
        /// </summary>
        void RefshFettersDesc() {
            TextFetters.text = "";
            descSuccessList.Clear();
            descNomelList.Clear();
            for (int i = 0; i < fettersConfigs.Count; i++)
            {
                DataFetteHandle(fettersConfigs[i]);
            }
            for (int i = 0; i < descSuccessList.Count; i++)
            {
                TextFetters.text += descSuccessList[i];
            }
            for (int i = 0; i < descNomelList.Count; i++)
            {
                TextFetters.text += (descNomelList[i]);
            }
        }

        /// <summary>
        /// Formats one fetter entry and files it by whether all requirements are met. With lockIds
        /// it checks each listed summoned config against the formation; otherwise it builds race
        /// and star pairs and asks PlayerDatas how many are met.
        /// </summary>
        void DataFetteHandle(FettersConfig fetters) {
            // 由当前配置类型进行判定
            if (fetters.lockIds != null && fetters.lockIds.Length > 0) {
                // names runs parallel to lockIds and fills the {0}, {1}... placeholders in desc.
                // An id missing from SummonedConfigCategory leaves its slot null, which
                // string.Format prints as empty, and that id is not counted toward successNum.
                string[] names = new string[fetters.lockIds.Length];
                int successNum = 0;
                for (int i = 0; i < fetters.lockIds.Length; i++)
                {
                    if (SummonedConfigCategory.Instance.Contain(fetters.lockIds[i])) {
                        var sumConfig = SummonedConfigCategory.Instance.Get(fetters.lockIds[i]);
                        // races and stars may be null or shorter than lockIds; missing entries
                        // default to 0, which adds no prefix to the name.
                        int race = 0;
                        if(fetters.races != null && i < fetters.races.Length) {
                            race = fetters.races[i];
                        }
                        int star = 0;
                        if (fetters.stars != null && i < fetters.stars.Length) {
                            star = fetters.stars[i];
                        }
                        if (PlayerDatas.Instance.IsFormationFettersByConfigId(fetters.lockIds[i], race, star))
                        {
                            successNum++;
                            // Example: star 3, race 2 and name X give "3星" + raceDescNames[1] + X.
                            names[i] = GetStarName(star) + GetRaceName(race) + sumConfig.name;
                        }
                        else {
                            // Unmet names are shown in red inside the entry.
                            names[i] = "<color=red>" + GetStarName(star) + GetRaceName(race) + sumConfig.name + "</color>";
                        }

                    }
                }
                // The header is the name with met/total, e.g. "(2/3)" when two of three lockIds
                // are satisfied, followed by desc with names substituted, effectDesc, and a blank
                // line before the next entry.
                string fette = fetters.name + "  (" + successNum.ToString() + "/" + fetters.lockIds.Length.ToString()
                    + ")\n" + string.Format(fetters.desc, names) + "\n" + fetters.effectDesc + "\n\n";
                // A fetter counts as met only when every lockId is satisfied, and the whole entry
                // is then wrapped in green.
                if (successNum >= fetters.lockIds.Length)
                {//满足
                    fette = "<color=#06A223>" + fette + "</color>";
                    descSuccessList.Add(fette);
                }
                else {
                    descNomelList.Add(fette);
                }
            }
            else
            {// 由星星/种族进行判定
                // tempNum is the longer of races and stars; e.g. races of length 2 and stars of
                // length 3 give 3 requirements, and the third uses race 0.
                int tempNum = 0;
                if (fetters.races != null && fetters.races.Length > 0) {
                    tempNum = fetters.races.Length;
                }
                if (fetters.stars != null && fetters.stars.Length > 0) {
                    if (fetters.stars.Length > tempNum) {
                        tempNum = fetters.stars.Length;
                    }
                }
                List<int[]> list = new List<int[]>();
                for (int i = 0; i < tempNum; i++)
                {
                    int star = 0;
                    if (fetters.stars != null && i < fetters.stars.Length)
                    {
                        star = fetters.stars[i];
                    }
                    int race = 0;
                    if (fetters.races != null && i < fetters.races.Length)
                    {
                        race = fetters.races[i];
                    }
                    // Pairs where both values are 0 are left out of the list but still counted in
                    // tempNum.
                    if (star != 0 || race != 0)
                    {
                        // Each element is ordered {race, star}.
                        list.Add(new int[] { race, star });
                    }
                }
                int successNum = PlayerDatas.Instance.CountFormationFetters(list);
                // Unlike the lockIds branch, desc is shown as is, without placeholder
                // substitution.
                string fette = fetters.name + "  (" + successNum.ToString() + "/" + tempNum.ToString()
                    + ")\n" + fetters.desc + "\n" + fetters.effectDesc + "\n\n";
                // When races and stars are both empty, tempNum is 0, so the entry counts as met
                // whenever CountFormationFetters returns 0 or more.
                if (successNum >= tempNum) {//满足
                    fette = "<color=#06A223>" + fette +"</color>";
                    descSuccessList.Add(fette);
                } else
                {
                    descNomelList.Add(fette);
                }
            }
        }


        /// <summary>
        /// Expects race between 1 and raceDescNames.Length, since a higher value would index past
        /// the array; 0 or less gives an empty string.
        /// </summary>
        string GetRaceName(int race) {
            if (race > 0) {
                return raceDescNames[race - 1];
            }
            return "";
        }

        /// <summary>
        /// A positive star count becomes the number followed by 星, e.g. 5 gives "5星"; 0 or less
        /// gives an empty string.
        /// </summary>
        string GetStarName(int star) {
            if (star > 0) {
                return star.ToString() + "星";
            }
            return "";
        }

        protected override void OnClickSubMenu2(UnityEngine.EventSystems.PointerEventData pointerClick)
        {
            base.OnClickSubMenu2(pointerClick);

            view_fettersPro.gameObject.SetActive(false);
            view_battlePro.gameObject.SetActive(true);
            view_fuzhuPro.gameObject.SetActive(false);

            RefshBattleProperty();
        }

        protected override void OnClickSubMenu3(UnityEngine.EventSystems.PointerEventData pointerClick)
        {
            base.OnClickSubMenu3(pointerClick);
            view_fettersPro.gameObject.SetActive(false);
            view_battlePro.gameObject.SetActive(false);
            view_fuzhuPro.gameObject.SetActive(true);

            RefshFuZhuProperty();
        }

        /// <summary>
        /// Writes six summoner ratios from BattleRuntime into Text_1 to Text_6 and appends % to the
        /// raw value without scaling, unlike RefshFuZhuProperty.
        /// </summary>
        void RefshBattleProperty() {
            var view = view_battlePro;

            view.GetComp<UITextMeshProCus>("Text_1").text = "近战加成：    " + 
                BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.nearAddRatio) + "%";
            view.GetComp<UITextMeshProCus>("Text_2").text = "远程加成：    " +
                BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.farAddRatio) + "%";
            view.GetComp<UITextMeshProCus>("Text_3").text = "物理加成：    " + 
                BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.physicsAddRatio) + "%";
            view.GetComp<UITextMeshProCus>("Text_4").text = "魔法加成：    " + 
                BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.magicAddRatio) + "%";
            view.GetComp<UITextMeshProCus>("Text_5").text = "暴击加成：    " +
                BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.hitAddRatio) + "%";
            view.GetComp<UITextMeshProCus>("Text_6").text = "爆伤加成：    " +
                BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.hitValueAddRatio) + "%";
        }

        /// <summary>
        /// The first three ratios are multiplied by 100, e.g. 0.25 shows as 25%; materialAddNum is
        /// shown as a plain count.
        /// </summary>
        void RefshFuZhuProperty() {
            var view = view_fuzhuPro;

            view.GetComp<UITextMeshProCus>("Text_1").text = "金币获取加成：" + (BattleRuntime.Instance.goldAddRatio * 100) + "%";

            view.GetComp<UITextMeshProCus>("Text_2").text = "魂石获取加成：" + (BattleRuntime.Instance.soulAddRatio * 100) + "%";

            view.GetComp<UITextMeshProCus>("Text_3").text = "材料获取概率：" + (BattleRuntime.Instance.materialAddRatio * 100) + "%";

            view.GetComp<UITextMeshProCus>("Text_4").text = "材料获取数量：" + BattleRuntime.Instance.materialAddNum;

        }

    }
}
