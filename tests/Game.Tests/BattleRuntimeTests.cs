/*
 * Runs the battle through a real GameRuntime, one fresh player per test. The constructor loads the
 * configs, seeds the shared random source, points PlayerDatas.Instance at a save in a new temp
 * folder, hooks the popup and hurt events, and then raises GameAssetReadyFinish so the battle
 * exists before any test body runs. Each test drives time in one of two ways: Run and RunUntil
 * pump whole GameRuntime frames, while direct Br.Update loops step only the battle. Results are
 * read back through the PlayerDatas and BattleRuntime singletons and through the counters the
 * event handlers fill. Dispose tears down both runtimes, unhooks the two handlers, clears
 * PlayerDatas.Instance and deletes the folder, because those globals outlive each test instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    /// The battle as GameRuntime joins it: a fresh player, GameAssetReadyFinish starts BattleRuntime,
    /// frames are pumped through GameRuntime.Update (20 ms each).
    /// </summary>
    public class BattleRuntimeTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so each test instance saves into its
        /// own folder; Dispose deletes it recursively.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "battle-" + Guid.NewGuid().ToString("N"));
        readonly PlatformDataComp platform = new PlatformDataComp();
        readonly GameRuntime game = new GameRuntime();
        readonly List<string> popups = new List<string>();
        /// <summary>
        /// These handlers are held in fields so that Dispose passes RemoveEvent the same delegates
        /// it registered.
        /// </summary>
        readonly Action<string> onPopup;
        /// <summary>
        /// Counts every PopupTextHurt that is raised, whatever its arguments; the tests read it as
        /// the number of hits landed.
        /// </summary>
        int hits;
        readonly Action<NumberSuperValue, float, float, int, bool> onHit;

        PlayerDatas Pd => PlayerDatas.Instance;
        BattleRuntime Br => BattleRuntime.Instance;
        LevelRuntime Level => BattleRuntime.Instance.levelRuntime;

        public BattleRuntimeTests()
        {
            PlayerDataTests.LoadConfigs();
            // A fixed seed makes every roll through RandomHelper repeat from run to run, so hit
            // counts, levels and drops stay stable.
            RandomHelper.random = new System.Random(7);
            Directory.CreateDirectory(dir);
            platform.InitBase();
            platform.userId = "tester";
            // The folder and name "save" are reused later to reload the saved state from disk.
            PlayerDatas.Instance = new PlayerDatas(dir, "save");
            onPopup = popups.Add;
            onHit = (a, x, y, t, c) => hits++;
            EventSystem.Instance.AddEvent(EventIdDefine.PopupText, onPopup);
            EventSystem.Instance.AddEvent(EventIdDefine.PopupTextHurt, onHit);
            game.InitBase();
            // This is raised last, once the player and the runtime are set up, so the battle
            // starts from this test's player.
            EventSystem.Instance.CallEvent(EventIdDefine.GameAssetReadyFinish);
        }

        public void Dispose()
        {
            // The runtimes are destroyed before the handlers are unhooked and the singleton is
            // cleared.
            game.Destroy();
            platform.Destroy();
            EventSystem.Instance.RemoveEvent(EventIdDefine.PopupText, onPopup);
            EventSystem.Instance.RemoveEvent(EventIdDefine.PopupTextHurt, onHit);
            PlayerDatas.Instance = null;
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Each iteration is one 20 ms GameRuntime frame, so this makes about 50 frames per second:
        /// Run(2) makes 100 frames. For fractional seconds the float comparison decides the last
        /// frame.
        /// </summary>
        void Run(float seconds)
        {
            for (int i = 0; i < seconds * 50; i++)
            {
                game.Update(20, 0.02f);
            }
        }

        /// <summary>
        /// The condition is checked before each frame, so the loop stops as soon as it holds; with
        /// maxSeconds 30 it runs at most 1500 frames, and the final assert reports the limit.
        /// </summary>
        void RunUntil(Func<bool> done, float maxSeconds)
        {
            for (int i = 0; i < maxSeconds * 50 && !done(); i++)
            {
                game.Update(20, 0.02f);
            }
            Assert.True(done(), "condition not reached in " + maxSeconds + "s");
        }

        /// <summary>
        /// Compares with the type's == operator and prints both values via ToNumberString when they
        /// differ.
        /// </summary>
        static void Same(NumberSuperValue expected, NumberSuperValue actual)
        {
            Assert.True(expected == actual, actual.ToNumberString() + " != " + expected.ToNumberString());
        }

        /// <summary>
        /// Only the battle is destroyed; PlayerDatas remains, so the new BattleRuntime is built
        /// from the current player state.
        /// </summary>
        void Restart()
        {
            Br.Destroy();
            EventSystem.Instance.CallEvent(EventIdDefine.GameAssetReadyFinish);
        }

        /// <summary>
        /// Adds a summoned unit for the config, seats it in the formation slot through the event,
        /// and returns whatever combat unit the battle now holds in that slot.
        /// </summary>
        SummonerCombat Place(int summonedConfigId, int formationId)
        {
            SummonedPro pro = Pd.AddSummonerd(summonedConfigId, 1, 0);
            EventSystem.Instance.CallEvent(EventIdDefine.SetUnitCambatFormation, pro.Id, formationId, true);
            return Br.GetSummonerCombat(formationId);
        }

        /// <summary>
        /// CurrLevelId 5 and 100000 gold are set before each formation id is raised to level 1; the
        /// tests that place summoners call this first.
        /// </summary>
        void UnlockFormations(params int[] ids)
        {
            Pd.CurrLevelId = 5;
            Pd.Gold = new NumberSuperValue(100000);
            foreach (int id in ids)
            {
                Pd.FormatUpLevel(id, 1);
            }
        }

        [Fact]
        public void TapsAndAutoAttacksDamageTheMonsters()
        {
            Assert.Equal(1, Level.currLevelId);
            NumberSuperValue full = Level.currHp;
            EventSystem.Instance.CallEvent(EventIdDefine.ClickAttack);
            for (int i = 0; i < 15; i++)
            {
                // Br.Update skips GameRuntime, and 15 frames are 0.3 s, so only the tap can land
                // here.
                Br.Update(20, 0.02f); // the battle alone: no auto attack
            }
            Assert.Equal(1, hits);
            Assert.True(Level.currHp < full);

            // Full frames now run, so the total of 3 is the tap plus two auto attacks.
            Run(2.6f); // auto attack once a second
            Assert.Equal(3, hits);
            // A tap between two auto attacks, past the 0.5 s cooldown (attackSpeed 2), hits too.
            EventSystem.Instance.CallEvent(EventIdDefine.ClickAttack);
            Run(0.3f);
            // 3 earlier hits plus this tap.
            Assert.Equal(4, hits);
        }

        [Fact]
        public void ClearedLevelPaysGoldAndTheNextLevelHasMoreHp()
        {
            NumberSuperValue gold = Pd.Gold, hp = Level.maxHp;
            // The first clear must happen within 30 s, which is 1500 frames.
            RunUntil(() => Level.currLevelId == 2, 30);
            Assert.True(Pd.Gold >= gold + new NumberSuperValue(20), "addLevelGold 20 paid");
            Assert.True(Level.maxHp > hp);
            // The new level starts at full health.
            Same(Level.maxHp, Level.currHp);
        }

        [Fact]
        public void ClearedLevelsRollTheirDrops()
        {
            // With this attack value every hit kills, so levels pass quickly.
            Pd.playerAttackValue = new NumberSuperValue(1000000);
            RunUntil(() => Level.currLevelId > 11, 60); // from level 10 on, LevelDrop 1 passes its roll every time
            Assert.True(Pd.ThreeDrops.Length + Pd.battleBag.equips.Length > 0);
            // A drop may land either as a pick card or as equipment, so either popup text is
            // accepted.
            Assert.Contains(popups, p => p == "获得三选一卡" || p.StartsWith("获得装备："));
        }

        [Fact]
        public void BossLostToTheTimerStepsBackAndIsRetriedFromThere()
        {
            Pd.playerAttackValue = new NumberSuperValue(1000000);
            RunUntil(() => Pd.battlePro.isBossLevel, 30); // GameConfig 4: every 5 levels
            int bossLevel = Level.currLevelId;
            Assert.Equal(5, bossLevel);
            // levelLifeTime is an absolute deadline in game milliseconds: the current time plus
            // 30000.
            Assert.Equal(Pd.gameMilliTime + 30000, Pd.battlePro.levelLifeTime); // GameConfig 6: 30 s
            // With zero attack the boss cannot die, so only the timer can end the level.
            Pd.playerAttackValue = new NumberSuperValue(0);

            // 31 s is past the 30 s boss timer.
            Run(31);
            Assert.Contains("挑战失败", popups);
            Assert.Equal(bossLevel - 1, Level.currLevelId);
            // The stepped-back level takes its max HP from the saved upLostLevelPro.
            Same(new NumberSuperValue(Pd.upLostLevelPro.numberMaxHp), Level.maxHp);

            Pd.playerAttackValue = new NumberSuperValue(1000000);
            NumberSuperValue gold = Pd.Gold;
            // A rise in gold marks one cleared level; after it, the level id must still be the
            // pre-boss one.
            RunUntil(() => Pd.Gold > gold, 5);
            Assert.Equal(bossLevel - 1, Level.currLevelId); // the pre-boss level repeats until the boss is challenged
        }

        [Fact]
        public void SkillUseSetsItsCooldownAndItsBuffUntilItExpires()
        {
            // Level 8 and 1000 gold are set before SkillUpLevel is called.
            Pd.CurrLevelId = 8;
            Pd.Gold = new NumberSuperValue(1000);
            Pd.SkillUpLevel(201); // cd 30 s, buff 1: 100=20,101=20 for 15 s on player and summoners
            SkillPro skill = Pd.GetSkillProByConfig(201);
            int cdSetFor = 0;
            // Records the last skill id passed with SkillCDSetEvent.
            Action<int> onCd = id => cdSetFor = id;
            EventSystem.Instance.AddEvent(EventIdDefine.SkillCDSetEvent, onCd);
            try
            {
                EventSystem.Instance.CallEvent(EventIdDefine.SkillUseEvent, 201);
                Assert.Equal(skill.Id, cdSetFor);
                // cdTime is an absolute game time: now plus 30000 ms.
                Assert.Equal(Pd.gameMilliTime + 30000, skill.cdTime);
                Assert.Equal(1, Assert.Single(Pd.buffBag.buffPros).configId);
                Assert.Equal(20, Br.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.physicsAddRatio));
                Assert.Equal(20, Br.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.magicAddRatio));

                // 16 s outlasts the 15 s buff.
                Run(16);
                Assert.Empty(Pd.buffBag.buffPros);
                Assert.Equal(0, Br.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.physicsAddRatio));
            }
            finally
            {
                // The handler is removed in finally so that a failing assert does not leave it on
                // the shared EventSystem.
                EventSystem.Instance.RemoveEvent(EventIdDefine.SkillCDSetEvent, onCd);
            }
        }

        [Fact]
        public void SkillAttackHitsWithItsMultiplier()
        {
            Pd.CurrLevelId = 3;
            Pd.Gold = new NumberSuperValue(1000);
            Pd.SkillUpLevel(101); // 3x attack on up to 3 monsters
            List<NumberSuperValue> damages = new List<NumberSuperValue>();
            // Only hurt popups whose fourth argument is 1 are recorded.
            Action<NumberSuperValue, float, float, int, bool> onDamage = (a, x, y, t, c) => { if (t == 1) damages.Add(a); };
            EventSystem.Instance.AddEvent(EventIdDefine.PopupTextHurt, onDamage);
            try
            {
                EventSystem.Instance.CallEvent(EventIdDefine.SkillUseEvent, 101);
                // Only the battle is stepped, for 0.3 s, so the recorded damage comes from the
                // skill.
                for (int i = 0; i < 15; i++)
                {
                    Br.Update(20, 0.02f);
                }
                Assert.NotEmpty(damages);
                Assert.All(damages, d => Same(new NumberSuperValue(30), d));
            }
            finally
            {
                EventSystem.Instance.RemoveEvent(EventIdDefine.PopupTextHurt, onDamage);
            }
        }

        [Fact]
        public void SummonersInTheFormationAttackTheMonsters()
        {
            UnlockFormations(2);
            SummonerCombat summoner = Place(101, 2); // formation attack 5, +10% -> 5, speed 0.8/s
            Assert.NotNull(summoner);
            Same(new NumberSuperValue(5), summoner.attackValue);
            // Checked to 3 decimal places.
            Assert.Equal(0.8f, summoner.attackSpeed, 3);
            // The summoners' per-second damage is already positive before any frame runs.
            Assert.True(Br.GetSummonerSecoHurt() > new NumberSuperValue(0));

            // With the hero at zero attack, any HP drop during the next 3 s comes from the
            // summoner.
            Pd.playerAttackValue = new NumberSuperValue(0);
            NumberSuperValue hp = Level.currHp;
            Run(3);
            Assert.True(Level.currHp < hp); // the hero hits for 0
        }

        [Fact]
        public void FormationEditMovesASummoner()
        {
            UnlockFormations(2, 3);
            SummonerCombat summoner = Place(101, 2);
            Assert.Equal(UnitCombat.GetFormationPos(2), summoner.position);
            uint moved = 0;
            // Records the object id of the last unit reported as moved.
            Action<uint, Vector2> onMove = (id, pos) => moved = id;
            EventSystem.Instance.AddEvent(EventIdDefine.UnitChangeFormation, onMove);
            try
            {
                // The move is made while edit state is open, and the state is closed before the
                // asserts below.
                EventSystem.Instance.CallEvent(EventIdDefine.OpenFormationEdit);
                Assert.True(Br.isFormationEditState);
                EventSystem.Instance.CallEvent(EventIdDefine.SetUnitCambatFormation, summoner.summonedPro.Id, 3, true);
                EventSystem.Instance.CallEvent(EventIdDefine.CloseFormationEdit);
            }
            finally
            {
                EventSystem.Instance.RemoveEvent(EventIdDefine.UnitChangeFormation, onMove);
            }
            Assert.False(Br.isFormationEditState);
            // The same combat object now sits in slot 3, and slot 2 is empty.
            Assert.Same(summoner, Br.GetSummonerCombat(3));
            Assert.Null(Br.GetSummonerCombat(2));
            Assert.Equal(3, summoner.currFormationId);
            Assert.Equal(UnitCombat.GetFormationPos(3), summoner.position);
            Assert.Equal(summoner.objectId, moved);
            // The move is also written to the saved formation data.
            Assert.Equal(summoner.summonedPro.Id, Pd.GetFormationDataPro(3).summonerId);
        }

        [Fact]
        public void FettersAndTreasuresAddTheirBonuses()
        {
            UnlockFormations(2, 3);
            SummonerCombat first = Place(101, 2);
            Assert.Equal(0, Br.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.physicsAddRatio));
            SummonerCombat second = Place(105, 3); // two humans: fetter 1, summoners 100=10
            Assert.Equal(10, Br.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.physicsAddRatio));
            Same(new NumberSuperValue(6), first.attackValue); // 5 * (1 + 10% + 10%), recalculated after the fetter

            // Formation id 0 takes the second summoner out, and the asserts below show the fetter
            // bonus and the recalculated attack both go away.
            EventSystem.Instance.CallEvent(EventIdDefine.SetUnitCambatFormation, second.summonedPro.Id, 0, true);
            Assert.Equal(0, Br.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.physicsAddRatio));
            Same(new NumberSuperValue(5), first.attackValue);

            // The treasure list is replaced directly, so RefshTreasure must be called before the
            // bonuses apply.
            Pd.treasureBag.treasures = new[] { new TreasurePro { sourceConfigId = 1, configId = 1, level = 1 }, new TreasurePro { sourceConfigId = 21, configId = 21, level = 1 } };
            Br.RefshTreasure();
            Assert.Equal(5, Br.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.physicsAddRatio));
            Assert.Equal(5, Br.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.physicsAddRatio));
            Assert.Equal(5, Br.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.hitAddRatio)); // 21: player only
            Assert.Equal(0, Br.GetPropertyUnitValue(PropertyUnitType.summoner, PropertyDefine.hitAddRatio));

            // The soul pays for the upgrade; at level 2 the bonus goes from 5 to 10.
            Pd.AddSoul(100);
            Assert.True(Pd.UpLevelTreasure(1));
            Assert.Equal(10, Br.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.physicsAddRatio));
        }

        [Fact]
        public void GameRuntimeStartsOneBattleRestartsItAfterAResetAndSavesOnQuit()
        {
            BattleRuntime first = Br;
            Assert.NotNull(first);
            // A second ready event leaves the existing battle in place and does not create
            // another.
            EventSystem.Instance.CallEvent(EventIdDefine.GameAssetReadyFinish);
            Assert.Same(first, Br);
            Assert.Single(game.GetEntityObjectList<BattleRuntime>());

            Restart();
            Assert.NotNull(Br);
            Assert.NotSame(first, Br);

            int seconds = Pd.playerPro.totalSeco;
            // After 2 s of frames: totalSeco goes up by 2 and gameTime reads 2000 ms.
            Run(2);
            Assert.Equal(seconds + 2, Pd.playerPro.totalSeco);
            Assert.Equal(2000UL, Pd.playerPro.gameTime);

            // Quitting saves, and a new PlayerDatas on the same folder and name reads the saved
            // values back.
            EventSystem.Instance.CallEvent(EventIdDefine.GameQuit);
            PlayerDatas loaded = new PlayerDatas(dir, "save");
            Same(Pd.Gold, loaded.Gold);
            Assert.Equal(Pd.CurrLevelId, loaded.CurrLevelId);
            Assert.Equal(2000UL, loaded.playerPro.gameTime);

            // A restart at a stage three tiers on (with a tier up to 100 added) builds the last tier's monsters.
            LevelConfigCategory.Instance.GetAll().Add(4, new LevelConfig { Id = 4, levelRect = 100, upHpRatios = new[] { 10 }, monsterIds = new[] { 1 }, countRect = new[] { 1, 1 }, upGoldRatios = new[] { 5 } });
            Pd.CurrLevelId = 150;
            Restart();
            LevelConfig last = LevelConfigCategory.Instance.Get(3);
            List<MonsterCombat> monsters = Level.GetEntityObjectList<MonsterCombat>();
            // The monster count must fall inside config 3's countRect, both ends inclusive.
            Assert.InRange(monsters.Count, last.countRect[0], last.countRect[1]);
            Assert.All(monsters, m => Assert.Contains(m.monsterConfig.Id, last.monsterIds));
        }

        [Fact]
        public void AttackRules()
        {
            // a tap inside the 1/attackSpeed cooldown does nothing
            EventSystem.Instance.CallEvent(EventIdDefine.ClickAttack);
            // The second tap falls inside the cooldown of the first.
            EventSystem.Instance.CallEvent(EventIdDefine.ClickAttack);
            for (int i = 0; i < 15; i++)
            {
                Br.Update(20, 0.02f);
            }
            Assert.Equal(1, hits);

            // a late hit on a monster of an earlier level does not end the current one
            MonsterCombat old = Level.GetRandomMonsterByCount(1)[0];
            NumberSuperValue huge = new NumberSuperValue(1000000);
            // Each huge hit kills a random monster, and the loop repeats until level 1 is cleared.
            while (Level.currLevelId == 1)
            {
                Level.AddHurt(huge, Level.GetRandomMonsterByCount(1)[0], 0, false);
            }
            NumberSuperValue hp = Level.currHp;
            Level.AddHurt(huge, old, 0, false);
            Assert.Equal(2, Level.currLevelId);
            // The late hit on the old monster changes neither the level nor the current HP.
            Assert.Equal(hp, Level.currHp);
        }

        [Fact]
        public void SkillAndBuffRules()
        {
            Pd.CurrLevelId = 8;
            Pd.Gold = new NumberSuperValue(1000);
            // Skill 201 has not been raised yet at this point.
            EventSystem.Instance.CallEvent(EventIdDefine.SkillUseEvent, 201); // not unlocked: nothing
            Assert.Empty(Pd.buffBag.buffPros);

            Pd.SkillUpLevel(201);
            EventSystem.Instance.CallEvent(EventIdDefine.SkillUseEvent, 201);
            ulong cd = Pd.GetSkillProByConfig(201).cdTime;
            // 1 s later the skill is still on its 30 s cooldown, so the next use changes nothing.
            Run(1);
            EventSystem.Instance.CallEvent(EventIdDefine.SkillUseEvent, 201); // on cooldown: nothing
            Assert.Equal(cd, Pd.GetSkillProByConfig(201).cdTime);
            Assert.Equal(1, Pd.buffBag.buffPros[0].currLayer);

            // one BuffEntity per buff id: adding again stacks up to maxLayer 3
            for (int i = 0; i < 4; i++)
            {
                // One existing layer plus four adds still caps at 3 layers.
                Br.AddBuff(1);
            }
            Assert.Equal(3, Assert.Single(Pd.buffBag.buffPros).currLayer);
            // 3 layers of 20 each give 60.
            Assert.Equal(60, Br.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.physicsAddRatio));

            // a restart keeps the saved buff and restores every layer; expiry removes them all
            Restart();
            Assert.Equal(3, Assert.Single(Pd.buffBag.buffPros).currLayer);
            Assert.Equal(60, Br.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.physicsAddRatio));
            // 16 s outlasts the 15 s buff, and every layer goes at once.
            Run(16);
            Assert.Empty(Pd.buffBag.buffPros);
            Assert.Equal(0, Br.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.physicsAddRatio));

            Br.RemoveBuff(1);
            Br.RemoveBuff(1); // idempotent
            Br.AddBuff(999); // unknown id: nothing
            Assert.Empty(Pd.buffBag.buffPros);

            // a boss-clamp buff moves the boss threshold once per layer, restored layers too, and expiry takes it all back
            BuffConfig clamp = BuffConfigCategory.Instance.Get(2);
            (clamp.buffEffectType, clamp.property, clamp.maxLayer) = ((int)BuffEffectType.bossClamp, "1", 3);
            for (int i = 0; i < 3; i++)
            {
                Br.AddBuff(2);
            }
            // Each of the three layers moves the threshold by one.
            Assert.Equal(3, Br.bossClampSubIndex);
            Restart();
            Assert.Equal(3, Br.bossClampSubIndex);
            Run(16);
            Assert.Equal(0, Br.bossClampSubIndex);
        }
    }
}
