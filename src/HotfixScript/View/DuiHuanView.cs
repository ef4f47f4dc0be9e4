/*
 * Shows two daily exchanges, one for gold and one for the currency added through AddMoney, each
 * with a few free uses and then ad-gated uses up to a daily cap. The constructor reads both rules
 * from comma-separated game config strings. The click handlers check the use counters in
 * PlayerDatas.duihuanAdPro, then either pay out at once or request a reward ad whose callback
 * pays. Each payout bumps its counter and calls OnShow again so the labels and ad icons follow the
 * new counts.
 */
using System;
using UIFramework;
using UnityEngine;
using HotfixScript.PropertyData;
using DataConfig;
using HotfixScript.Runtime;
using HUnityFrame;

namespace HotfixScript.View
{
	//兑换界面
	class DuiHuanView : UICompBase
	{
		/// <summary>
		/// Gold rule fields: percent of level gold paid per use, free uses per day, and total uses
		/// per day.
		/// </summary>
		int goldRatio,goldDailyFreeNum, goldDailyTotalNum;
		/// <summary>
		/// Second-exchange rule fields: amount paid per use, free uses per day, and total uses per
		/// day.
		/// </summary>
		int zhuanshiNum, zhuanshiDailyFreeNum, zhuanshiDailyTotalNum;

		/// <summary>
		/// Reward-ad slot ids, taken from the fourth field of each config string.
		/// </summary>
		string adSlot1 = "", adSlot2 = "";
		public DuiHuanView(AComponent aComponent) : base(aComponent)
		{

			uiACom.SetButtonClickEvent("ButtonFree1", OnButtonFree1);
			uiACom.SetButtonClickEvent("ButtonFree2", OnButtonFree2);
			// Each string needs four comma-separated fields in the order ratio, free count, total
			// count, ad slot. For example, "50,2,5,x" pays half the level gold, makes uses 1 and 2
			// free and uses 3 to 5 need an ad. A numeric field that fails TryParse becomes 0.
			var goldFields = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.duihuanGoldId).Split(',');
			var zhuanshiFields = ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.duihuanZhuanshi).Split(',');
			int.TryParse(goldFields[0], out goldRatio);
			int.TryParse(goldFields[1], out goldDailyFreeNum);
			int.TryParse(goldFields[2], out goldDailyTotalNum);
			adSlot1 = goldFields[3];
			int.TryParse(zhuanshiFields[0], out zhuanshiNum);
			int.TryParse(zhuanshiFields[1], out zhuanshiDailyFreeNum);
			int.TryParse(zhuanshiFields[2], out zhuanshiDailyTotalNum);
			adSlot2 = zhuanshiFields[3];

		}

		protected override void OnShow()
		{
			uiACom.GetComp<UITextMeshProCus>("TextAward1").text = BattleRuntime.Instance.levelRuntime.addLevelGold.CalcMaxValueRatio(goldRatio*0.01f).ToNumberString();
			uiACom.GetComp<UITextMeshProCus>("TextAward2").text = zhuanshiNum.ToString();
			// duihuanNum1 and duihuanNum2 count uses today; the label shows the uses left against
			// the total.
			var goldUsedNum = PlayerDatas.Instance.duihuanAdPro.duihuanNum1;
			var zhuanshiUsedNum = PlayerDatas.Instance.duihuanAdPro.duihuanNum2;
			uiACom.GetComp<UITextMeshProCus>("TextDaily1").text = string.Format("（今日可用{0}/{1}）", goldDailyTotalNum - goldUsedNum, goldDailyTotalNum);
			uiACom.GetComp<UITextMeshProCus>("TextDaily2").text = string.Format("（今日可用{0}/{1}）", zhuanshiDailyTotalNum - zhuanshiUsedNum, zhuanshiDailyTotalNum);
			// The ad badge appears once the free uses are spent. With 2 free uses it shows from
			// the third use on.
			uiACom.GetGameObject("ImageAd1").SetActive(goldUsedNum >= goldDailyFreeNum);
			uiACom.GetGameObject("ImageAd2").SetActive(zhuanshiUsedNum >= zhuanshiDailyFreeNum);
		}

		void OnButtonFree1()
		{
			var usedNum = PlayerDatas.Instance.duihuanAdPro.duihuanNum1;
			// The daily cap is checked first, so a spent exchange shows the popup instead of an
			// ad.
			if (usedNum >= goldDailyTotalNum)
			{
				EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "今日次数已用完");
				return;
			}
			if (usedNum < goldDailyFreeNum)
			{
				PushGold();
				return;
			}
			// Past the free uses, the gold is paid only in the ad's success callback.
			PanleAdapterComp.Instance.LoadRewardAd(adSlot1, PushGold);
		}

		void OnButtonFree2()
		{
			var usedNum = PlayerDatas.Instance.duihuanAdPro.duihuanNum2;
			if (usedNum >= zhuanshiDailyTotalNum)
			{
				EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "今日次数已用完");
				return;
			}
			if (usedNum < zhuanshiDailyFreeNum)
			{
				PushZhuanshi();
				return;
			}
			PanleAdapterComp.Instance.LoadRewardAd(adSlot2, PushZhuanshi);
		}

		void PushGold()
		{
			// When both counters are still zero, this is the first exchange of either kind since
			// they were cleared, so the current server time is stored as dateTime.
			if(PlayerDatas.Instance.duihuanAdPro.duihuanNum1 == 0 && PlayerDatas.Instance.duihuanAdPro.duihuanNum2 == 0)
			{
				PlayerDatas.Instance.duihuanAdPro.dateTime = PlatformDataComp.Instance.serverTime.ToString();
			}
			PlayerDatas.Instance.duihuanAdPro.duihuanNum1++;
			// The same percent-of-level-gold formula as the TextAward1 preview, evaluated at
			// payout time.
			PlayerDatas.Instance.Gold += BattleRuntime.Instance.levelRuntime.addLevelGold.CalcMaxValueRatio(goldRatio * 0.01f);
			EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
			// Redraws the labels so the counts and ad badges match the incremented counter.
			OnShow();
		}

		void PushZhuanshi()
		{
			if (PlayerDatas.Instance.duihuanAdPro.duihuanNum1 == 0 && PlayerDatas.Instance.duihuanAdPro.duihuanNum2 == 0)
			{
				PlayerDatas.Instance.duihuanAdPro.dateTime = PlatformDataComp.Instance.serverTime.ToString();
			}
			PlayerDatas.Instance.duihuanAdPro.duihuanNum2++;
			PlayerDatas.Instance.AddMoney(zhuanshiNum);
			OnShow();
		}
	}
}
