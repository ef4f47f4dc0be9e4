namespace HotfixScript
{
    /// <summary>
    /// Screen ids. The values have gaps (11 to 19, 25 to 99), so a new screen must take an unused
    /// value and must not be found by counting.
    /// </summary>
    public class UIConfigDefine
    {
        public const int UIBattleView = 1;
        public const int UIMainPlayerView = 2;
        public const int UISummonerView = 3;
        public const int UIWarehouseView = 4;
        public const int UIShopView = 5;
        public const int UISystemView = 6;
        public const int UIFormatView = 7;
        public const int UIThreeSelectView = 8;
        public const int UIComfigCanelView = 9;
        public const int UILoginView = 10;
        public const int UIPopupTextView = 20;
        public const int UISettingView = 21;
        public const int UILineBaoxiangView = 22;
        public const int UIGuideView = 23;
        public const int UIUpdateDescView = 24;
        public const int UIFadeInOutView = 100;
    }
}
