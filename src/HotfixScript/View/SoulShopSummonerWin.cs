/*
 * Shows the details of one summoner offered in the soul shop and passes the buy click back to the
 * caller. The constructor reads the race-name list and wires two inputs: a click on the mask
 * closes the window, and the buy button runs the stored callback. SetSummoner must run before a
 * buy click, because it stores that callback. It also fills the name, star, icon, race, quality,
 * price and a multi-line description from the summoner's config.
 */
using System;
using DataConfig;
using HotfixScript.PropertyData;
using Network;
using HotfixScript.Runtime;
using TMPro;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotfixScript.View
{
    /// <summary>
    /// 召唤师灵魂额外商城 召唤师详情界面
    /// </summary>
    class SoulShopSummonerWin :UICompBase
    {
        /// <summary>
        /// Race names come from one comma-separated config entry, and a summoner's raceType is a
        /// 1-based position in this array, so raceType 1 reads element 0.
        /// </summary>
        private string[] raceDescNames;//种族描述
        /// <summary>
        /// 购买回退
        /// </summary>
        private Action clickBackEv;
        /// <summary>
        /// 商城召唤师详情窗口
        /// </summary>
        /// <param name="aComponent"></param>
        public SoulShopSummonerWin(AComponent aComponent) : base(aComponent)
        {
            raceDescNames = DataConfig.GameConfigCategory.Instance.Get(GameConfigType.raceTypeNameId).pamas.Split(',');
            uiACom.SetPointerExHandle<PointerClickHandler>("ImageMask", OnPointerClickHandler);
            uiACom.SetButtonClickEvent("ButtonBuy", OnButtonBuy);
        }

        /// <summary>
        /// 设置召唤师详情数据
        /// </summary>
        /// <param name="configId">召唤师配置ID</param>
        /// <param name="starLevel">召唤师星级</param>
        /// <param name="money">购买花费</param>
        /// <param name="backEvent">购买回调</param>
        public void SetSummoner(int configId, int starLevel, int money, Action backEvent)
        {
            // This is replaced on every call, so the buy button runs the callback passed to the
            // most recent SetSummoner call.
            clickBackEv = backEvent;
            this.uiACom.GetComp<UITextMeshProCus>("TextMoney").text = money.ToString();
   
            var summonedConfig = SummonedConfigCategory.Instance.Get(configId);
            // Example: attackRatio 10 at starLevel 2 gives 10 * 3 = 30, which appears as "30%" in
            // the description.
            float ratio = summonedConfig.attackRatio * (1 + starLevel);//星级加成
            this.uiACom.GetComp<ImageCus>("Image_Star").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_BattleView", starLevel.ToString());
            //召唤师小头像
            int imageAssetId = DataConfig.SummonedConfigCategory.Instance.Get(configId).animaAssetId;
            // When the image config has no entry for this asset id, the icon is left as it was, so
            // it can still show the previously displayed summoner.
            if (DataConfig.ImageAnimaConfigCategory.Instance.Contain(imageAssetId))
            {
                this.uiACom.GetComp<ImageCus>("ImageIcon").sprite = AssetComp.Instance.LoadSprite("FilePack/Atlas/Atlas_HeadIcon", DataConfig.ImageAnimaConfigCategory.Instance.Get(imageAssetId).headIcon);
            }
            //召唤师名称
            this.uiACom.GetComp<UITextMeshProCus>("TextName").text = summonedConfig.name;    
            //种族
            this.uiACom.GetComp<UITextMeshProCus>("TextRace").text = raceDescNames[summonedConfig.raceType - 1];
            QualityType qualityType = (QualityType)summonedConfig.quality;
            //品级
            this.uiACom.GetComp<UITextMeshProCus>("TextQuatity").text = qualityType.ToString();
            //描述
            UITextMeshProCus compDesc = this.uiACom.GetComp<UITextMeshProCus>("TextDesc");
            UITextMeshProCus compDesc2 = this.uiACom.GetComp<UITextMeshProCus>("TextDesc2");
            if (compDesc2 != null)
            {
                // This window does not use the second description line, so the line is blanked
                // when the layout has one.
                compDesc2.text = "";
            }
            float attackSpeed = 0;
            DictionaryClass<int, int> dicInt = ProxyConfigData.GetProperty(summonedConfig.propertys);
            if (dicInt.ContainsKey(PropertyDefine.attackSpeed))
            {
                // Speed is stored in hundredths, so a property value of 150 becomes 1.5 and the f1
                // format prints it as "1.5/s".
                attackSpeed = dicInt[PropertyDefine.attackSpeed] * 0.01f;//攻击速度
            }
            compDesc.text = GetNearOrFarDesc(summonedConfig.nearOrfarType) + GetAttackDesc(summonedConfig.attackType) + "   攻击加成: " + ratio + "%";  //攻击类型
            compDesc.text += "\n攻击个数：" + summonedConfig.attackCount;
            compDesc.text += "\n攻击速度：" + attackSpeed.ToString("f1") + "/s";

            // An empty or missing fetter text prints a "none" entry rather than leaving the line
            // empty.
            if (string.IsNullOrEmpty(summonedConfig.fettersDesc))
            {
                compDesc.text += "\n羁绊信息：无";
            }
            else
            {
                compDesc.text += "\n羁绊信息：" + summonedConfig.fettersDesc;
            }
        }
        //近战/远程
        string GetNearOrFarDesc(int nearOrfarType)
        {
            if (nearOrfarType == 1) return "近战";
            return "远程";
        }

        string GetAttackDesc(int attackType)
        {
            //攻击类型 1物理 2法术
            if (attackType == 1) return "物理";
            return "魔法";
        }

        private void OnPointerClickHandler(PointerEventData pointerEventData)
        {
            Close();
        }

        
        private void OnButtonBuy()
        {
            // This only hands the purchase to the caller; the window itself neither closes nor
            // charges, which SoulView's ItemBack does.
            clickBackEv();
        }
    }
}
