/*
 * Panel with six buttons, each calling PlayerDatas.LaunchSummoner with a fixed first argument from
 * 1 to 6 and a count of 1, 10 or 100. The N buttons pass 1 to 3, the S buttons pass 4 to 6, and
 * the S handlers also call RefshUI. Show and Close only toggle the panel's GameObject.
 */
using HotfixScript.PropertyData;
using UIFramework;

namespace HotfixScript.View
{
    class Zhaohuan_hunshi
    {
        AComponent uiAcom;

        public Zhaohuan_hunshi(AComponent aComponent) {
            uiAcom = aComponent;
            uiAcom.InitComponent();
            uiAcom.SetButtonClickEvent("ButtonN1", OnClickZhaohuan1);
            uiAcom.SetButtonClickEvent("ButtonN10", OnClickZhaohuan10);
            uiAcom.SetButtonClickEvent("ButtonN100", OnClickZhaohuan100);
            uiAcom.SetButtonClickEvent("ButtonS1", OnClickZhaohuan1_G);
            uiAcom.SetButtonClickEvent("ButtonS10", OnClickZhaohuan10_G);
            uiAcom.SetButtonClickEvent("ButtonS100", OnClickZhaohuan100_G);
        }


        public void Show() {
            uiAcom.gameObject.SetActive(true);
        }

        public void Close()
        {
            uiAcom.gameObject.SetActive(false);
        }

        void RefshUI() {

        }

        void OnClickZhaohuan1() {
            PlayerDatas.Instance.LaunchSummoner(1, 1);
        }
        void OnClickZhaohuan10() {
            PlayerDatas.Instance.LaunchSummoner(2, 10);
        }
        void OnClickZhaohuan100() {
            PlayerDatas.Instance.LaunchSummoner(3, 100);
        }

        void OnClickZhaohuan1_G()
        {
            PlayerDatas.Instance.LaunchSummoner(4, 1);
            RefshUI();
        }
        void OnClickZhaohuan10_G()
        {
            PlayerDatas.Instance.LaunchSummoner(5, 10);
            RefshUI();
        }
        void OnClickZhaohuan100_G()
        {
            PlayerDatas.Instance.LaunchSummoner(6, 100);
            RefshUI();
        }

    }
}
