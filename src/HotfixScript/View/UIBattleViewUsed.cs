/*
 * Main battle HUD. OnLoad binds the attack area, four tab buttons, several unused buttons and the
 * text fields. OnShow fills in HP, level and soul text and reopens the first tab. The four tabs
 * exclude each other: each handler opens its view through UIManager and closes the other three. It
 * then tints its own button green with ShowSelectButtonColor. Taps on the attack area go straight
 * to BattleRuntime's main role.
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
	public class UIBattleViewUsed : UIBaseView
    {
		AComponent view_0;

		Slider sliderHP;

		UIFramework.UITextMeshProCus text_HP;

		UIFramework.UITextMeshProCus text_boss_Tisp;

		UIFramework.UITextMeshProCus text_Level;

		UIFramework.UITextMeshProCus text_LevelInfo;

		UIFramework.UITextMeshProCus text_gold;

        UIFramework.UITextMeshProCus text_soul;

        UIMainPlayerView zhaohuanshiView;

        UISummonerView beastView;

        UIWarehouseView bagView;

        UISystemView systemView;

		protected override void OnLoad()
		{
			uiACom.SetPointerExHandle<PointerClickHandler>("attack", OnAttack);
			uiACom.SetButtonClickEvent("Button_1", OnClickMenuPlayer);
			uiACom.SetButtonClickEvent("Button_2", OnClickBeast);
			uiACom.SetButtonClickEvent("Button_3", OnClickBag);
			uiACom.SetButtonClickEvent("Button_4", OnClickSystem);

			// Array order matches the tab indexes passed to ShowSelectButtonColor: 0 player, 1
			// summoner, 2 warehouse, 3 system.
			buttonImages[0] = uiACom.GetGameObject("Button_1").GetComponent<ImageCus>();
			buttonImages[1] = uiACom.GetGameObject("Button_2").GetComponent<ImageCus>();
			buttonImages[2] = uiACom.GetGameObject("Button_3").GetComponent<ImageCus>();
			buttonImages[3] = uiACom.GetGameObject("Button_4").GetComponent<ImageCus>();

			uiACom.SetButtonClickEvent("Button_Close", OnClickClose);
			uiACom.SetButtonClickEvent("Button_UpLevel", Button_UpLevel);
			view_0 = uiACom.GetComp<AComponent>("view_0");
			// view_0 is a nested AComponent and must be initialized separately from uiACom.
			view_0.InitComponent();

			uiACom.SetButtonClickEvent("Button_Set", OnSystemSetting);

			sliderHP = uiACom.GetComp<Slider>("Slider_HP");
			text_HP = uiACom.GetComp<UIFramework.UITextMeshProCus>("text_hp");
			text_boss_Tisp = uiACom.GetComp<UIFramework.UITextMeshProCus>("Text_BOSS_Tisp");
			uiACom.SetButtonClickEvent("Button_Shop",OnClickShop);
			text_Level = uiACom.GetComp<UIFramework.UITextMeshProCus>("Text_Level");
			text_LevelInfo = uiACom.GetComp<UIFramework.UITextMeshProCus>("Text_LevelInfo");
            text_gold = uiACom.GetComp<UIFramework.UITextMeshProCus>("Text_gold");
            text_soul = uiACom.GetComp<UIFramework.UITextMeshProCus>("Text_soul");
        }

		protected override void OnDestroy()
		{
		}

        protected override void OnShow()
        {
            // Ends by selecting the player tab, so every show starts on tab 0 regardless of the
            // last tab chosen.
            OnUpdateTopHPSlider();
            OnRolePropertyChange();
            OnClickMenuPlayer();
            OnSoulChange();
            OnUpdateGold();
        }

        /// <summary>
        /// Exactly one button turns green. An index outside 0 to 3 leaves all four white.
        /// </summary>
        void ShowSelectButtonColor(int index)
        {
            for (int i = 0; i < buttonImages.Length; i++)
            {
                if (i == index)
                {
                    buttonImages[i].color = Color.green;
                }
                else
                {
                    buttonImages[i].color = Color.white;
                }
            }
        }

        void OnSoulChange()
        {
            text_soul.text = PlayerDatas.Instance.playerPro.soul.ToString();
        }

        void OnAttack(PointerEventData eventData)
        {
            BattleRuntime.Instance.mainRole.Attack();
        }

		void OnClickMenuPlayer()
		{
            // Each tab opens its own view and closes the other three, which are null until their
            // tab was first opened.
            zhaohuanshiView = UIManager.OpenView(UIConfigDefine.UIMainPlayerView) as UIMainPlayerView;
            beastView?.Close();
            bagView?.Close();
            systemView?.Close();
            ShowSelectButtonColor(0);
        }

        void OnClickBeast()
        {
            beastView = UIManager.OpenView(UIConfigDefine.UISummonerView) as UISummonerView;
            zhaohuanshiView?.Close();
            bagView?.Close();
            systemView?.Close();
            ShowSelectButtonColor(1);
        }

        void OnClickBag()
        {
            bagView = UIManager.OpenView(UIConfigDefine.UIWarehouseView) as UIWarehouseView;
            zhaohuanshiView?.Close();
            beastView?.Close();
            systemView?.Close();
            ShowSelectButtonColor(2);
        }

        void OnClickSystem()
        {
            systemView = UIManager.OpenView(UIConfigDefine.UISystemView) as UISystemView;
            zhaohuanshiView?.Close();
            beastView?.Close();
            bagView?.Close();
            ShowSelectButtonColor(3);
        }

		void OnClickClose()
		{
		}

		void OnSystemSetting()
		{
		}

		void OnClickShop()
		{
		}

		void Button_UpLevel()
		{
		}

		void OnRolePropertyChange()
		{
		}

		void OnUpdateTopHPSlider()
		{
			LevelRuntime levelRuntime = BattleRuntime.Instance.levelRuntime;
			NumberSuperValue currValue = levelRuntime.currHp;
			NumberSuperValue maxValue = levelRuntime.maxHp;
			sliderHP.value = currValue % maxValue;
			text_HP.text = currValue.ToNumberString();
            // Label by monster type: boss, jingying, and every other type falls through to the
            // last branch.
            if (levelRuntime.monsterType == MonsterType.boss)
            {
                text_LevelInfo.text = "BOSS";
            }else if (levelRuntime.monsterType == MonsterType.jingying)
            {
                text_LevelInfo.text = "精英怪";
            }
            else
            {
                text_LevelInfo.text = "小怪";
            }
            // Gives the 1-based position within the boss cycle. With bossLevelInterval 5, level 7
            // gives (6 % 5) + 1 = 2, shown as "2/5". Level 5 gives "5/5" and level 6 restarts at
            // "1/5".
            text_boss_Tisp.text = ((levelRuntime.currLevelId - 1) % levelRuntime.bossLevelInterval + 1).ToString() +
                "/" + levelRuntime.bossLevelInterval.ToString();
			text_Level.text = $"第{levelRuntime.currLevelId}关";
		}

		void OnUpdateGold()
		{
		}

        /// <summary>
        /// Fixed at four entries, matching the four tab buttons filled in OnLoad.
        /// </summary>
        ImageCus[] buttonImages = new ImageCus[4]; 
	}
}
