using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ABundle;
using DataConfig;
using HotfixScript;
using HotfixScript.PropertyData;
using HotfixScript.Runtime;
using HUnityFrame;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Player data jobs through PlayerDatas as the login view and the menus use it: a logged-in
    /// player (PlatformDataComp), the save under a temp folder, GameRuntime (with its LoomComp) running.
    /// </summary>
    public class PlayerDataTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "pd-" + Guid.NewGuid().ToString("N"));
        readonly GameRuntime runtime = new GameRuntime();
        readonly List<string> tips = new List<string>();

        PlayerDatas Pd => PlayerDatas.Instance;

        public PlayerDataTests()
        {
            LoadConfigs();
            Directory.CreateDirectory(dir);
            var platform = new PlatformDataComp();
            platform.InitBase();
            platform.userId = "user1";
            platform.deviceUniqueIdentifier = "device1";
            runtime.InitBase();
            EventSystem.Instance.AddEvent<string>(EventIdDefine.PopupText, tips.Add);
            PlayerDatas.Instance = new PlayerDatas(dir, "save");
        }

        public void Dispose()
        {
            EventSystem.Instance.RemoveEvent<string>(EventIdDefine.PopupText, tips.Add);
            runtime.Destroy();
            PlatformDataComp.Instance?.Destroy();
            PlayerDatas.Instance = null;
            Directory.Delete(dir, true);
        }

        /// <summary>Loads every config category from the shipped bytes, as GameView does.</summary>
        internal static void LoadConfigs()
        {
            ABundleAsset bundle = new ABundleAsset();
            bundle.Initialize(false, null);
            LoadConfigHelper.InitAllConfig(typeof(GameConfigCategory).Assembly, name =>
                ((TextAsset)bundle.LoadAsset("DirPack/Config/" + name, typeof(TextAsset)).asset).bytes);
        }

        /// <summary>The battle view is ready: GameRuntime adds BattleRuntime.</summary>
        void StartBattle()
        {
            EventSystem.Instance.CallEvent(EventIdDefine.GameAssetReadyFinish);
            Assert.NotNull(BattleRuntime.Instance);
        }

        static NumberSuperValue N(int v) => new NumberSuperValue(v);

        static long V(NumberSuperValue n)
        {
            long v = 0;
            for (int i = n.currUnitType; i >= 0; i--) v = v * 10000 + n.values[i];
            return v;
        }

        [Fact]
        public void NewPlayerStartsAtLevelOneWithTheFirstFormation()
        {
            Assert.Equal("user1", Pd.playerPro.userId);
            Assert.Equal("device1", Pd.playerPro.deviceId);
            Assert.Equal(1, Pd.PlayerLevel);
            Assert.Equal(0, Pd.CurrLevelId);
            Assert.Equal(0, V(Pd.Gold));
            Assert.Equal(10, V(Pd.playerAttackValue));
            Assert.Equal(1, Pd.PlayerFormationId);
            Assert.Equal(1, Pd.GetFormationDataPro(1).level);
            Assert.Equal(5, Pd.threeSelectMaxNum);
            Assert.Equal(8, Pd.soulShopAdPro.soulItems.Count(i => i != null));
            // Each soul shop slot offers a summoner of its row at the row's star.
            foreach (var row in ShopAdSoulConfigCategory.Instance.GetAll())
            {
                var item = Pd.soulShopAdPro.soulItems[row.Key - 1];
                Assert.Contains(item.summonerId, row.Value.summonerIds);
                Assert.Equal(row.Value.starLv, item.starLevel);
            }
        }

        [Fact]
        public void SaveWritesTheFileAndLoadingReadsTheSamePlayer()
        {
            StartBattle();
            Pd.CurrLevelId = 10;
            Pd.Gold = N(100000);
            Pd.PlayerRoleUpLevel(3);
            Pd.FormatUpLevel(2, 1);
            Pd.FormatUpLevel(2, 1);
            Pd.SkillUpLevel(101);
            var summoner = Pd.AddSummonerd(103, 1, 2);
            Pd.SetSummonerToFormation(summoner.Id, 2);
            Pd.AddSoul(50);
            Pd.AddMoney(7);
            Pd.FindTreasure();
            Pd.Save();
            Assert.True(File.Exists(Path.Combine(dir, "save.xml")));

            var loaded = new PlayerDatas(dir, "save");
            Assert.Equal(Pd.Gold.toArray(), loaded.Gold.toArray());
            Assert.Equal(10, loaded.CurrLevelId);
            Assert.Equal(4, loaded.PlayerLevel);
            Assert.Equal(Pd.playerAttackValue.toArray(), loaded.playerAttackValue.toArray());
            Assert.Equal(Pd.SoulMoney, loaded.SoulMoney);
            Assert.Equal(7, loaded.playerPro.money);
            Assert.Equal(2, loaded.GetFormationDataPro(2).level);
            Assert.Equal(summoner.Id, loaded.GetFormationDataPro(2).summonerId);
            var s = loaded.GetSummoned(summoner.Id);
            Assert.Equal((103, 2), (s.configId, s.starLevel));
            Assert.NotNull(loaded.GetSkillProByConfig(101));
            Assert.Equal(Pd.treasureBag.treasures.Single().configId, loaded.treasureBag.treasures.Single().configId);
            Assert.Equal(Pd.soulShopAdPro.soulItems.Select(i => i.summonerId), loaded.soulShopAdPro.soulItems.Select(i => i.summonerId));

            // Records read back to back from one buffer: each leaves the index at the next.
            byte[] two = new SettingPro { saveDate = "20261215" }.GetBytes().Concat(new SettingPro { saveDate = "20261216" }.GetBytes()).ToArray();
            int at = 0;
            Assert.Equal("20261215", new SettingPro(two, ref at).saveDate);
            Assert.Equal("20261216", new SettingPro(two, ref at).saveDate);
            Assert.Equal(two.Length, at);
        }

        [Fact]
        public void LoadingAfterAnHourAwayPaysOfflineEarnings()
        {
            Pd.CurrLevelId = 1;
            Pd.Gold = N(1000);
            Pd.FormatUpLevel(2, 1);
            var summoner = Pd.AddSummonerd(101, 1, 0);
            Pd.SetSummonerToFormation(summoner.Id, 2);
            // What the level runtime holds at level 1, and the summoners' damage per second Save takes: a level
            // takes hp / damage seconds, 10 to 15 here; the boss's tripled hp (GameConfig 7) takes more than the
            // offline limit (GameConfig 6, 30 s), which ends the run before the boss is paid.
            Pd.LevelMaxHp = N(100);
            Pd.LevelAddGold = N(20);
            Pd.battlePro.summoerTotalSecoHurt = N(10).toArray();
            // Save() with the clock an hour back.
            Pd.battlePro.offlineTimeStr = DateTime.Now.AddHours(-1).ToString(CultureInfo.InvariantCulture);
            File.WriteAllText(Path.Combine(dir, "save.xml"), Convert.ToBase64String(Pd.GetAllBytes()));
            long gold = V(Pd.Gold);

            var loaded = new PlayerDatas(dir, "save");
            // The levels before the boss (every GameConfig 4 levels) are cleared; each pays the level gold
            // raised by one of its tier's upGoldRatios.
            int cleared = int.Parse(GameConfigCategory.Instance.Get(4).pamas) - 1;
            Assert.Equal(1 + cleared, loaded.CurrLevelId);
            int[] ratios = LevelConfigCategory.Instance.GetAll().Values.OrderBy(c => c.levelRect).First().upGoldRatios;
            Assert.InRange(V(loaded.Gold) - gold, cleared * V(Pd.GetPreRatioNumber(Pd.LevelAddGold, ratios.Min() * 0.01f, 1)),
                cleared * V(Pd.GetPreRatioNumber(Pd.LevelAddGold, ratios.Max() * 0.01f, 1)));
            Assert.InRange(loaded.playerPro.totalSeco, 3599, 3700);

            // From a save in the last tier the run stays in that tier: its upGoldRatios, no earlier tier's growth.
            Pd.CurrLevelId = 55;
            File.WriteAllText(Path.Combine(dir, "save.xml"), Convert.ToBase64String(Pd.GetAllBytes()));
            loaded = new PlayerDatas(dir, "save");
            Assert.Equal(55 + cleared, loaded.CurrLevelId);
            ratios = LevelConfigCategory.Instance.GetAll().Values.OrderBy(c => c.levelRect).Last().upGoldRatios;
            Assert.InRange(V(loaded.Gold) - gold, cleared * V(Pd.GetPreRatioNumber(Pd.LevelAddGold, ratios.Min() * 0.01f, 1)),
                cleared * V(Pd.GetPreRatioNumber(Pd.LevelAddGold, ratios.Max() * 0.01f, 1)));
        }

        [Fact]
        public void CurrenciesAddAndSpend()
        {
            int changes = 0;
            Event onChange = () => changes++;
            EventSystem.Instance.AddEvent(EventIdDefine.SoulGoldUpdate, onChange);
            Pd.AddMoney(50);
            Pd.AddMoney(-20);
            Pd.AddSoul(30);
            Pd.CostSoul(10);
            Pd.CostSoul(100);
            EventSystem.Instance.RemoveEvent(EventIdDefine.SoulGoldUpdate, onChange);
            Assert.Equal(30, Pd.playerPro.money);
            Assert.Equal(20, Pd.SoulMoney);
            Assert.Equal(4, changes);

            Pd.Gold = N(123456);
            Assert.Equal(N(123456).toArray(), Pd.battlePro.numberGold);
            Pd.Gold -= N(456);
            Assert.Equal(123000, V(Pd.Gold));
            Pd.Gold = N(100000000) - N(99999999);
            Assert.Equal((0, 1L), (Pd.Gold.currUnitType, V(Pd.Gold)));
            // one unit apart, the fill ratio still compares whole values
            Assert.Equal(0.5f, N(50000000) % N(100000000));

            // Past unit 16 the top digit sits in slot 16 (unit 20: slot i holds 10000^(i + 4)). A value 17 or more
            // units apart is too small to count, whichever side it is on; a nearer one lines up by its unit.
            var huge = new NumberSuperValue(20, new[] { 1, 2 });
            Assert.True(N(5) + huge == huge && huge + N(5) == huge);
            var small = new NumberSuperValue(5, new[] { 7 });
            Assert.Equal((ushort)7, (huge + small).values[1]);
            Assert.Equal((ushort)7, (small + huge).values[1]);
            Assert.True(huge + small - small == huge);
        }

        [Fact]
        public void SacrificeAndSoulStoneSummonsAddSummoners()
        {
            for (int i = 0; i < 3; i++) Pd.AddSummonerd(101, 1, 0);
            Assert.Equal(3, Pd.GetSummonedNumByRaceType(RaceType.human));
            Pd.LaunchSummoner(RaceType.human, 1);
            Assert.Contains(Pd.battlePro.summoneds.Single().configId, new[] { 105, 109 });

            Pd.AddSoul(10);
            Pd.LaunchSummoner(1, 1);
            Assert.Equal(0, Pd.SoulMoney);
            Assert.Equal(2, Pd.battlePro.summoneds.Length);

            Pd.LaunchSummoner(1, 1);
            Pd.LaunchSummoner(RaceType.human, 1);
            Assert.Equal(2, Pd.battlePro.summoneds.Length);
            Assert.Contains("魂石不足", tips);
            Assert.Contains("材料不足", tips);
        }

        [Fact]
        public void RebirthResetsTheRunAndKeepsWhatItSays()
        {
            StartBattle();
            Pd.CurrLevelId = 12;
            Pd.Gold = N(5000);
            Pd.AddMoney(40);
            Pd.AddSoul(100);
            Pd.FindTreasure();
            Pd.AddSummonerd(101, 1, 0);
            Pd.playerPro.nick = "nick";
            Pd.playerPro.totalSeco = 777;
            Pd.chestAwardPro.cds[1] = 99;
            var old = Pd;
            int soul = old.SoulMoney + old.GetSoulCalc() * 3;

            old.ReLifeAllData(3);
            Assert.NotSame(old, Pd);
            Assert.Equal((0, 0L, 1), (Pd.CurrLevelId, V(Pd.Gold), Pd.PlayerLevel));
            Assert.Empty(Pd.battlePro.summoneds);
            Assert.Equal((40, soul, "nick", 777), (Pd.playerPro.money, Pd.SoulMoney, Pd.playerPro.nick, Pd.playerPro.totalSeco));
            Assert.Equal(old.treasureBag.treasures.Single().configId, Pd.treasureBag.treasures.Single().configId);
            Assert.Equal(99, Pd.chestAwardPro.cds[1]);
            Assert.Equal(old.soulShopAdPro.soulItems.Select(i => i.summonerId), Pd.soulShopAdPro.soulItems.Select(i => i.summonerId));
            Assert.Equal(0, new PlayerDatas(dir, "save").CurrLevelId);
        }

        [Fact]
        public void ThreeSelectDeckTakesDropsUpToItsSize()
        {
            for (int i = 0; i < 5; i++)
                Assert.True(Pd.AddThreeDrop(i % 2 + 1));
            Assert.False(Pd.AddThreeDrop(3));
            Assert.Contains("三选一卡组获得已达上限", tips);
            Pd.RemoveThreeDrop(2);
            Assert.Equal(new[] { 1, 1, 2, 1 }, Pd.ThreeDrops);
        }

        [Fact]
        public void RulesRefuseShortGoldMaxStarAndEmptyDrops()
        {
            // below its unlock level a formation stays locked, before gold is looked at
            Pd.FormatUpLevel(2, 1);
            Assert.Contains("关卡数不足", tips);

            // not enough gold: nothing bought, nothing spent
            Pd.CurrLevelId = 3;
            Pd.PlayerRoleUpLevel(1);
            Pd.FormatUpLevel(2, 1);
            Pd.SkillUpLevel(101);
            Assert.Equal(1, Pd.PlayerLevel);
            Assert.Null(Pd.GetFormationDataPro(2));
            Assert.Null(Pd.GetSkillProByConfig(101));
            Assert.Equal(3, tips.Count(t => t == "金币不足"));

            // star-up: at most 5 stars, and two spare copies needed
            var top = Pd.AddSummonerd(101, 1, 5);
            var lone = Pd.AddSummonerd(102, 1, 0);
            Assert.False(Pd.UpStarSummoner(top.Id));
            Assert.False(Pd.UpStarSummoner(lone.Id));
            Assert.Contains("已经是最高星级", tips);
            Assert.Equal(0, lone.starLevel);
            // with two spare copies the star rises and both copies are used up
            var three = Enumerable.Range(0, 3).Select(i => Pd.AddSummonerd(103, 1, 1)).ToArray();
            Assert.True(Pd.UpStarSummoner(three[0].Id, false));
            Assert.Equal(2, Assert.Single(Pd.battlePro.summoneds, x => x.configId == 103).starLevel);

            // fetter star condition: the summoner's star must reach the required one
            Pd.Gold = N(1000);
            Pd.FormatUpLevel(2, 1);
            Pd.SetSummonerToFormation(top.Id, 2);
            Assert.Equal(1, Pd.CountFormationFetters(new List<int[]> { new[] { 1, 3 } }));
            Pd.SetSummonerToFormation(lone.Id, 2);
            Assert.Equal(0, Pd.CountFormationFetters(new List<int[]> { new[] { 0, 3 } }));

            // empty drops: removing from nothing leaves nothing
            Pd.RemoveThreeDrop(1);
            Assert.Empty(Pd.ThreeDrops);
        }
    }
}
