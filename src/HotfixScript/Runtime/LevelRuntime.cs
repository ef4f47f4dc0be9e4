/*
 * Runs the stage loop of a battle. It reads tuning numbers from game config and keeps the level
 * id, gold, stage hp and stage max hp in PlayerDatas, then spawns each stage's monsters and splits
 * the stage hp among them. AddHurt lowers both the struck monster and the shared stage pool, and
 * when the pool or the monster list runs out, CalcLevelOverResult pays gold and drops before
 * NextLevelMonster moves to the next level. Every few levels a timed boss stage is flagged, and a
 * snapshot of the previous level in upLostLevelPro lets BackUpLostLevel return there. Init must
 * run before the other calls, since it builds the monster and config lists.
 */
using DataConfig;
using HotfixScript.PropertyData;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace HotfixScript.Runtime
{
    internal class LevelRuntime : EntityObject
    {
        /// <summary>
        /// Within this class only RefshMaxHP reads this: level ids that are multiples of it get the
        /// boss type and a larger boss hp ratio.
        /// </summary>
        public int bossLevelInterval = 10;

        public MonsterType monsterType;
        /// <summary>
        /// Live monsters of the current stage. Entries are removed as they die and the list is
        /// cleared on each respawn; AddHurt checks its length to end a stage.
        /// </summary>
        private List<MonsterCombat> monsterCombatList;//怪物单位列表

        /// <summary>
        /// Spawn anchor after formation adaptation; each monster's position is an offset from it.
        /// </summary>
        private Vector2 monsterCreatePos;
        /// <summary>
        /// These four per-type tables are filled in OnInit and keyed by MonsterType; RefshMaxHP
        /// grows levelHpInitDic by levelHpRatioDic each time it runs.
        /// </summary>
        private Dictionary<MonsterType, NumberSuperValue> levelHpInitDic;
        private Dictionary<MonsterType, float> levelHpRatioDic;
        private Dictionary<MonsterType, float> levelGoldRatioDic;
        private Dictionary<MonsterType, NumberSuperValue> levelGoldInitDic;
        /// <summary>
        /// Sorted ascending by levelRect, so index 0 is the config in use. Leading entries are
        /// removed once the level passes their levelRect, but one entry is always kept.
        /// </summary>
        private List<LevelConfig> levelConfigs;
        private List<LevelDropConfig> levelDropConfigs;
        /// <summary>
        /// Boss time limit in seconds from config; it stays 0 when the config text doesn't parse.
        /// </summary>
        private int levelLifeTime;//boss剩余时间
        /// <summary>
        /// Number of level advances that fills the boss progress; BattleRuntime.bossClampSubIndex
        /// is added to it wherever it is compared.
        /// </summary>
        private int bossCreateThreshold;//boss创建阈值
        /// <summary>
        /// Fractions made from percent config values, e.g. 150 becomes 1.5; applied to max hp and
        /// level gold when a boss stage starts.
        /// </summary>
        private float bossInterHpRatio;
        private float bossInterGoldRatio;

        /// <summary>
        /// Writing this property always raises BattleLevelChange, so any assignment refreshes
        /// listeners even when the value is unchanged.
        /// </summary>
        public int currLevelId
        {
            get
            {
                return PlayerDatas.Instance.CurrLevelId;
            }
            set
            {
                PlayerDatas.Instance.CurrLevelId = value;
                EventSystem.Instance.CallEvent(EventIdDefine.BattleLevelChange);
            }
        }

        /// <summary>
        /// 玩家当前金币数量
        /// </summary>
        public NumberSuperValue Gold
        {
            get
            {
                return PlayerDatas.Instance.Gold;
            }
            set
            {
                // Each write raises GoldUpdate, so every Gold += in the reward code notifies
                // listeners once per payout.
                PlayerDatas.Instance.Gold = value;
                EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
            }
        }

        /// <summary>
        /// 当前关卡血量
        /// </summary>
        public NumberSuperValue currHp
        {
            get
            {
                return PlayerDatas.Instance.LevelHp;
            }
            set
            {
                // Unlike Gold and currLevelId, writes here raise no event; callers raise
                // LevelHpChange themselves.
                PlayerDatas.Instance.LevelHp = value;
            }
        }

        /// <summary>
        /// 当前关卡最大血量
        /// </summary>
        public NumberSuperValue maxHp
        {
            get
            {
                return PlayerDatas.Instance.LevelMaxHp;
            }
            set
            {
                PlayerDatas.Instance.LevelMaxHp = value;
            }
        }

        /// <summary>
        /// 击杀当前关卡能获取金币数量
        /// </summary>
        public NumberSuperValue addLevelGold
        {
            get
            {
                return PlayerDatas.Instance.LevelAddGold;
            }
            set
            {
                PlayerDatas.Instance.LevelAddGold = value;
            }
        }

        /// <summary>
        /// Base hp, hp growth ratio, gold ratio and base gold for the none, jingying and boss
        /// types; RefshMaxHP reads and grows the hp tables.
        /// </summary>
        protected override void OnInit()
        {
            //初始血量
            levelHpInitDic = new Dictionary<MonsterType, NumberSuperValue>() {
                    {MonsterType.none,new NumberSuperValue(200)},
                    {MonsterType.jingying,new NumberSuperValue(500)},
                    {MonsterType.boss,new NumberSuperValue(1000)},
            };
            //当前关卡血量上涨比率
            levelHpRatioDic = new Dictionary<MonsterType, float>()
            {
                    {MonsterType.none,0.1f },
                    {MonsterType.jingying,0.2f },
                    {MonsterType.boss,0.5f },
            };

            //怪物携带金币比例
            levelGoldRatioDic = new Dictionary<MonsterType, float>()
            {
                    {MonsterType.none,0.01f },
                    {MonsterType.jingying,0.05f },
                    {MonsterType.boss,0.1f },
            };

            //初始携带金币数量
            levelGoldInitDic = new Dictionary<MonsterType, NumberSuperValue>() {
                    {MonsterType.none,new NumberSuperValue(200)},
                    {MonsterType.jingying,new NumberSuperValue(500)},
                    {MonsterType.boss,new NumberSuperValue(1000)}
                };
        }

        public void Init(Vector2 pos)
        {
            // The passed position is adapted for the formation before it becomes the spawn anchor.
            monsterCreatePos = ExCommonStatic.GetFormationAdaptaPos(pos);
            monsterCombatList = new List<MonsterCombat>();

            // TryParse writes 0 when the text doesn't parse, so both a bad value and an explicit 0
            // fall back to a threshold of 8.
            bossCreateThreshold = 0;
            int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.bossCreateThreshold).pamas, out bossCreateThreshold);
            if (bossCreateThreshold == 0)
            {
                bossCreateThreshold = 8;
            }
            levelLifeTime = 0;
            // If this doesn't parse, levelLifeTime stays 0 and a boss deadline equals the game
            // time at which it is set.
            int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.levelLifeTime).pamas, out levelLifeTime);

            int bossInterHpRatioF = 0;
            int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.bossInterHpRatio).pamas, out bossInterHpRatioF);
            // Config stores a percent; e.g. 300 becomes 3.0.
            bossInterHpRatio = bossInterHpRatioF * 0.01f;

            int bossInterGoldRatioF = 0;
            int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.bossInterGoldRatio).pamas, out bossInterGoldRatioF);
            bossInterGoldRatio = bossInterGoldRatioF * 0.01f;

            //加载关卡配置
            levelConfigs = new List<LevelConfig>(LevelConfigCategory.Instance.GetAll().Values);
            // Sorting puts the lowest range first, which the trimming below and NextLevelMonster
            // rely on.
            levelConfigs.Sort(SortLevelConfig);
            //加载掉落配置
            levelDropConfigs = new List<LevelDropConfig>(LevelDropConfigCategory.Instance.GetAll().Values);

            //如果当前关卡等于0，说明是新游戏
            if (currLevelId == 0)
            {
                // New game: max hp and kill gold come from config, and NextLevelMonster then moves
                // the level from 0 to 1 and spawns.
                int maxHpF = 0;
                int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.initLevelHp).pamas, out maxHpF);

                int addLevelGoldF = 0;
                int.TryParse(GameConfigCategory.Instance.Get(GameConfigType.initLevelGold).pamas, out addLevelGoldF);

                maxHp = new NumberSuperValue(maxHpF);           //获取当前血量
                addLevelGold = new NumberSuperValue(addLevelGoldF);    //获取当前关卡金币

                NextLevelMonster();//刷新怪物
            }
            else
            {
                //如果当前关卡高于第一个关卡的血量，则丢弃前面的配置
                for (int i = 0, count = levelConfigs.Count; i < count; i++)
                {
                    // Drops configs whose levelRect is below the saved level and keeps at least
                    // one; e.g. ranges ending at 10, 20 and 30 with level 25 leave the 30 entry
                    // first.
                    if (currLevelId <= levelConfigs[0].levelRect)
                    {
                        break;
                    }

                    if (levelConfigs.Count > 1)
                    {
                        levelConfigs.RemoveAt(0);
                    }

                    if (levelConfigs.Count == 0)
                    {
                        return;
                    }

                }

                // A saved pool of zero is refilled; otherwise the resumed stage keeps its saved,
                // partly spent hp.
                if (currHp == NumberSuperValue.Zero)
                {
                    currHp = maxHp;
                }

                LevelConfig levelConfig = levelConfigs[0];

                //创建怪物
                int monsterCount = BattleRuntime.Instance.Random(levelConfig.countRect[0], levelConfig.countRect[1] + 1);

                // Resumed monsters split the current pool rather than the max, so saved damage
                // carries over; e.g. 900 left over 3 monsters gives 300 each.
                NumberSuperValue monsterHp = new NumberSuperValue(currHp.GetMaxValueInt() / monsterCount);

                float x = -1;
                float y = 0;
                if (monsterHp.currUnitType == 1)
                {
                    monsterHp.MoveCurrToTargetUnitType(maxHp.currUnitType);
                }
                else
                {
                    monsterHp.MoveCurrToTargetUnitType(maxHp.currUnitType - 1);
                }

                // Lays monsters out as CreateLevelMonster does, but doesn't destroy earlier ones
                // or reset the stage pool.
                for (int i = 0; i < monsterCount; i++)
                {
                    int monsterId = levelConfig.monsterIds[GameRuntime.Instance.Random(0, levelConfig.monsterIds.Length)];
                    MonsterCombat combat = AddEntityObject<MonsterCombat>();
                    Vector2 monsterPos = new Vector2(monsterCreatePos.x + x, monsterCreatePos.y + y);
                    if (i > 0)
                    {
                        x += 1 - i / 5f;
                        y = -y;
                    }
                    if (i == 0)
                    {
                        y = 1.2f;
                    }
                    combat.InitConfig(monsterId, monsterPos.x, monsterPos.y, monsterHp);
                    monsterCombatList.Add(combat);
                }

                // Resuming raises only LevelHpChange, not BattleLevelChange.
                EventSystem.Instance.CallEvent(EventIdDefine.LevelHpChange);
            }
        }

        //升序排序
        private int SortLevelConfig(LevelConfig a, LevelConfig b)
        {
            // Ascending by levelRect, the last level id each config covers.
            return a.levelRect.CompareTo(b.levelRect);
        }

        /// <summary>
        /// 倒退到上一个关卡
        /// </summary>
        public void BackUpLostLevel()
        {
            // Rollback happens only during a boss stage with a saved level of at least 1, and only
            // when the current level is exactly one above the saved one, which is how
            // NextLevelMonster leaves them on entering a boss.
            if (PlayerDatas.Instance.battlePro.isBossLevel == false)
            {
                return;
            }

            if (PlayerDatas.Instance.upLostLevelPro.levelId < 1)
            {
                return;
            }

            if (currLevelId - 1 == PlayerDatas.Instance.upLostLevelPro.levelId)
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "挑战失败");

                //还原数据
                addLevelGold = new NumberSuperValue(PlayerDatas.Instance.upLostLevelPro.numberAddLevelGold);//倒退到上一个关卡的金币爆率
                // Restores the snapshot NextLevelMonster took before the boss advance, which
                // undoes the boss multipliers.
                maxHp = new NumberSuperValue(PlayerDatas.Instance.upLostLevelPro.numberMaxHp);//倒退到上一个关卡的最大血量
                // Writing the level raises BattleLevelChange. isBossLevel stays set, so
                // NextLevelMonster keeps respawning this level instead of advancing.
                currLevelId = PlayerDatas.Instance.upLostLevelPro.levelId;

                currHp = maxHp.Clone();//当前血量


                // The boss stage's monsters are removed before the restored level spawns.
                if (monsterCombatList != null)
                {
                    for (int j = 0; j < monsterCombatList.Count; j++)
                    {
                        monsterCombatList[j].Destroy();
                    }
                    monsterCombatList.Clear();
                }

                LevelConfig levelConfig = levelConfigs[0];

                //创建怪物
                int monsterCount = BattleRuntime.Instance.Random(levelConfig.countRect[0], levelConfig.countRect[1] + 1);

                // Hp is split from the restored maxHp, matching the pool just reset above.
                NumberSuperValue monsterHp = new NumberSuperValue(maxHp.GetMaxValueInt() / monsterCount);

                float x = -1;
                float y = 0;
                if (monsterHp.currUnitType == 1)
                {
                    monsterHp.MoveCurrToTargetUnitType(maxHp.currUnitType);
                }
                else
                {
                    monsterHp.MoveCurrToTargetUnitType(maxHp.currUnitType - 1);
                }

                for (int i = 0; i < monsterCount; i++)
                {
                    int monsterId = levelConfig.monsterIds[GameRuntime.Instance.Random(0, levelConfig.monsterIds.Length)];
                    MonsterCombat combat = AddEntityObject<MonsterCombat>();
                    Vector2 monsterPos = new Vector2(monsterCreatePos.x + x, monsterCreatePos.y + y);
                    if (i > 0)
                    {
                        x += 1 - i / 5f;
                        y = -y;
                    }
                    if (i == 0)
                    {
                        y = 1.2f;
                    }
                    combat.InitConfig(monsterId, monsterPos.x, monsterPos.y, monsterHp);
                    monsterCombatList.Add(combat);
                }

                EventSystem.Instance.CallEvent(EventIdDefine.LevelHpChange);
            }
        }

        /// <summary>
        /// Moves up one level and spawns its monsters, or respawns the same level after a boss
        /// rollback. The old level's snapshot is saved before the level id, hp and gold change, so
        /// BackUpLostLevel can return to it.
        /// </summary>
        public void NextLevelMonster()
        {
            if (levelConfigs.Count == 0)
            {
                return;
            }

            if (PlayerDatas.Instance.battlePro.isBossLevel)
            {
                // After BackUpLostLevel the level equals the saved one, so each clear respawns
                // that level at its restored values without advancing or taking a new snapshot.
                if (currLevelId == PlayerDatas.Instance.upLostLevelPro.levelId)
                {
                    CreateLevelMonster(levelConfigs[0]);
                    return;
                }

                // Reaching here with the boss flag set means the boss stage was cleared. Boss
                // progress and timer reset, the boss count rises, and max hp and gold go back to
                // the pre-boss snapshot, so the boss multipliers don't carry into later levels.
                PlayerDatas.Instance.battlePro.isBossLevel = false;
                PlayerDatas.Instance.battlePro.bossClampIndex = 0;
                PlayerDatas.Instance.battlePro.levelLifeTime = 0;
                PlayerDatas.Instance.battlePro.levelBossNum += 1;


                maxHp = new NumberSuperValue(PlayerDatas.Instance.upLostLevelPro.numberMaxHp);//倒退到上一个关卡的最大血量
                addLevelGold = new NumberSuperValue(PlayerDatas.Instance.upLostLevelPro.numberAddLevelGold);//倒退到上一个关卡的金币爆率
            }

            // Snapshot of the level being left; when this advance enters a boss, it is the level
            // BackUpLostLevel rolls back to.
            PlayerDatas.Instance.upLostLevelPro.numberAddLevelGold = addLevelGold.toArray();//还原数据，因为下面都会+1关
            PlayerDatas.Instance.upLostLevelPro.numberMaxHp = maxHp.toArray();
            PlayerDatas.Instance.upLostLevelPro.levelId = currLevelId;

            currLevelId += 1;//进入下一关
            // Passing the first config's levelRect moves on to the next config and carries hp and
            // gold over by its inherit percentages. The last config is never removed, so it covers
            // every higher level.
            if (levelConfigs.Count > 1 && currLevelId > levelConfigs[0].levelRect)
            {
                if (levelConfigs.Count > 1)
                {
                    levelConfigs.RemoveAt(0);
                }

                if (levelConfigs.Count == 0)
                {
                    return;
                }
                maxHp = PlayerDatas.Instance.GetPreRatioNumber(maxHp, levelConfigs[0].inheritHpRatio * 0.01f, 1, out _);
                addLevelGold = PlayerDatas.Instance.GetPreRatioNumber(addLevelGold, levelConfigs[0].inheritGoldRatioo * 0.01f, 1, out _);
            }


            LevelConfig levelConfig = levelConfigs[0];

            //如果不是boss
            if (PlayerDatas.Instance.battlePro.isBossLevel == false)
            {
                // Counts regular advances. With threshold 8 and no sub index, a new game whose
                // counter starts at 0 gets bosses at levels 8, 16 and 24, because a boss clear
                // resets the counter to 0 and this line bumps it to 1 in the same call.
                PlayerDatas.Instance.battlePro.bossClampIndex += 1;//boss进度+1
                PlayerDatas.Instance.battlePro.levelConfigId = levelConfig.Id;

                if (PlayerDatas.Instance.battlePro.bossClampIndex >= bossCreateThreshold + BattleRuntime.Instance.bossClampSubIndex)
                {
                    // A new boss stage scales max hp and gold by the boss ratios instead of
                    // getting the regular growth below.
                    PlayerDatas.Instance.battlePro.isBossLevel = true;

                    maxHp = PlayerDatas.Instance.GetPreRatioNumber(maxHp, bossInterHpRatio, 1);
                    addLevelGold = PlayerDatas.Instance.GetPreRatioNumber(addLevelGold, bossInterGoldRatio, 1);
                }
            }

            if (PlayerDatas.Instance.battlePro.isBossLevel == false)
            {
                // Regular levels grow max hp by a random entry of upHpRatios, read as a percent.
                int upHp = levelConfig.upHpRatios[BattleRuntime.Instance.Random(0, levelConfig.upHpRatios.Length)];
                maxHp = PlayerDatas.Instance.GetPreRatioNumber(maxHp, upHp * 0.01f, 1);
            }


            if (PlayerDatas.Instance.battlePro.isBossLevel == true)
            {
                // Deadline in game milliseconds; e.g. a life time of 30 seconds sets it 30000 ms
                // past the current game time.
                PlayerDatas.Instance.battlePro.levelLifeTime = PlayerDatas.Instance.gameMilliTime + (ulong)levelLifeTime * 1000;//boss存活时间
            }

            CreateLevelMonster(levelConfig);
        }

        /// <summary>
        /// Replaces all current monsters with a fresh set for the config and refills the stage pool
        /// from maxHp.
        /// </summary>
        private void CreateLevelMonster(LevelConfig levelConfig)
        {
            for (int j = 0; j < monsterCombatList.Count; j++)
            {
                monsterCombatList[j].Destroy();
            }
            monsterCombatList.Clear();
            //创建怪物
            int monsterCount = BattleRuntime.Instance.Random(levelConfig.countRect[0], levelConfig.countRect[1] + 1);

            // Every monster receives the same hp value, an equal integer share of maxHp, while the
            // stage pool holds the full maxHp.
            NumberSuperValue monsterHp = new NumberSuperValue(maxHp.GetMaxValueInt() / monsterCount);

            float x = -1;
            float y = 0;
            if (monsterHp.currUnitType == 1)
            {
                monsterHp.MoveCurrToTargetUnitType(maxHp.currUnitType);
            }
            else
            {
                monsterHp.MoveCurrToTargetUnitType(maxHp.currUnitType - 1);
            }

            // Positions fan out from the anchor. Each one is taken before x and y change, and the
            // x step shrinks by 0.2 per monster, so five monsters sit at offsets (-1,0), (-1,1.2),
            // (-0.2,-1.2), (0.4,1.2) and (0.8,-1.2).
            for (int i = 0; i < monsterCount; i++)
            {
                int monsterId = levelConfig.monsterIds[GameRuntime.Instance.Random(0, levelConfig.monsterIds.Length)];
                MonsterCombat combat = AddEntityObject<MonsterCombat>();
                Vector2 monsterPos = new Vector2(monsterCreatePos.x + x, monsterCreatePos.y + y);
                if (i > 0)
                {
                    x += 1 - i / 5f;
                    y = -y;
                }
                if (i == 0)
                {
                    y = 1.2f;
                }
                combat.InitConfig(monsterId, monsterPos.x, monsterPos.y, monsterHp);
                monsterCombatList.Add(combat);
            }

            // Both events fire after the respawn, so hp and level displays refresh together.
            currHp = maxHp.Clone();//当前血量
            EventSystem.Instance.CallEvent(EventIdDefine.LevelHpChange);
            EventSystem.Instance.CallEvent(EventIdDefine.BattleLevelChange);
        }

        /// <summary>
        /// 根据数量获取目标列表
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<MonsterCombat> GetRandomMonsterByCount(int count)
        {
            // Works on a copy so the live list is untouched, and drops random entries until count
            // remain; e.g. 5 monsters and count 2 removes 3. A count at or above the monster count
            // returns them all, and 0 returns an empty list.
            List<MonsterCombat> monsterCombatL = new List<MonsterCombat>(monsterCombatList);
            if (monsterCombatL.Count > count)
            {
                count = monsterCombatL.Count - count;
                for (int i = 0; i < count; i++)
                {
                    monsterCombatL.RemoveAt(GameRuntime.Instance.Random(0, monsterCombatL.Count));
                }
            }
            return monsterCombatL;
        }

        /// <summary>
        /// 刷新当前关卡最大血量
        /// </summary>
        private void RefshMaxHP()
        {
            // Casts 0, 1 and 2 to MonsterType, so these must be the three keys of the hp tables.
            // Each call grows every type's base hp, so the tables compound across calls.
            for (int i = 0; i < 3; i++)
            {
                MonsterType monsterType1 = (MonsterType)i;
                float targetHpRatio = levelHpRatioDic[monsterType1];//目标的当前关卡血量比率
                if (monsterType1 == MonsterType.boss)
                {
                    // On interval levels the boss ratio gains 0.05 per full hundred levels, e.g.
                    // level 230 gives 0.5 + 2 × 0.05 = 0.6; on other levels the boss type grows at
                    // the none ratio.
                    if (currLevelId % bossLevelInterval == 0)
                    {
                        targetHpRatio += (currLevelId / 100) * 0.05f;
                    }
                    else
                    {
                        targetHpRatio = levelHpRatioDic[MonsterType.none];
                    }
                }
                NumberSuperValue preHp = PlayerDatas.Instance.GetPreRatioNumber(levelHpInitDic[monsterType1], targetHpRatio, 1);
                levelHpInitDic[monsterType1] += preHp;
            }
            //通关10关后开始出现boss并刷新boss概率
            if (currLevelId % bossLevelInterval == 0)
            {
                monsterType = MonsterType.boss;
            }
            else if (GameRuntime.Instance.Random(0, 100) < 20)
            {//百分之20几率出精英怪
                monsterType = MonsterType.jingying;
            }
            else
            {
                monsterType = MonsterType.none;
            }
            maxHp = levelHpInitDic[monsterType];//当前血量
            currHp = maxHp.Clone();//当前血量
            EventSystem.Instance.CallEvent(EventIdDefine.LevelHpChange);
        }

        public int GetBossMaxClamp()
        {
            // The same sum NextLevelMonster compares bossClampIndex with, so a progress display
            // matches the boss trigger.
            return bossCreateThreshold + BattleRuntime.Instance.bossClampSubIndex;
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
        }

        protected override void OnDestroy()
        {
            // Destroys each remaining monster; the list itself is not cleared.
            for (int i = 0; i < monsterCombatList.Count; i++)
            {
                monsterCombatList[i].Destroy();
            }
        }

        /// <summary>
        /// 增加关卡伤害
        /// </summary>
        /// <param name="attack"></param>
        public void AddHurt(NumberSuperValue attack, MonsterCombat target, int attackHurtType, bool isHit)
        {
            // A hit landing on a monster that already died (possibly of an earlier stage) ends
            // the stage only when nothing is left.
            if (target.isDie)
            {
                if (monsterCombatList.Count == 0)
                {
                    for (int i = 0; i < monsterCombatList.Count; i++)
                    {
                        monsterCombatList[i].Destroy();
                    }
                    monsterCombatList.Clear();
                    CalcLevelOverResult();
                    NextLevelMonster();
                }
                return;
            }
            // The damage popup fires for every hit on a live monster, before any hp changes.
            EventSystem.Instance.CallEvent(EventIdDefine.PopupTextHurt, attack, target.position.x, target.position.y, attackHurtType, isHit);

            // The kill branch takes only the monster's remaining hp from the pool, so overkill
            // drains no more than the monster held; e.g. with a pool of 1000 and four 250 hp
            // monsters, a 300 hit kills one and leaves 750.
            if (attack >= target.currHp || currHp == NumberSuperValue.Zero || monsterCombatList.Count == 0)
            {//攻击比怪物最大血量还高，或者关卡没有怪物
                target.isDie = true;
                target.Destroy();

                for (int i = 0; i < monsterCombatList.Count; i++)
                {
                    // Removal matches by objectId and removes at most one entry.
                    if (monsterCombatList[i].objectId == target.objectId)
                    {
                        monsterCombatList.RemoveAt(i);
                        break;
                    }
                }

                //如果关卡只有一个人怪物，或者怪物最大血量比持有的关卡血量还高，那么直接宣告关卡结束
                if (monsterCombatList.Count == 0 || target.currHp >= currHp)
                {
                    // Reached when no monster remains or the dead monster's remaining hp covers
                    // the whole pool; the pool is set to zero so it never goes negative.
                    currHp = new NumberSuperValue(0);
                    for (int i = 0; i < monsterCombatList.Count; i++)
                    {
                        monsterCombatList[i].Destroy();
                    }
                    monsterCombatList.Clear();
                    // Rewards are settled before NextLevelMonster, which raises the level id and
                    // may drop the first config that the rewards read.
                    CalcLevelOverResult();//计算关卡收益
                    NextLevelMonster();
                }
                else
                {
                    currHp -= target.currHp;
                }
            }
            else
            {
                // A non-lethal hit lowers the monster and the pool by the same amount; e.g. 100 on
                // a 250 hp monster leaves 150 and takes the pool from 750 to 650.
                target.currHp -= attack;
                currHp -= attack;
            }
            // Raised after every live hit, including hits that ended the stage and respawned.
            EventSystem.Instance.CallEvent(EventIdDefine.LevelHpChange);
        }

        /// <summary>
        /// 增加当前关卡金币
        /// </summary>
        public void AddCurrLevelGold()
        {
            // Pays a bonus from the kill gold at a random percent taken from the current config's
            // upGoldRatios, the same draw CalcLevelOverResult makes on a clear.
            LevelConfig levelConfig = levelConfigs[0];
            int upGold = levelConfig.upGoldRatios[BattleRuntime.Instance.Random(0, levelConfig.upGoldRatios.Length)];
            Gold += PlayerDatas.Instance.GetPreRatioNumber(addLevelGold, upGold * 0.01f, 1);
        }


        /// <summary>
        /// 计算关卡奖励
        /// </summary>
        private void CalcLevelOverResult()
        {
            // Gold is paid on every clear; the drop that follows may give nothing.
            LevelConfig levelConfig = levelConfigs[0];

            int upGold = levelConfig.upGoldRatios[BattleRuntime.Instance.Random(0, levelConfig.upGoldRatios.Length)];

            Gold += PlayerDatas.Instance.GetPreRatioNumber(addLevelGold, upGold * 0.01f, 1);

            List<LevelDropConfig> levelDropConfigsTemp = new List<LevelDropConfig>();
            List<int> levelDropWeights = new List<int>();
            // A drop qualifies when the level is inside its inclusive clampLevel range and a roll
            // from Random(0, 100) is below currLevelId / levelDeno × 100. E.g. level 30 with
            // levelDeno 120 needs a roll under 25; at or past levelDeno the bar is 100 or more.
            for (int i = 0; i < levelDropConfigs.Count; i++)
            {
                //需要在等价关卡，否则不触发
                if (currLevelId >= levelDropConfigs[i].clampLevel[0] && currLevelId <= levelDropConfigs[i].clampLevel[1]
                    && BattleRuntime.Instance.Random(0, 100) < ((float)currLevelId / levelDropConfigs[i].levelDeno) * 100)
                {
                    // Configs and weights are kept in parallel lists so the weighted index selects
                    // the matching config.
                    levelDropConfigsTemp.Add(levelDropConfigs[i]);
                    levelDropWeights.Add(levelDropConfigs[i].weight);
                }
            }
            // With no qualifying drop the clear gives gold only.
            if (levelDropWeights.Count == 0)
            {
                return;
            }

            //根据权重获取index
            int selectIndex = HUnityFrame.RandomHelper.RandomByWeight(levelDropWeights);
            LevelDropConfig levelDrop = levelDropConfigsTemp[selectIndex];
            // A config without drop values gives nothing.
            if (levelDrop.dropValue == null || levelDrop.dropValue.Length == 0)
            {
                return;
            }

            // One value is picked at random and passed as the id to the PlayerDatas call that
            // matches dropType.
            int dropValue = levelDrop.dropValue[BattleRuntime.Instance.Random(0, levelDrop.dropValue.Length)];
            if (levelDrop.dropType == DropType.ThreeSelectOne)
            {
                //增加三选一卡
                if (PlayerDatas.Instance.AddThreeDrop(dropValue))
                {
                    // Shown only when AddThreeDrop returns true.
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "获得三选一卡");

                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, 0, "+1");
                }
            }
            else if (levelDrop.dropType == DropType.FixedSummoner)
            {
                PlayerDatas.Instance.AddToBattleBag(ItemType.FixedSummoner, dropValue, 1);
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "获得特殊召唤卡");
            }
            else if (levelDrop.dropType == DropType.Equip)
            {
                PlayerDatas.Instance.AddEquip(dropValue, 0);

                // The equip is added in every case; the name popup shows only when the equip id
                // has a config entry.
                if (EquipConfigCategory.Instance.Contain(dropValue))
                {
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "获得装备：" + EquipConfigCategory.Instance.Get(dropValue).name);
                }
            }
        }

        /// <summary>
        /// 点击不知道谁的事件
        /// </summary>
        public void IsCalcClickToMonsterPopupInfo(float x, float y)
        {
            // Reports the first listed monster within 0.5 world units of the tap, with its hp and
            // config id; a tap farther from every monster raises nothing.
            Vector2 pos = new Vector2(x, y);
            if (monsterCombatList != null)
            {
                for (int i = 0; i < monsterCombatList.Count; i++)
                {
                    if ((pos - monsterCombatList[i].position).magnitude < 0.5f)
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.BattleSelectMonsterInfo, monsterCombatList[i].currHp, monsterCombatList[i].monsterConfig.Id);
                        break;
                    }
                }
            }
        }
    }
}
