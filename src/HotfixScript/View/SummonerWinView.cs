/*
 * Shows the details of a summoner the player owns, or of the player itself when given null.
 * SetSummoner takes one of three paths. With null, it fills in the player's attack value and an
 * optional formation notice. For a summoner placed in a formation, when the layout has a TextDesc2
 * line, it takes attack speed and totals from the battle runtime's combat data. Any other summoner
 * gets its attack speed from its configured properties. Clicking the mask closes the window.
 */
using DataConfig;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotfixScript.View
{
    /// <summary>
    /// 召唤师详情窗口
    /// </summary>
    class SummonerWinView:UICompBase
    {
        /// <summary>
        /// These are comma-separated race names; raceType counts from 1, so raceType 1 shows
        /// element 0.
        /// </summary>
        private string[] raceDescNames;//种族描述
        public SummonerWinView(AComponent aComponent) : base(aComponent)
        {
            raceDescNames = DataConfig.GameConfigCategory.Instance.Get(GameConfigType.raceTypeNameId).pamas.Split(',');
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", OnPointerClickHandler);
        }

        /// <summary>
        /// 设置召唤师详情数据
        /// </summary>
        /// <param name="summonedPro"></param>
        public void SetSummoner(SummonedPro summonedPro)
        {
            // Null stands for the player's own entry: name, race and quality are blanked and the
            // player head icon is used.
            if (summonedPro == null)//空召唤师
            {
                uiACom.GetComp<UITextMeshProCus>("TextName").text = "";

                //种族
                uiACom.GetComp<UITextMeshProCus>("TextRace").text = "";
                //品级
                uiACom.GetComp<UITextMeshProCus>("TextQuatity").text = "";
                //召唤师小头像
                this.uiACom.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", "Icon_Head_player");
                //描述
                UITextMeshProCus playerDesc = this.uiACom.GetComp<UITextMeshProCus>("TextDesc");
                playerDesc.text = "攻击力: " + PlayerDatas.Instance.playerAttackValue.ToNumberString();

                UITextMeshProCus playerDesc2 = this.uiACom.GetComp<UITextMeshProCus>("TextDesc2");
                if (playerDesc2 != null)
                {
                    // Config 9 with pamas "1" turns on a notice that the current formation has fewer
                    // than five summoners.
                    bool isLimitSummoner = DataConfig.GameConfigCategory.Instance.Get(9).pamas == "1";
                    if (isLimitSummoner)
                    {
                        // The notice names the player's current formation, taken from the
                        // formation config.
                        string formatName = DataConfig.FormatConfigCategory.Instance.Get(PlayerDatas.Instance.PlayerFormationId).name;
                        playerDesc2.text = formatName + " <color=green>召唤师数量不足5位</color>";
                    }
                    else
                    {
                        playerDesc2.text = "";
                    }
                }
                // The player has no star level, so the star image is hidden.
                this.uiACom.GetGameObject("Image_Star").SetActive(false);
                // Returns before any summoner config is read, since there is no summoner id to
                // look up.
                return;
            }
            var summonedConfig = SummonedConfigCategory.Instance.Get(summonedPro.configId);
            // Example: attackRatio 10 at starLevel 2 gives 10 * 3 = 30, shown as "30%".
            float ratio = summonedConfig.attackRatio * (1 + summonedPro.starLevel);//星级加成
            // Re-enabled here because the null path hides the star image and the same window is
            // reused for other entries.
            this.uiACom.GetGameObject("Image_Star").SetActive(true);
            this.uiACom.GetComp<ImageCus>("Image_Star").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_BattleView", summonedPro.starLevel.ToString());
            //召唤师小头像
            int imageAssetId = DataConfig.SummonedConfigCategory.Instance.Get(summonedPro.configId).animaAssetId;
            if (DataConfig.ImageAnimaConfigCategory.Instance.Contain(imageAssetId))
            {
                this.uiACom.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", DataConfig.ImageAnimaConfigCategory.Instance.Get(imageAssetId).headIcon);
            }
            //召唤师名称
            this.uiACom.GetComp<UITextMeshProCus>("TextName").text = summonedConfig.name;

            //种族
            this.uiACom.GetComp<UITextMeshProCus>("TextRace").text = raceDescNames[summonedConfig.raceType - 1];
            // Quality comes from the owned summoner's data, not from its config.
            QualityType qualityType = (QualityType)summonedPro.quality;
            //品级
            this.uiACom.GetComp<UITextMeshProCus>("TextQuatity").text = qualityType.ToString();
            //描述
            UITextMeshProCus compDesc = this.uiACom.GetComp<UITextMeshProCus>("TextDesc");
            UITextMeshProCus compDesc2 = this.uiACom.GetComp<UITextMeshProCus>("TextDesc2");
            if(compDesc2!=null)
            {
                // Looks up the formation by the summoner's id; null means the summoner is not
                // placed in any formation.
                FormationDataPro formationDataPro = PlayerDatas.Instance.GetFormationDataBySummonerId(summonedPro.Id);
                if(formationDataPro!=null)
                {
                    // Combat values are taken for the whole formation, and the attack speed shown
                    // below comes from them rather than from config.
                    SummonerCombat summonerCombat= BattleRuntime.Instance.GetSummonerCombat(formationDataPro.configId);
                    string formatName = FormatConfigCategory.Instance.Get(formationDataPro.configId).name;
                    // The first line shows the formation's attack and the second shows the total
                    // attack from the combat data.
                    compDesc2.text = string.Format("{0} 攻击力：{1}", formatName, PlayerDatas.Instance.GetFormationAttackNumber(formationDataPro.configId).ToNumberString());
                    compDesc2.text += "\n总攻击力："+summonerCombat.attackValue.ToNumberString();

                    compDesc.text = GetNearOrFarDesc(summonedConfig.nearOrfarType) + GetAttackDesc(summonedConfig.attackType) + "   攻击加成: " + ratio + "%";  //攻击类型
                    compDesc.text += "\n攻击个数：" + summonedConfig.attackCount;
                    compDesc.text += "\n攻击速度：" + summonerCombat.attackSpeed.ToString("f1") + "/s";
                    if (string.IsNullOrEmpty(summonedConfig.fettersDesc))
                    {
                        compDesc.text += "\n羁绊信息：无";
                    }
                    else
                    {
                        compDesc.text += "\n羁绊信息：" + summonedConfig.fettersDesc;
                    }
                    // Returns so the config-based description below does not overwrite the
                    // combat-based one.
                    return;
                }
                // A summoner outside any formation gets an empty second line.
                compDesc2.text = "";
            }
            float attackSpeed = 0;
            DictionaryClass<int, int> propertyDic = ProxyConfigData.GetProperty(summonedConfig.propertys);
            if (propertyDic.ContainsKey(PropertyDefine.attackSpeed))
            {
                // Speed is stored in hundredths, so 150 becomes 1.5 and prints as "1.5/s".
                attackSpeed = propertyDic[PropertyDefine.attackSpeed] * 0.01f;//攻击速度
            }
            compDesc.text = GetNearOrFarDesc(summonedConfig.nearOrfarType) + GetAttackDesc(summonedConfig.attackType) + "   攻击加成: " + ratio + "%";  //攻击类型
            compDesc.text += "\n攻击个数：" + summonedConfig.attackCount;
            compDesc.text += "\n攻击速度：" + attackSpeed.ToString("f1") + "/s";
            if (string.IsNullOrEmpty(summonedConfig.fettersDesc))
            {
                compDesc.text += "\n羁绊信息：无";
            }
            else
            {
                compDesc.text += "\n羁绊信息：" + summonedConfig.fettersDesc;
            }
        }

        string GetNearOrFarDesc(int nearOrfarType)
        {
            // Any value other than 1 is shown as ranged.
            if (nearOrfarType == 1) return "近战";
            return "远程";
        }

        string GetAttackDesc(int attackType)
        {
            //攻击类型 1物理 2法术
            if (attackType == 1) return "物理";
            // Any value other than 1, not only 2, is shown as magic.
            return "魔法";
        }

        private void OnPointerClickHandler(PointerEventData pointerEventData)
        {
            Close();
        }
    }
}
