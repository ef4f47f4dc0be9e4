/*
 * Drives the menu screens opened from the battle HUD by tapping named controls, then checks label
 * text and the fields of PlayerDatas. The constructor makes sure a game is logged in before each
 * test. The tests share one running game through the collection fixture, so gold, summoners and
 * guide logs set by one test are still there in the next. The class runs under the custom orderer
 * named in its attribute, and the rebirth test, which replaces PlayerDatas.Instance, is its last
 * method. Hint, Rows and ClickThroughGuide are the shared checks: popups raised by a click, the
 * number of visible list rows, and a guide tapped through to its end.
 */
using System.Linq;
using DataConfig;
using HotfixScript;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The menu screens opened from the battle HUD: player (2), summoner (3), warehouse (4), shop (5) with the
    /// confirm box (9). Each test taps buttons by name and reads the labels and PlayerDatas; the rebirth runs last.
    /// </summary>
    [Collection("Game 4 Menu")]
    [TestCaseOrderer("Game.Tests.SourceOrderer", "Game.Tests")]
    public class MenuViewTests
    {
        /// <summary>
        /// Pd reads PlayerDatas.Instance again on every use. After a rebirth or a save download
        /// swaps the instance, Pd already points at the new one, while a local such as `before`
        /// keeps the old object.
        /// </summary>
        static PlayerDatas Pd => PlayerDatas.Instance;

        public MenuViewTests(GameFixture game)
        {
            // xUnit creates a new class instance for each test, so this runs before every test.
            // Without it, PlayerDatas.Instance and the battle HUD that OpenMenu clicks would not
            // be ready when a test runs on its own.
            GameFixture.EnsureLoggedIn();
        }

        /// <summary>Taps without running a frame, so the battle cannot change gold before the check.</summary>
        static void Tap(string name) => Assert.True(UIManager.Click(name), "nothing to click named " + name);

        /// <summary>
        /// Returns null when the path is not active or carries no UITextMeshProCus. An assertion
        /// against a string then fails with a null actual value instead of throwing.
        /// </summary>
        static string Text(string path) => UIManager.FindActive(path)?.GetComponent<UITextMeshProCus>()?.text;

        /// <summary>
        /// Only active objects count, so rows or popups that exist but are hidden read as absent.
        /// </summary>
        static bool Shown(string path) => UIManager.FindActive(path) != null;

        static string Hint(string button)
        {
            // The popup count is taken before the click, so NextPopup reads only a popup raised by
            // this click and never an older one.
            int since = GameFixture.Popups.Count;
            GameFixture.Click(button);
            return GameFixture.NextPopup(since, 2);
        }

        /// <summary>Opens a menu view through the HUD's Button1..4 (the HUD opens view 2 itself when it shows).</summary>
        static void OpenMenu(int button, int viewId)
        {
            // The HUD button is clicked only when the view is not already open, so a menu the HUD
            // opened itself gets no second click.
            if (!GameFixture.IsOpen(viewId)) GameFixture.Click("UIBattleView/Button" + button);
            // Checked after the click, so a wrong button-to-view pairing fails here and names the
            // view id.
            Assert.True(GameFixture.IsOpen(viewId), "view " + viewId + " did not open");
        }

        /// <summary>The guide a screen asks for: its dialog, then its arrow on a control lifted onto the top canvas; a tap
        /// on the control closes it, and it is logged as seen.</summary>
        static void ClickThroughGuide(int guideId, string dialog, string control)
        {
            // The guide id must already be in guideLogValues while the guide is still showing,
            // which means it is logged when it opens, not when it closes.
            Assert.Contains(guideId, Pd.playerPro.guideLogValues);
            Assert.Contains(dialog, GameFixture.Texts(UIConfigDefine.UIGuideView));
            // The first tap moves past the dialog. The second tap hits the target through its copy
            // under TopCanvas and closes the guide.
            GameFixture.Click("ImageDlalog");
            GameFixture.Click("TopCanvas/" + control);
            Assert.False(GameFixture.IsOpen(UIConfigDefine.UIGuideView));
        }

        /// <summary>
        /// Counts visible rows Item(0), Item(1)… and stops at the first one not active. Example:
        /// Item(0)–Item(2) active and Item(3) absent gives 3. If Item(0) is hidden the count is 0,
        /// whatever comes after it.
        /// </summary>
        static int Rows(string list)
        {
            int n = 0;
            while (Shown(list + "/Scroll View/Content/Item(" + n + ")")) n++;
            return n;
        }

        [Fact]
        public void PlayerViewLevelsUpAndUnlocksSkills()
        {
            OpenMenu(1, UIConfigDefine.UIMainPlayerView);
            GameFixture.Click("UIMainPlayerView/Button1");
            // A large gold balance is set so the ten-level step can be paid. Button10 then makes
            // TextGold show the cost for 10 levels.
            Pd.Gold = new NumberSuperValue(1000000);
            GameFixture.Click("propertyView/Button10");
            Assert.Equal(Pd.GetPlayerUpLevelGoldNumber(10).ToNumberString(), Text("propertyView/TextGold"));
            int level = Pd.PlayerLevel;
            // The values are copied with Clone before the level-up, so the checks below compare
            // against values from before it.
            NumberSuperValue gold = Pd.Gold.Clone(), attack = Pd.playerAttackValue.Clone(), cost = Pd.GetPlayerUpLevelGoldNumber(10);
            // Tap is used instead of Click so no battle frame can change gold between the snapshot
            // and the level-up.
            Tap("propertyView/ButtonLvUp");
            Assert.Equal(level + 10, Pd.PlayerLevel);
            // Gold must drop by exactly the ten-level cost, compared with NumberSuperValue's own
            // operators.
            Assert.True(gold - cost == Pd.Gold);
            Assert.True(Pd.playerAttackValue > attack, attack.ToNumberString() + " -> " + Pd.playerAttackValue.ToNumberString() + " ratio " + Pd.currAttackRatio);
            Assert.EndsWith("Lv." + Pd.PlayerLevel, Text("propertyView/TextLevel"));
            Assert.Equal("点击伤害：" + Pd.playerAttackValue.ToNumberString(), Text("propertyView/TextAttack"));
            GameFixture.Click("propertyView/ButtonMax");
            Tap("propertyView/ButtonLvUp");
            // ButtonMax must buy at least two more levels than the earlier ten. Example: starting
            // at level 1, the ten-step gives 11, and Max must reach 13 or more.
            Assert.True(Pd.PlayerLevel > level + 11);

            // Skills: one row per skill. At level 5 with none owned, the first (level 3) unlocks, then upgrades along its
            // chain; the second waits for level 8.
            Pd.Gold = new NumberSuperValue(1000000);
            // Level id 5 and an empty skill array fix the state the rows depend on: the first
            // skill can be unlocked, and the second still shows its level requirement.
            Pd.CurrLevelId = 5;
            Pd.battleBag.skills = new SkillPro[0];
            GameFixture.Click("UIMainPlayerView/Button2");
            const string row = "skillView/Scroll View/Content/Item(0)/";
            Assert.Equal(3, Rows("skillView"));
            Assert.Equal("8关可解锁", Text("skillView/Scroll View/Content/Item(1)/Text_ButtonDesc"));
            Assert.Equal("可解锁技能", Text(row + "Text_ButtonDesc"));
            // The skill guide points at this row's button; the tap through it unlocks the skill.
            ClickThroughGuide(2, "技能可以造成大量伤害，通关就能解锁更多技能。", "Button");
            // Single() requires exactly one owned skill after the unlock, with config 101.
            Assert.Equal(101, Pd.battleBag.skills.Single().configId);
            Assert.Equal("升级", Text(row + "Text_ButtonDesc"));
            Assert.Equal(Pd.GetSkillUpLevelCostNumber(101).ToNumberString(), Text(row + "Text_Cost"));
            GameFixture.Click(row + "Button");
            // Two upgrades move the config id along the chain, 101 → 102 → 103. The row then shows
            // the max-level label and the description of 103.
            GameFixture.Click(row + "Button");
            Assert.Equal(103, Pd.battleBag.skills.Single().configId);
            Assert.Equal("已满级", Text(row + "Text_ButtonDesc"));
            Assert.Equal("对4个敌人造成8倍攻击的物理伤害", Text(row + "TextDesc"));

            // The equipment tab is closed in this version.
            Assert.Equal("暂未开放", Hint("UIMainPlayerView/Button3"));
        }

        [Fact]
        public void SummonerViewShowsFormationsAndBarracks()
        {
            OpenMenu(2, UIConfigDefine.UISummonerView);
            Assert.Contains("人族同心", Text("view_FettersPro/TextFetters"));
            // ImageMenu2 switches propertyView to the battle-bonus tab that view_battlePro/Text_1
            // is read from.
            GameFixture.Click("propertyView/ImageMenu2");
            Assert.StartsWith("近战加成：", Text("view_battlePro/Text_1"));

            // Formations (the summoner guide's arrow opens the tab): unlock the second one, then ten levels at once;
            // ButtonFormation shows its slot in the scene.
            Pd.Gold = new NumberSuperValue(1000000);
            Pd.CurrLevelId = 5;
            ClickThroughGuide(5, "这里可以查看召唤师的羁绊和属性加成。", "Button2");
            const string row = "FormatView/Scroll View/Content/Item(1)/";
            // Formation 2 has no data before the unlock. The level read right after unlocking is
            // the base for the +10 check.
            Assert.Null(Pd.GetFormationDataPro(2));
            Assert.Equal("可解锁阵形", Text(row + "TextLevel"));
            GameFixture.Click(row + "Button");
            int level = Pd.GetFormationDataPro(2).level;
            NumberSuperValue attack = Pd.GetFormationAttackNumber(2);
            GameFixture.Click("FormatView/ImageMenu3");
            // After ImageMenu3, the row's cost label must match the cost for 10 levels, and the
            // next click must add exactly 10 levels.
            Assert.Equal(Pd.GetFormatUpLevelCostNumber(2, 10).ToNumberString(), Text(row + "TextCost"));
            GameFixture.Click(row + "Button");
            Assert.Equal(level + 10, Pd.GetFormationDataPro(2).level);
            Assert.Equal("Lv." + (level + 10), Text(row + "TextLevel"));
            Assert.True(Pd.GetFormationAttackNumber(2) > attack, attack.ToNumberString() + " -> " + Pd.GetFormationAttackNumber(2).ToNumberString());
            Assert.Equal("攻击力：" + Pd.GetFormationAttackNumber(2).ToNumberString(), Text(row + "TextDesc"));
            GameFixture.Click(row + "ButtonFormation");
            // ButtonFormation must make a scene object named formation_2 findable. The drag below
            // drops onto it by that name.
            Assert.NotNull(GameObject.Find("formation_2"));

            // Barracks: quality tabs, details, one-key star-up, then a drag onto formation 2.
            for (int i = 0; i < 3; i++) Pd.AddSummonerd(101, 1, 0);
            Pd.AddSummonerd(103, 1, 0);
            GameFixture.Click("UISummonerView/Button3");
            // n counts quality-1 summoners, which is the tab the barracks list shows first.
            int n = Pd.battlePro.summoneds.Count(s => s.quality == 1);
            Assert.Equal(n, Rows("BarracksView"));
            GameFixture.Click("BarracksView/ImageMenu2");
            Assert.Equal(Pd.battlePro.summoneds.Count(s => s.quality == 2), Rows("BarracksView"));
            GameFixture.Click("BarracksView/ImageMenu1");
            GameFixture.Click("BarracksView/Scroll View/Content/Item(0)/Button");
            Assert.Contains(Text("BarracksView/SummonerWin/TextName"), SummonedConfigCategory.Instance.GetAll().Values.Select(c => c.name));
            // After a plain click and 20 frames, the drag hint must still be hidden. Only a held
            // press starts the pick-up.
            GameFixture.Pump(20);
            Assert.False(Shown("BarracksView/drapTips"));
            GameFixture.Click("BarracksView/SummonerWin/ImageMask");

            GameFixture.Click("BarracksView/ButtonRight2");
            // The one-key star-up finishes over several frames, so the test waits until both the
            // data and the visible row count agree.
            Assert.True(GameFixture.PumpUntil(() => Pd.battlePro.summoneds.Any(s => s.configId == 101 && s.starLevel == 1)
                && Rows("BarracksView") == Pd.battlePro.summoneds.Count(s => s.quality == 1)), "no star-up");
            Assert.True(Rows("BarracksView") <= n - 2);
            // Star sort: placed summoners first, then the highest star.
            GameFixture.Click("BarracksView/ButtonSort2");
            // Rebuilds the star sort in LINQ: summoners seated in a formation first, then higher
            // star first. First() is the summoner expected in Item(0).
            var top = Pd.battlePro.summoneds.Where(s => s.quality == 1).OrderByDescending(s => Pd.GetFormationDataBySummonerId(s.Id) != null)
                .ThenByDescending(s => s.starLevel).First();
            // The star image's sprite is named after the star level as text, e.g. "1" for star 1.
            Assert.Equal(top.starLevel.ToString(), UIManager.FindActive("BarracksView/Scroll View/Content/Item(0)/Image_Star").GetComponent<ImageCus>().sprite.name);

            // The drag, as the host's finger does it: a press held 0.2 s picks the first row up, the finger entering ImageDrap
            // opens the formation edit, and letting go on slot 2 seats the summoner there; it leaves the list and fights.
            Assert.Null(Pd.GetFormationDataBySummonerId(top.Id));
            Assert.True(UIManager.Press("BarracksView/Scroll View/Content/Item(0)/Button"));
            GameFixture.Pump(20);
            Assert.True(Shown("BarracksView/drapTips"));
            Assert.True(UIManager.Enter("BarracksView/ImageDrap"));
            // Moving onto ImageDrap switches the battle into formation editing before the drop.
            Assert.True(BattleRuntime.Instance.isFormationEditState);
            int rows = Rows("BarracksView");
            Assert.True(UIManager.Click("formation_2"));
            // The row leaves the list as soon as the drop click happens. Leaving edit mode only
            // shows after the next frame, hence the Frame call.
            Assert.Equal(rows - 1, Rows("BarracksView"));
            GameFixture.Frame();
            Assert.False(BattleRuntime.Instance.isFormationEditState);
            Assert.Equal(top.Id, Pd.GetFormationDataPro(2).summonerId);
            // Assert.Same checks that combat slot 2 holds the same SummonedPro object as the list
            // entry, not just an equal one.
            Assert.Same(top, BattleRuntime.Instance.GetSummonerCombat(2).summonedPro);
            // The summoning tab is closed in this version.
            Assert.Equal("暂未开放", Hint("UISummonerView/Button4"));
        }

        [Fact]
        public void WarehouseFindsAndUpgradesTreasures()
        {
            OpenMenu(3, UIConfigDefine.UIWarehouseView);
            // Soul is added before the balances are read, so the expected values below are
            // computed from the new total.
            Pd.AddSoul(200);
            int soul = Pd.SoulMoney, found = Pd.treasureBag.findCount;
            // The dig cost is looked up under findCount + 1, the entry for the next dig. With 2
            // treasures found, entry 3 is read.
            int cost = TreasureFindCostConfigCategory.Instance.Get(found + 1).costSoul;
            Assert.Equal("当前魂石：" + soul, Text("findtreasure/Text_Desc1"));
            Assert.Equal("发掘新宝藏所需：" + cost, Text("findtreasure/Text_Desc2"));
            GameFixture.Click("findtreasure/Button");
            // The treasure array must grow by one, and its length must equal the old findCount +
            // 1.
            Assert.Equal(found + 1, Pd.treasureBag.treasures.Length);
            Assert.Equal(soul - cost, Pd.SoulMoney);
            Assert.Equal("当前魂石：" + Pd.SoulMoney, Text("findtreasure/Text_Desc1"));

            // The new treasure's row index equals the old findCount. With 2 found, that is
            // Item(2).
            string row = "TreasureView/Scroll View/Content/Item(" + found + ")/";
            var treasure = Pd.treasureBag.treasures[found];
            var config = TreasureConfigCategory.Instance.Get(treasure.configId);
            Assert.Equal(config.name, Text(row + "TextName"));
            Assert.Equal("Lv.1", Text(row + "TextLevel"));
            soul = Pd.SoulMoney;
            GameFixture.Click(row + "Button");
            Assert.Equal(2, treasure.level);
            // An upgrade from level 1 costs the config's nextLvCost in soul.
            Assert.Equal(soul - config.nextLvCost, Pd.SoulMoney);
            Assert.Equal("Lv.2", Text(row + "TextLevel"));
        }

        [Fact]
        public void ShopChestsSoulShopAndExchange()
        {
            OpenMenu(4, UIConfigDefine.UIShopView);
            // Video chest 1: the ad stand-in answers as a watched video, the reward lands and the cooldown runs.
            int money = Pd.playerPro.money, soul = Pd.SoulMoney, heroes = Pd.battlePro.summoneds.Length;
            GameFixture.Click("BaoxiangView/baoxiang1");
            Assert.Equal("10", Text("chestWin/TextMoney"));
            int since = GameFixture.Popups.Count;
            GameFixture.Click("chestWin/Button");
            // The chest reward arrives frames after the click, so the test waits for the popup
            // among those raised after `since`.
            Assert.True(GameFixture.PumpUntil(() => GameFixture.Popups.Skip(since).Contains("宝箱获取成功")), "no chest reward");
            Assert.Equal(money + 10, Pd.playerPro.money);
            Assert.Equal(soul + 5, Pd.SoulMoney);
            Assert.Equal(heroes + 1, Pd.battlePro.summoneds.Length);
            // The range allows the cooldown to be up to two seconds short of 600, for time passed
            // between the reward and this check.
            Assert.InRange(Pd.chestAwardPro.cds[0] - Pd.playerPro.totalSeco, 598, 600);
            GameFixture.Pump(70);
            string cd = Text("BaoxiangView/TextCD1");
            Assert.Matches(@"^00:(09:5\d|10:00)$", cd);
            GameFixture.Pump(130);
            // The label read after 70 frames must change within another 130 frames, which proves
            // the countdown is running.
            Assert.NotEqual(cd, Text("BaoxiangView/TextCD1"));

            // Soul shop: eight priced offers, buy one with diamonds, force a refresh through the confirm box.
            GameFixture.Click("UIShopView/Button2");
            // Diamonds are added so both the offer and the paid refresh can be afforded. Each
            // costs 20, as the checks below show.
            Pd.AddMoney(500);
            money = Pd.playerPro.money;
            Assert.Equal(money.ToString(), Text("SoulView/Textzhuanshi"));
            // Item_1…Item_8 must show the prices of ShopAdSoulConfig entries 1…8, in that order.
            for (int i = 1; i <= 8; i++)
                Assert.Equal(ShopAdSoulConfigCategory.Instance.Get(i).money.ToString(), Text("SoulView/Item_" + i + "/TextZhuanshi"));
            var offer = Pd.soulShopAdPro.soulItems[0];
            GameFixture.Click("SoulView/Item_1/Button");
            Assert.Equal(SummonedConfigCategory.Instance.Get(offer.summonerId).name, Text("SoulView/SummonerWin/TextName"));
            heroes = Pd.battlePro.summoneds.Length;
            GameFixture.Click("SoulView/SummonerWin/ButtonBuy");
            Assert.Equal(money - 20, Pd.playerPro.money);
            // The bought summoner is appended to the list, so it sits at the old length as its
            // index.
            Assert.Equal(offer.summonerId, Pd.battlePro.summoneds[heroes].configId);
            Assert.Equal((money - 20).ToString(), Text("SoulView/Textzhuanshi"));

            GameFixture.Click("SoulView/Button");
            Assert.True(GameFixture.IsOpen(UIConfigDefine.UIComfigCanelView));
            Assert.Equal("立即刷新需要消耗20钻石，确定吗？", Text("UIComfigCanelView/TextDesc"));
            GameFixture.Click("UIComfigCanelView/ButtonCanel");
            // Cancelling the refresh confirm must leave diamonds unchanged. The OK that follows
            // takes a second 20, giving money − 40 in total.
            Assert.Equal(money - 20, Pd.playerPro.money);
            GameFixture.Click("SoulView/Button");
            GameFixture.Click("UIComfigCanelView/ButtonOK");
            Assert.False(GameFixture.IsOpen(UIConfigDefine.UIComfigCanelView));
            Assert.Equal(money - 40, Pd.playerPro.money);
            Assert.InRange(Pd.soulShopAdPro.nextRefshTime - Pd.playerPro.totalSeco, 3598, 3600);
            // The countdown refreshes the offers itself when the time is up.
            Pd.soulShopAdPro.nextRefshTime = Pd.playerPro.totalSeco;
            GameFixture.Pump(70);
            Assert.True(Pd.soulShopAdPro.nextRefshTime > Pd.playerPro.totalSeco + 3000);
            Assert.StartsWith("下次刷新时间：", Text("SoulView/TextNextRefshTime"));

            // Exchange: three free uses a day, then each needs a (stand-in) video, five in all.
            GameFixture.Click("UIShopView/Button3");
            int used = Pd.duihuanAdPro.duihuanNum1;
            // The label shows 5 minus the uses already made today. After 4 uses it reads 1/5.
            Assert.Equal("（今日可用" + (5 - used) + "/5）", Text("DuiHuanView/TextDaily1"));
            NumberSuperValue gold = Pd.Gold;
            GameFixture.Click("DuiHuanView/ButtonFree1");
            Assert.Equal(used + 1, Pd.duihuanAdPro.duihuanNum1);
            Assert.True(Pd.Gold > gold);
            while (Pd.duihuanAdPro.duihuanNum1 < 3) GameFixture.Click("DuiHuanView/ButtonFree1");
            Assert.True(Shown("DuiHuanView/ImageAd1"));
            GameFixture.Click("DuiHuanView/ButtonFree1");
            // A click with the ad marker showing does not count at once. The count goes to 4 only
            // after frames have passed.
            Assert.Equal(3, Pd.duihuanAdPro.duihuanNum1);
            Assert.True(GameFixture.PumpUntil(() => Pd.duihuanAdPro.duihuanNum1 == 4), "no ad reward");
            // the save that follows an ad reward holds it
            Assert.Equal(4, new PlayerDatas(Application.persistentDataPath, PlatformDataComp.Instance.fileName).duihuanAdPro.duihuanNum1);
            Assert.Equal("（今日可用1/5）", Text("DuiHuanView/TextDaily1"));
            money = Pd.playerPro.money;
            GameFixture.Click("DuiHuanView/ButtonFree2");
            Assert.Equal(money + 50, Pd.playerPro.money);
        }

        [Fact]
        public void RefusalsShowTheirHints()
        {
            // Not enough gold for a level-up.
            OpenMenu(1, UIConfigDefine.UIMainPlayerView);
            GameFixture.Click("UIMainPlayerView/Button1");
            // Button100 selects the 100-level step. With gold at 0 the level-up must be refused
            // and the level must stay the same.
            GameFixture.Click("propertyView/Button100");
            Pd.Gold = new NumberSuperValue(0);
            int level = Pd.PlayerLevel;
            Assert.Equal("金币不足", Hint("propertyView/ButtonLvUp"));
            Assert.Equal(level, Pd.PlayerLevel);
            // Rebirth before the required boss count.
            Pd.battlePro.levelBossNum = 1;
            GameFixture.Click("UIMainPlayerView/Button4");
            Assert.Equal("到达3关后可以转生!", Text("reLifeView/Text_Desc"));
            Assert.Equal("关卡数不足", Hint("reLifeView/Button"));
            Assert.False(Shown("reLifeView/ImagePopup"));
            GameFixture.Click("UIMainPlayerView/Button4");

            // Max star: one-key star-up leaves star 5 summoners at 5.
            OpenMenu(2, UIConfigDefine.UISummonerView);
            // Three star-5 copies of 110 are added. The star-up must neither merge them nor raise
            // any star above 5.
            for (int i = 0; i < 3; i++) Pd.AddSummonerd(110, 1, 5);
            GameFixture.Click("UISummonerView/Button3");
            GameFixture.Click("BarracksView/ImageMenu5");
            int count = Pd.battlePro.summoneds.Count(s => s.configId == 110);
            bool done = false;
            // The handler is kept in a local so the same delegate can be removed later. Nothing
            // else changes to poll, so the finish is detected through OneKeyUpStarEvent.
            Event finished = () => done = true;
            EventSystem.Instance.AddEvent(EventIdDefine.OneKeyUpStarEvent, finished);
            GameFixture.Click("BarracksView/ButtonRight2");
            Assert.True(GameFixture.PumpUntil(() => done), "one-key star-up did not finish");
            // The listener is removed so it does not stay in the EventSystem after this test.
            EventSystem.Instance.RemoveEvent(EventIdDefine.OneKeyUpStarEvent, finished);
            Assert.Equal(count, Pd.battlePro.summoneds.Count(s => s.configId == 110));
            Assert.DoesNotContain(Pd.battlePro.summoneds, s => s.starLevel > 5);

            // Not enough soul to dig.
            OpenMenu(3, UIConfigDefine.UIWarehouseView);
            // All soul is spent, so the next dig is refused and findCount stays the same.
            Pd.CostSoul(Pd.SoulMoney);
            int found = Pd.treasureBag.findCount;
            Assert.Equal("魂石不足", Hint("findtreasure/Button"));
            Assert.Equal(found, Pd.treasureBag.findCount);

            // Chest cooldown, diamonds short in the soul shop, the daily exchange spent.
            OpenMenu(4, UIConfigDefine.UIShopView);
            // Chest 2's cooldown is set 60 seconds ahead, so opening it gives the wait hint and no
            // chest window.
            Pd.chestAwardPro.cds[1] = Pd.playerPro.totalSeco + 60;
            Assert.Equal("这不可以急的哦，耐心等待吧!", Hint("BaoxiangView/baoxiang2"));
            Assert.False(Shown("chestWin"));
            GameFixture.Click("UIShopView/Button2");
            // Diamonds are brought to 0 by adding their own negative. Both the offer and the paid
            // refresh are then refused.
            Pd.AddMoney(-Pd.playerPro.money);
            int heroes = Pd.battlePro.summoneds.Length;
            GameFixture.Click("SoulView/Item_1/Button");
            Assert.Equal("钻石不足", Hint("SoulView/SummonerWin/ButtonBuy"));
            Assert.Equal(heroes, Pd.battlePro.summoneds.Length);
            GameFixture.Click("SoulView/Button");
            Assert.Equal("钻石不足", Hint("UIComfigCanelView/ButtonOK"));
            GameFixture.Click("UIShopView/Button3");
            // A count of 5 for exchange 2 means all of today's uses are spent. The last check
            // confirms no refusal paid out any diamonds.
            Pd.duihuanAdPro.duihuanNum2 = 5;
            Assert.Equal("今日次数已用完", Hint("DuiHuanView/ButtonFree2"));
            Assert.Equal(0, Pd.playerPro.money);
        }

        [Fact]
        public void RebirthGivesSoulAndResetsTheGame()
        {
            OpenMenu(1, UIConfigDefine.UIMainPlayerView);
            // The plain confirm, which the rebirth guide points at, gives the soul once.
            var before = Pd;
            before.battlePro.levelBossNum = 12;
            int gain = before.GetSoulCalc(), soul = before.SoulMoney;
            // With levelBossNum set to 12, GetSoulCalc is expected to give 170 soul.
            Assert.Equal(170, gain);
            // Button4 is clicked only when the rebirth page is not showing, so the page ends up
            // open either way.
            if (!Shown("reLifeView/Button")) GameFixture.Click("UIMainPlayerView/Button4");
            Assert.StartsWith("将你目前的进度转换为魂石", Text("reLifeView/Text_Desc"));
            GameFixture.Click("reLifeView/Button");
            Assert.Equal(gain.ToString(), Text("reLifeView/TextLeft"));
            // Tapping through rebirth guide 4 presses its ButtonOK, the plain confirm, which
            // carries out the rebirth.
            ClickThroughGuide(4, "转生会把当前进度转换为魂石，让你变得更加强大！", "ButtonOK");
            Assert.NotSame(before, Pd);
            Assert.Equal(soul + gain, Pd.SoulMoney);
            // The new instance keeps the old soul plus the gain, while the player level starts
            // again at 1.
            Assert.Equal(1, Pd.PlayerLevel);
            Assert.True(GameFixture.PumpUntil(() => BattleRuntime.Instance != null && GameFixture.IsOpen(UIConfigDefine.UIBattleView)), "no battle after rebirth");

            // The video choice gives three times the soul.
            OpenMenu(1, UIConfigDefine.UIMainPlayerView);
            before = Pd;
            before.battlePro.levelBossNum = 12;
            soul = before.SoulMoney;
            if (!Shown("reLifeView/Button")) GameFixture.Click("UIMainPlayerView/Button4");
            GameFixture.Click("reLifeView/Button");
            GameFixture.Click("reLifeView/ButtonAD");
            Assert.True(GameFixture.PumpUntil(() => Pd != before), "no rebirth");
            // Reuses the gain from the first rebirth, with the boss count again set to 12.
            // Example: 170 becomes 510 soul added by the video choice.
            Assert.Equal(soul + 3 * gain, Pd.SoulMoney);
            Assert.True(GameFixture.PumpUntil(() => BattleRuntime.Instance != null && GameFixture.IsOpen(UIConfigDefine.UIBattleView)), "no battle after rebirth");
            // The new battle screen opens its first menu and the walking chest anew.
            Assert.True(GameFixture.PumpUntil(() => GameFixture.IsOpen(UIConfigDefine.UIMainPlayerView) && GameFixture.IsOpen(UIConfigDefine.UILineBaoxiangView)));
            // Nothing may have been recorded in GameFixture.Errors by the end of the class.
            Assert.Empty(GameFixture.Errors);
        }
    }
}
