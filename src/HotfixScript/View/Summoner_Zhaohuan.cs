/*
 * Holds the Zhaohuan_Jipin and Zhaohuan_hunshi sub-panels and switches between them with Button1
 * and Button2, so that one is shown while the other is closed; showing the view raises GuideCheck
 * and always starts on the Jipin panel.
 */
using HotfixScript.PropertyData;
using UIFramework;

namespace HotfixScript.View
{
    class Summoner_Zhaohuan : UICompBase
    {
        Zhaohuan_Jipin zhaohuan_Jipin;
        Zhaohuan_hunshi zhaohuan_Hunshi;

        public Summoner_Zhaohuan(AComponent aComponent) : base(aComponent) {

            zhaohuan_Jipin = new Zhaohuan_Jipin(uiACom.GetComp<AComponent>("jipinSummoner"));
            zhaohuan_Hunshi = new Zhaohuan_hunshi(uiACom.GetComp<AComponent>("hunshiSummoner"));

            uiACom.SetButtonClickEvent("Button1", OnClickJipin);
            uiACom.SetButtonClickEvent("Button2", OnClickHunshi);
        }

        protected override void OnShow()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.GuideCheck, 8);
            // Showing Jipin also resets its single or ten selection back to single.
            OnClickJipin();
        }

        protected override void OnClose()
        {
        }

        private void OnClickJipin()
        {
            zhaohuan_Jipin.Show();
            zhaohuan_Hunshi.Close();
        }

        private void OnClickHunshi()
        {
            zhaohuan_Jipin.Close();
            zhaohuan_Hunshi.Show();
        }
    }
}
