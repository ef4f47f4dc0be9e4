/*
 * Holds the player's saved game state as typed sections taken from the DateBase store by
 * PlayerPropertyType key, and runs the gameplay operations that read and change them. These cover
 * hero and formation upgrades, summoner recruiting, star-up and sacrifice, bag items, buffs,
 * skills, treasures and the soul shop. A save file is read as Base64 text, decoded to bytes and
 * handed to InitProperty; InitData then binds each section field, fills defaults for a new player
 * and replays offline progress. Big numbers are cached as NumberSuperValue objects whose property
 * setters write their int-array form back into battlePro. Save reverses the read path, and most
 * changes are announced through EventSystem events.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using HUnityFrame;
using HotfixScript.Runtime;
using DataConfig;

namespace HotfixScript.PropertyData
{
    /// <summary>
    /// 角色需要保存数据
    /// </summary>
    public class PlayerDatas : DateBase
    {
        /// <summary>
        /// Shared instance used by the rest of the game. The constructors do not set it, but
        /// ReLifeAllData replaces it with a fresh object. GetFormationByRaceType,
        /// GetFormationByStar and IsCheckRedPoint read through it.
        /// </summary>
        public static PlayerDatas Instance = null;

        /// <summary>
        /// Each section field here is bound in InitData from GetProperty with its
        /// PlayerPropertyType key. The rest of the class reads and writes saved state only through
        /// these fields.
        /// </summary>
        public SettingPro settingPro;

        /// <summary>
        /// Holds identity, soul, money, play-time counters and the object id counter behind
        /// getNewObjectId.
        /// </summary>
        public PlayerPro playerPro;

        /// <summary>
        /// Holds the run state: level id, player level, the big-number arrays, formations,
        /// summoneds, three-select cards, boss progress and the offline timestamp that Save stamps.
        /// </summary>
        public BattlePro battlePro;

        /// <summary>
        /// Holds the items, equips and skills arrays that the bag methods below grow and shrink by
        /// copying.
        /// </summary>
        public BattleBag battleBag;

        /// <summary>
        /// Holds buffPros, which AddBuff and RemoveBuff rebuild as new arrays.
        /// </summary>
        public BuffBag buffBag;

        /// <summary>
        /// Keeps the max HP and add-gold arrays and the level id as they stood after the last
        /// simulated level. The offline replay reloads them after each boss level.
        /// </summary>
        public UpLostLevelPro upLostLevelPro;

        /// <summary>
        /// 宝藏包
        /// </summary>
        public TreasureBag treasureBag;
        /// <summary>
        /// 宝箱广告
        /// </summary>
        public ChestAwardPro chestAwardPro;
        /// <summary>
        /// 魂石商店广告
        /// </summary>
        public SoulShopAdPro soulShopAdPro;
        /// <summary>
        /// 兑换广告数据
        /// </summary>
        public DuihuanAdPro duihuanAdPro;

        #region 战斗数据
        /// <summary>
        /// 当前关卡
        /// </summary>
        public int CurrLevelId
        {
            // Reads straight from battlePro, so the value always matches what Save writes.
            get { return battlePro.levelId; }
            set
            {
                // Every change, including each level step of the offline replay, raises
                // RedPointUpdate right after the store is updated.
                battlePro.levelId = value;
                EventSystem.Instance.CallEvent(EventIdDefine.RedPointUpdate);
            }
        }
        /// <summary>
        /// 角色等级
        /// </summary>
        public int PlayerLevel
        {
            // Read-only here; PlayerRoleUpLevel changes battlePro.playerLevel directly.
            get { return battlePro.playerLevel; }
        }

        /// <summary>
        /// 当前总金币
        /// </summary>
        private NumberSuperValue _gold;
        /// <summary>
        /// The setter caches the value and writes its array form into battlePro.numberGold.
        /// Compound forms such as Gold -= cost go through this setter, so the saved array follows
        /// each payment.
        /// </summary>
        public NumberSuperValue Gold
        {
            get { return _gold; }
            set { _gold = value; battlePro.numberGold = _gold.toArray(); }
        }

        /// <summary>
        /// 当前关卡血量
        /// </summary>
        private NumberSuperValue _levelHp;
        /// <summary>
        /// Same pattern as Gold: the setter mirrors the value into battlePro.numberHp.
        /// </summary>
        public NumberSuperValue LevelHp
        {
            get { return _levelHp; }
            set { _levelHp = value; battlePro.numberHp = _levelHp.toArray(); }
        }

        /// <summary>
        /// 当前关卡最大血量
        /// </summary>
        private NumberSuperValue _levelMaxHp;
        /// <summary>
        /// The setter mirrors into battlePro.numberMaxHp. The offline replay grows this value
        /// through band, boss and per-level ratios.
        /// </summary>
        public NumberSuperValue LevelMaxHp
        {
            get { return _levelMaxHp; }
            set { _levelMaxHp = value; battlePro.numberMaxHp = _levelMaxHp.toArray(); }
        }

        /// <summary>
        /// 当前关卡增加的金币上限
        /// </summary>
        private NumberSuperValue _levelAddGold;
        /// <summary>
        /// The setter mirrors into battlePro.numberAddLevelGold. This is the base amount that a
        /// cleared level adds to Gold in the offline replay.
        /// </summary>
        public NumberSuperValue LevelAddGold
        {
            get { return _levelAddGold; }
            set { _levelAddGold = value; battlePro.numberAddLevelGold = _levelAddGold.toArray(); }
        }

        /// <summary>
        /// 玩家攻击数值
        /// </summary>
        private NumberSuperValue _playerAttackValue;
        /// <summary>
        /// The setter mirrors into battlePro.attackNumber. PlayerRoleUpLevel grows it by
        /// currAttackRatio for each level bought.
        /// </summary>
        public NumberSuperValue playerAttackValue
        {
            get { return _playerAttackValue; }
            set { _playerAttackValue = value; battlePro.attackNumber = _playerAttackValue.toArray(); }
        }

        /// <summary>
        /// 玩家下次升级需要的消耗值
        /// </summary>
        private NumberSuperValue _playerUpLevelCostValue;
        /// <summary>
        /// The setter mirrors into battlePro.upLevelCostNumber. After each purchase it holds the
        /// price just paid, and the next price is derived from it with currCostRatio.
        /// </summary>
        public NumberSuperValue playerUpLevelCostValue
        {
            get { return _playerUpLevelCostValue; }
            set { _playerUpLevelCostValue = value; battlePro.upLevelCostNumber = _playerUpLevelCostValue.toArray(); }
        }
        /// <summary>
        /// 玩家升级本次的攻击倍率
        /// </summary>
        public float currAttackRatio;
        /// <summary>
        /// 玩家升级本次的消耗倍率
        /// </summary>
        public float currCostRatio;
        /// <summary>
        /// Config row for playerPro.heroId. InitData sets it on both load paths, and
        /// RandomPlayerRatio draws the attack and cost percents from its arrays.
        /// </summary>
        public PlayerConfig playerConfig;
        /// <summary>
        /// 三选一卡组
        /// </summary>
        public int[] ThreeDrops => battlePro.threeDrops;
        /// <summary>
        /// 当前角色的阵法Id
        /// </summary>
        public int PlayerFormationId { get => battlePro.playerFormationId; set => battlePro.playerFormationId = value; }

        /// <summary>
        /// 决定三选一卡组最大数量
        /// </summary>
        public int threeSelectMaxNum = 0;
        #endregion

        #region 角色属性
        /// <summary>
        /// 道具金币
        /// </summary>
        public int SoulMoney => playerPro.soul;

        /// <summary>
        /// 获取到的游戏时长
        /// </summary>
        public ulong gameMilliTime { get => playerPro.gameTime; }
        #endregion

        /// <summary>
        /// Full path of the save file. It stays empty when the parameterless constructor is used,
        /// until the caller sets it, as ReLifeAllData does.
        /// </summary>
        public string savePath = "";
        /// <summary>
        /// Skips the file entirely and goes straight to InitData. ReLifeAllData uses this to start
        /// a new profile.
        /// </summary>
        public PlayerDatas()
        {
            InitData();
        }

        /// <summary>
        /// Joins path and fileName with '/' and appends '.xml', e.g. ("saves", "p1") gives
        /// "saves/p1.xml". The contents are the Base64 text written by Save.
        /// </summary>
        public PlayerDatas(string path, string fileName)
        {
            savePath = path + "/" + fileName + ".xml";
            // Without a file the store is left as is, and InitData runs on whatever GetProperty
            // returns for it.
            if (File.Exists(savePath))
            {
                var data = File.ReadAllBytes(savePath);
                // Reverses Save: the bytes are UTF-8 Base64 text and are decoded back to the raw
                // buffer. Text that is not valid Base64 makes Convert throw a FormatException
                // here.
                data = Convert.FromBase64String(Encoding.UTF8.GetString(data));
                // Loads the buffer from offset 0 into the base store before InitData binds the
                // section fields to it.
                InitProperty(0, data);
            }

            // Runs on both paths, so a loaded profile and a missing file both end with bound
            // sections.
            InitData();
        }

        /// <summary>
        /// Binds the sections and patches null arrays and defaults. It then sets up a new player,
        /// or rebuilds the cached big numbers from the saved arrays. Last, it rolls ratios, makes
        /// sure the player's formation exists, replays offline time and resets the daily exchange
        /// counts. The order matters: the NumberSuperValue fields must exist before
        /// CalcOfflineLevelData reads and writes them through the properties.
        /// </summary>
        private void InitData()
        {
            settingPro = GetProperty<SettingPro>((int)PlayerPropertyType.setting);
            playerPro = GetProperty<PlayerPro>((int)PlayerPropertyType.player);
            battlePro = GetProperty<BattlePro>((int)PlayerPropertyType.battle);
            battleBag = GetProperty<BattleBag>((int)PlayerPropertyType.battleBag);
            buffBag = GetProperty<BuffBag>((int)PlayerPropertyType.buff);
            upLostLevelPro = GetProperty<UpLostLevelPro>((int)PlayerPropertyType.upLostLevel);
            treasureBag = GetProperty<TreasureBag>((int)PlayerPropertyType.treasurebag);
            chestAwardPro = GetProperty<ChestAwardPro>((int)PlayerPropertyType.chestaward);
            soulShopAdPro = GetProperty<SoulShopAdPro>((int)PlayerPropertyType.soulshopadpro);
            duihuanAdPro = GetProperty<DuihuanAdPro>((int)PlayerPropertyType.duihuanadpro);

            // A missing or empty soul shop list is filled now, so shop code finds eight slots on
            // first use.
            if(soulShopAdPro.soulItems == null || soulShopAdPro.soulItems.Length == 0)
            {
                RefshSoulShopAdItems();
            }

            // Null arrays become empty ones so that the offline replay, which rebuilds
            // NumberSuperValue from these arrays after a boss level, gets an array.
            if(upLostLevelPro.numberAddLevelGold == null)
            {
                upLostLevelPro.numberAddLevelGold = new int[0];
            }
            if (upLostLevelPro.numberMaxHp == null)
            {
                upLostLevelPro.numberMaxHp = new int[0];
            }
            // chestAwardPro.cds gets three zeroed ints when none are stored.
            if (chestAwardPro.cds == null)
            {
                chestAwardPro.cds = new int[3];
            }

            // A fixed default string is stored so later readers of saveDate always find a value.
            if(string.IsNullOrEmpty(settingPro.saveDate))
            {
                settingPro.saveDate = "2021-5-6 00:00:00";
            }

            // threeSelectMaxNum is parsed from config text; TryParse leaves 0 when the text is not
            // a number. AddThreeDrop compares threeDrops.Length against this value.
            System.Int32.TryParse(DataConfig.GameConfigCategory.Instance.Get(GameConfigType.threeSelectMaxNum).pamas, out threeSelectMaxNum);

            // An empty userId marks a new profile. Identity comes from PlatformDataComp, hero 1 is
            // chosen, and every battle and bag array is reset to empty.
            if (string.IsNullOrEmpty(playerPro.userId))
            {
                playerPro.heroId = 1;
                playerPro.userId = PlatformDataComp.Instance.userId;
                playerPro.deviceId = PlatformDataComp.Instance.deviceUniqueIdentifier;
                playerPro.soul = 0;
                // The player's own summoner slot takes an id from the shared counter. Later
                // summoneds, equips, skills and buffs draw from the same counter, so they get
                // different ids.
                playerPro.playerTempSummonerId = getNewObjectId();

                //初始化数据
                if (PlayerConfigCategory.Instance.Contain(playerPro.heroId))
                {
                    // Starting attack and upgrade cost come from the hero's config as unit-type
                    // and value pairs.
                    playerConfig = PlayerConfigCategory.Instance.Get(playerPro.heroId);
                    _playerAttackValue = new NumberSuperValue(playerConfig.attackUnitType, playerConfig.attackValue);
                    _playerUpLevelCostValue = new NumberSuperValue(playerConfig.upLevelCostUnitType, playerConfig.upLevelCostValue);
                }
                else
                {
                    // Without a config row, attack and cost both start at zero.
                    _playerAttackValue = new NumberSuperValue(0);
                    _playerUpLevelCostValue = new NumberSuperValue(0);
                }
                // The arrays are written directly here because the backing fields above were set
                // without going through the property setters.
                battlePro.attackNumber = playerAttackValue.toArray();
                battlePro.upLevelCostNumber = playerUpLevelCostValue.toArray();
                battlePro.levelId = 0;
                battlePro.playerLevel = 1;
                battlePro.levelBossNum = 1;

                int formatConfigId;
                // The starting formation id comes from config text; a parse failure gives 0.
                // UnLockFormation below creates that formation for free.
                System.Int32.TryParse(DataConfig.GameConfigCategory.Instance.Get(GameConfigType.initUnlockFormation).pamas, out formatConfigId);
                battlePro.playerFormationId = formatConfigId;

                // Empty arrays, not null, so the loops and Length checks used later find zero
                // entries.
                battlePro.formations = new FormationDataPro[0];
                battlePro.numberAddLevelGold = new int[0];
                battlePro.numberGold = new int[0];
                battlePro.numberHp = new int[0];
                battlePro.numberMaxHp = new int[0];
                battlePro.summoneds = new SummonedPro[0];
                battlePro.threeDrops = new int[0];
                battleBag.equips = new EquipPro[0];
                battleBag.items = new ItemPro[0];
                battleBag.skills = new SkillPro[0];
                buffBag.buffPros = new BuffPro[0];
            }
            else
            {
                // For a returning player the cached attack and cost values are rebuilt from their
                // saved arrays.
                _playerAttackValue = new NumberSuperValue(battlePro.attackNumber);
                _playerUpLevelCostValue = new NumberSuperValue(battlePro.upLevelCostNumber);
            }

            // These four are rebuilt on both paths. For a new profile they come from the empty
            // arrays set just above.
            _gold = new NumberSuperValue(battlePro.numberGold);
            _levelHp = new NumberSuperValue(battlePro.numberHp);
            _levelMaxHp = new NumberSuperValue(battlePro.numberMaxHp);
            _levelAddGold = new NumberSuperValue(battlePro.numberAddLevelGold);

            // Looked up again on both paths because the returning-player branch does not set it,
            // and RandomPlayerRatio needs it next.
            playerConfig = PlayerConfigCategory.Instance.Get(playerPro.heroId);

            // Rolls the ratios that the next player upgrade will use.
            RandomPlayerRatio();
            // useGold false skips the level and price checks, so the player's starting formation
            // is created without cost if it is missing.
            UnLockFormation(battlePro.playerFormationId, false);
            // Runs after the big numbers and the player formation are ready, since the replay
            // reads formations, LevelMaxHp and LevelAddGold.
            CalcOfflineLevelData();
            // With no stored exchange date, both counters start at zero.
            if (string.IsNullOrEmpty(duihuanAdPro.dateTime))
            {
                duihuanAdPro.duihuanNum1 = 0;
                duihuanAdPro.duihuanNum2 = 0;
            }
            else
            {
                // The exchange counters reset when the stored date differs from the server's
                // date.
                var date = System.DateTime.Parse(duihuanAdPro.dateTime);
                // Only calendar days are compared, so any time on the same server day keeps the
                // counts.
                if(date.Date != PlatformDataComp.Instance.serverTime.Date)
                {
                    duihuanAdPro.duihuanNum1 = 0;
                    duihuanAdPro.duihuanNum2 = 0;
                }
            }
        }

        /// <summary>
        /// 计算离线收益
        /// </summary>
        private void CalcOfflineLevelData()
        {
            // Replays the time since the last Save as simulated levels. Nothing is earned unless a
            // timestamp, a positive stored summoner hurt value and a staffed non-player formation
            // all exist, and more than 60 seconds have passed. Each loop pass spends seconds to
            // clear one level, then adds gold, may roll a drop and advances CurrLevelId. It stops
            // when the seconds run out, or when one level would take longer than the levelLifeTime
            // limit.
            if(!string.IsNullOrEmpty(battlePro.offlineTimeStr))
            {
                // Parsed with the invariant culture to match how Save writes the string.
                var offlineDate = System.DateTime.Parse(battlePro.offlineTimeStr, System.Globalization.CultureInfo.InvariantCulture);
                // Measured against local DateTime.Now, the same clock Save uses. A clock set
                // backwards gives a negative value, which is still added to totalSeco but fails
                // the 60-second check.
                double totalSecs = (System.DateTime.Now - offlineDate).TotalSeconds;
                // Total play seconds include offline time even when no reward follows.
                // RefshSoulShopAdItems schedules its next refresh against this counter.
                playerPro.totalSeco += (int)totalSecs;
                if(battlePro.summoerTotalSecoHurt != null && battlePro.summoerTotalSecoHurt.Length != 0)
                {
                    // hurtValue is the summoner damage figure stored by Save. It stays fixed for
                    // the whole replay.
                    NumberSuperValue hurtValue = new NumberSuperValue(battlePro.summoerTotalSecoHurt);
                    if (hurtValue.GetMaxValueInt() > 0)
                    {
                        //判断有无上阵召唤师
                        bool isHaveFormationSum = false;
                        // A formation counts when its level is above zero and a summoner is set.
                        // The player's own formation is skipped, so the player alone earns nothing
                        // offline.
                        for (int i = 0; i < battlePro.formations.Length; i++)
                        {
                            var form = battlePro.formations[i];
                            if(form.level > 0 && form.summonerId > 0)
                            {
                                if (form.configId == this.PlayerFormationId)
                                    continue;
                                isHaveFormationSum = true;
                                break;
                            }
                        }
                        //没有上阵召唤师，则不计算离线收益
                        if (!isHaveFormationSum)
                            return;
                        //超过60秒则开始计算
                        if (totalSecs > 60)
                        {
                            //获取小于等于CurrLevelId的最大关卡数量表
                            List<LevelConfig> lists = new List<LevelConfig>(LevelConfigCategory.Instance.GetAll().Values);
                            // The rows are sorted by levelRect ascending. The loop then drops
                            // leading rows until the first one's levelRect is at least
                            // CurrLevelId, always keeping one. Example: rows 10, 20, 30 with
                            // CurrLevelId 15 leave 20 and 30.
                            lists.Sort(SortLevelConfig);
                            for (int i = 1; i <= CurrLevelId; i++)
                            {
                                if (CurrLevelId <= lists[0].levelRect)
                                    break;
                                if (lists.Count > 1)
                                {
                                    lists.RemoveAt(0);
                                }
                                if (lists.Count == 0)
                                    return;
                            }
                            int offlineLimit = 0;
                            // levelLifeTime caps the seconds one simulated level may take. Parse
                            // failure leaves 0, which ends the replay at the first level that
                            // costs any time, before its reward.
                            System.Int32.TryParse(DataConfig.GameConfigCategory.Instance.Get(GameConfigType.levelLifeTime).pamas, out offlineLimit);
                            //一个Boss需要的关卡数
                            int bossNeedLevelcount = 0;
                            // Number of normal levels before a boss level is entered.
                            System.Int32.TryParse(DataConfig.GameConfigCategory.Instance.Get(GameConfigType.bossCreateThreshold).pamas, out bossNeedLevelcount);
                            int bossHpRatio;
                            System.Int32.TryParse(DataConfig.GameConfigCategory.Instance.Get(GameConfigType.bossInterHpRatio).pamas, out bossHpRatio);
                            // Percent values from config become fractions, e.g. 150 becomes 1.5.
                            var bossHpRatioValue = bossHpRatio * 0.01f;

                            int bossGoldRatio;
                            System.Int32.TryParse(DataConfig.GameConfigCategory.Instance.Get(GameConfigType.bossInterGoldRatio).pamas, out bossGoldRatio);
                            var bossGoldRatioValue = bossGoldRatio * 0.01f;

                            //获取当时关卡掉落列表=>防止玩家获取一些关卡中不应得到的装备，比如虎王剑
                            List<LevelDropConfig> levelDropConfigs = new List<LevelDropConfig>(LevelDropConfigCategory.Instance.GetAll().Values);

                            // totalSecs is the budget: each pass subtracts the cost of one level
                            // and may subtract extra time, and every return inside ends the replay
                            // with the values reached so far.
                            while (totalSecs > 0)
                            {
                                //每个等级的对应金币，血量，掉落
                                if (lists.Count > 1)
                                {
                                    // When CurrLevelId has passed the first row's range, the next
                                    // row becomes current. Its inherit ratios grow max HP and gold
                                    // once, at the step between bands.
                                    if (CurrLevelId > lists[0].levelRect)
                                    {
                                        if (lists.Count > 1)
                                        {
                                            lists.RemoveAt(0);
                                        }
                                        if (lists.Count == 0)
                                            return;

                                        var preconfig = lists[0];
                                        NumberSuperValue addValue;
                                        // With count 1 this adds the ratio times the current
                                        // value, e.g. inheritHpRatio 20 on a max HP of 500 gives
                                        // 600.
                                        this.LevelMaxHp = GetPreRatioNumber(this.LevelMaxHp, preconfig.inheritHpRatio * 0.01f, 1, out addValue);
                                        NumberSuperValue goldAddValue;
                                        this.LevelAddGold = GetPreRatioNumber(this.LevelAddGold, preconfig.inheritGoldRatioo * 0.01f, 1, out goldAddValue);
                                    }
                                }

                                // The first remaining row drives this level's ratios, count range
                                // and drop rolls.
                                var levelConfig = lists[0];

                                //普通关卡血量提升相对于BOSS关卡来说有点麻烦,如果玩家冲关到很高而不是战斗到一半退出
                                //那么每个关卡最后一个普通关卡数值结算不正确，（删档的结算也不正确）
                                if (LevelMaxHp == NumberSuperValue.Zero || CurrLevelId < 2)
                                {
                                    NumberSuperValue addValue;
                                    // A zero max HP or a level below 2 means there is no base yet,
                                    // so the current band's inherit ratios are applied to seed it.
                                    this.LevelMaxHp = GetPreRatioNumber(this.LevelMaxHp, levelConfig.inheritHpRatio * 0.01f, 1,out addValue);

                                    //金币
                                    NumberSuperValue goldAddValue;
                                    this.LevelAddGold = GetPreRatioNumber(this.LevelAddGold, levelConfig.inheritGoldRatioo * 0.01f, 1, out goldAddValue);
                                }
                                if (!battlePro.isBossLevel)
                                {
                                    // Each normal level advances the boss counter. When it reaches
                                    // bossNeedLevelcount, this level becomes a boss level and max
                                    // HP and gold are scaled once by the boss ratios. With a
                                    // threshold of 5, the fifth pass after a reset is the boss.
                                    battlePro.bossClampIndex++;
                                    battlePro.levelConfigId = levelConfig.Id;
                                    if (battlePro.bossClampIndex >= bossNeedLevelcount)
                                    {
                                        battlePro.isBossLevel = true;
                                        LevelMaxHp = GetPreRatioNumber(LevelMaxHp, bossHpRatioValue, 1);
                                        LevelAddGold = GetPreRatioNumber(LevelAddGold, bossGoldRatioValue, 1);
                                    }
                                }

                                int preRatio = 0;
                                //血量=>血量计算

                                if (!battlePro.isBossLevel)
                                {
                                    // Normal levels also roll one HP growth percent from
                                    // upHpRatios; boss levels skip this roll.
                                    preRatio = levelConfig.upHpRatios[Random(0, levelConfig.upHpRatios.Length)];
                                    LevelMaxHp = GetPreRatioNumber(LevelMaxHp, preRatio * 0.01f, 1);
                                }

                                // countRect holds a lower and an upper bound, and the upper one is
                                // passed plus one. Half the rolled count drives the extra time
                                // charged below.
                                var count = Random(levelConfig.countRect[0], levelConfig.countRect[1] + 1);
                                // needSe holds the seconds left before this level, so its cost can
                                // be taken as the difference afterwards.
                                var needSe = totalSecs;

                                // The cost depends on the hurt unit type compared with max HP's. A
                                // lower hurt unit steps through each unit gap, charging
                                // NumberSuperValue.ratio per step (divided by the hurt's top value
                                // on the first step), then charges max HP's top value times the
                                // time spent so far. Equal units charge max HP over hurt. A higher
                                // hurt unit charges one second.
                                if (hurtValue.currUnitType < LevelMaxHp.currUnitType)
                                {
                                    for (int i = hurtValue.currUnitType; i < LevelMaxHp.currUnitType; i++)
                                    {
                                        if (hurtValue.values != null && hurtValue.values.Length > 0)
                                        {
                                            if (i == hurtValue.currUnitType)
                                            {
                                                totalSecs -= NumberSuperValue.ratio / hurtValue.GetMaxValueIntOne();
                                            }
                                            else
                                            {
                                                totalSecs -= NumberSuperValue.ratio;
                                            }
                                        }
                                        else
                                        {
                                            totalSecs -= NumberSuperValue.ratio;
                                        }

                                        if (totalSecs <= 0)
                                            return;
                                    }
                                    totalSecs -= LevelMaxHp.GetMaxValueIntOne() * (needSe - totalSecs);

                                    if (totalSecs <= 0)
                                        return;
                                }
                                else if (hurtValue.currUnitType == LevelMaxHp.currUnitType)
                                {
                                    // Both operands come from GetMaxValueInt, so the quotient
                                    // truncates when they are ints, e.g. 1000 over 300 gives 3.
                                    totalSecs -= LevelMaxHp.GetMaxValueInt() / hurtValue.GetMaxValueInt();
                                }
                                else
                                {
                                    totalSecs -= 1;
                                }

                                // needSe now holds this level's cost in seconds.
                                needSe -= totalSecs;
                                // A level that costs more than levelLifeTime ends the replay at
                                // this level, before HP, gold and drops.
                                if (needSe > offlineLimit)
                                    return;
                                // About 30 passes in 100 charge extra time: the cost times half
                                // the rolled count, truncated. Example: cost 4 and count 5 add 4 ×
                                // 2 = 8 seconds.
                                if (Random(0, 100) < 30)
                                    totalSecs -= needSe * (int)(count * 0.5f);
                                // Current HP follows max HP for each simulated level.
                                this.LevelHp = LevelMaxHp;
                                // Running out of time here stops before gold, drops and the level
                                // step, so a partly paid level yields nothing.
                                if (totalSecs <= 0)
                                {
                                    return;
                                }

                                if (battlePro.isBossLevel)
                                {
                                    // A boss level pays the full add-gold value. A normal level
                                    // pays it grown by one rolled percent from upGoldRatios, e.g.
                                    // 1000 with 10 gives 1100.
                                    Gold += this.LevelAddGold;
                                }
                                else
                                {
                                    preRatio = levelConfig.upGoldRatios[Random(0, levelConfig.upGoldRatios.Length)];
                                    Gold += GetPreRatioNumber(LevelAddGold, preRatio * 0.01f, 1);
                                }

                                //需要计算的掉落
                                List<LevelDropConfig> dropConfigs = new List<LevelDropConfig>();
                                // dropConfigs and dropWeight are filled together so their indexes
                                // line up.
                                List<int> dropWeight = new List<int>();
                                // A drop is a candidate when CurrLevelId lies in clampLevel and a
                                // roll from 0 to 100 falls under CurrLevelId / levelDeno as a
                                // percent. Example: level 30 with levelDeno 60 gives about a 50%
                                // chance.
                                for (int i = 0; i < levelDropConfigs.Count; i++)
                                {
                                    var item = levelDropConfigs[i];
                                    //关卡大于等于分母才有概率，且在对应的级别
                                    if (CurrLevelId >= item.clampLevel[0] && CurrLevelId <= item.clampLevel[1] && 
                                        Random(0,100) < ((float)CurrLevelId / (float)item.levelDeno * 100f))
                                    {
                                        dropConfigs.Add(item);
                                        dropWeight.Add(item.weight);
                                    }
                                }
                                if (dropWeight.Count > 0)
                                {
                                    // One candidate is picked by weight, and its index selects the
                                    // matching config.
                                    int r = HUnityFrame.RandomHelper.RandomByWeight(dropWeight);
                                    var dropConfig = dropConfigs[r];
                                    if (dropConfig.dropValue != null && dropConfig.dropValue.Length != 0)
                                    {
                                        var dropId = dropConfig.dropValue[Random(0, dropConfig.dropValue.Length)];
                                        // dropType 1 adds a three-select card, which AddThreeDrop
                                        // can refuse at the cap. Type 2 adds an item of type 1 to
                                        // the battle bag, and type 3 a new equip at star 0. Other
                                        // types add nothing.
                                        if (dropConfig.dropType == 1)
                                        {
                                            AddThreeDrop(dropId);
                                        }
                                        else if (dropConfig.dropType == 2)
                                        {
                                            AddToBattleBag(1, dropId, 1);
                                        }
                                        else if (dropConfig.dropType == 3)
                                        {
                                            AddEquip(dropId, 0);
                                        }
                                    }
                                }

                                // After a boss, max HP and gold return to the values stored by the
                                // previous pass, so the boss scaling does not carry into later
                                // normal levels. The boss counter and life time restart, and
                                // levelBossNum grows.
                                if (battlePro.isBossLevel)
                                {
                                    LevelMaxHp = new NumberSuperValue(upLostLevelPro.numberMaxHp);
                                    LevelAddGold = new NumberSuperValue(upLostLevelPro.numberAddLevelGold);
                                    battlePro.isBossLevel = false;
                                    battlePro.bossClampIndex = 0;
                                    battlePro.levelLifeTime = 0;
                                    battlePro.levelBossNum++;
                                }
                                // Stores this pass's values as the base for the next post-boss
                                // reset. CurrLevelId++ goes through the setter and raises
                                // RedPointUpdate.
                                upLostLevelPro.numberAddLevelGold = LevelAddGold.toArray();
                                upLostLevelPro.numberMaxHp = LevelMaxHp.toArray();
                                upLostLevelPro.levelId = CurrLevelId;
                                CurrLevelId++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ascending order by levelRect, used by List.Sort in the offline replay.
        /// </summary>
        private int SortLevelConfig(LevelConfig a, LevelConfig b)
        {
            return a.levelRect.CompareTo(b.levelRect);
        }

        /// <summary>
        /// Draws from RandomHelper.random with the same bounds. Callers pass an array Length as b
        /// to pick an index into that array.
        /// </summary>
        public int Random(int a,int b)
        {
            return HUnityFrame.RandomHelper.random.Next(a, b);
        }

        /// <summary>
        /// Interpolates from a to b by a roll from RandFloat01, e.g. (2, 4) with 0.25 gives 2.5.
        /// </summary>
        public float Random(float a, float b)
        {
            return UnityEngine.Mathf.Lerp(a, b, RandomHelper.RandFloat01());
        }

        /// <summary>
        /// 随机玩家角色倍率
        /// </summary>
        private void RandomPlayerRatio()
        {
            // Each ratio is one percent entry picked at random from the hero's config and turned
            // into a fraction, e.g. 8 becomes 0.08. PlayerRoleUpLevel rerolls both after every
            // successful purchase.
            currAttackRatio = playerConfig.attackAddRatio[Random(0, playerConfig.attackAddRatio.Length)] * 0.01f;
            currCostRatio = playerConfig.upLevelCostRatio[Random(0, playerConfig.upLevelCostRatio.Length)] * 0.01f;
        }

        /// <summary>
        /// Captures live battle values first, then stamps the offline time and writes the whole
        /// base store as Base64 text.
        /// </summary>
        public void Save()
        {
            // Without a running BattleRuntime, the previously saved hurt and game time are kept as
            // they are.
            if (BattleRuntime.Instance != null)
            {
                this.battlePro.summoerTotalSecoHurt = Runtime.BattleRuntime.Instance.GetSummonerSecoHurt().toArray();
                this.playerPro.gameTime = Runtime.BattleRuntime.Instance.gameTime;
            }
            // The invariant culture lets CalcOfflineLevelData parse this string on the next load,
            // whatever the device culture.
            battlePro.offlineTimeStr = System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // Serialises every section through the base store, the reverse of InitProperty in the
            // loading constructor.
            var data =  GetAllBytes();
            var value = Convert.ToBase64String(data);
            data = Encoding.UTF8.GetBytes(value);
            // Any exception from the write is caught and dropped, so Save reports nothing to its
            // caller.
            try
            {
                File.WriteAllBytes(savePath, data);
            }
            catch
            {

            }
        }

        /// <summary>
        /// 获得新的召唤师id=>可能是战斗中的召唤师
        /// </summary>
        private int getNewObjectId()
        {
            // Pre-increment on a saved counter: ids keep rising across sessions, and the first id
            // handed out is one above the stored value.
            return ++playerPro.baseObjectId;
        }

        /// <summary>
        /// 添加金钱
        /// </summary>
        public void AddMoney(int money)
        {
            // Adds without a bound check and raises the same event used for soul changes.
            playerPro.money += money;
            EventSystem.Instance.CallEvent(EventIdDefine.SoulGoldUpdate);
        }

        public void AddSoul(int value)
        {
            // Adds without a bound check; CostSoul is the checked way down.
            playerPro.soul += value;
            EventSystem.Instance.CallEvent(EventIdDefine.SoulGoldUpdate);
        }

        public void CostSoul(int value)
        {
            // Deducts only when enough soul is held; otherwise it returns with no change and no
            // event. Callers in this class check the balance first and show their own popup.
            if(playerPro.soul >= value)
            {
                playerPro.soul -= value;
                EventSystem.Instance.CallEvent(EventIdDefine.SoulGoldUpdate);
            }
        }

        /// <summary>
        /// Starts a new profile while carrying over the treasure, chest, soul shop, exchange and
        /// setting sections, plus money, nick, save path and total seconds. Soul gains
        /// GetSoulCalc() times ratio, e.g. 120 soul, a calc of 50 and ratio 2 give 220. The new
        /// object replaces Instance and is saved at once.
        /// </summary>
        public void ReLifeAllData(int ratio = 1)
        {
            // The kept sections are captured as bytes before the new instance is built.
            byte[] treasures = treasureBag.GetBytes();
            byte[] chestAwardPros = chestAwardPro.GetBytes();
            byte[] soulShopAdDate = soulShopAdPro.GetBytes();
            byte[] duihuanAdDate = duihuanAdPro.GetBytes();
            byte[] settingDate = settingPro.GetBytes();

            var totalSeco = playerPro.totalSeco;
            // Computed from this object's levelBossNum before the reset wipes battle progress.
            var soul = playerPro.soul + GetSoulCalc() * ratio;
            var money = playerPro.money;
            var path = savePath;
            var nick = playerPro.nick;
            // The parameterless constructor runs InitData on the new object.
            Instance = new PlayerDatas();
            Instance.playerPro.money = money;
            Instance.playerPro.soul = soul;
            Instance.savePath = path;
            Instance.playerPro.nick = nick;
            Instance.playerPro.totalSeco = totalSeco;

            // Each ApplyBytes call starts at offset 0 because each array holds one section alone.
            int index = 0;
            Instance.treasureBag.ApplyBytes(treasures, ref index);
            index = 0;
            Instance.chestAwardPro.ApplyBytes(chestAwardPros, ref index);
            index = 0;
            Instance.soulShopAdPro.ApplyBytes(soulShopAdDate, ref index);
            index = 0;
            Instance.duihuanAdPro.ApplyBytes(duihuanAdDate, ref index);
            index = 0;
            Instance.settingPro.ApplyBytes(settingDate, ref index);
            // Writes to the path copied over above.
            Instance.Save();
        }

        /// <summary>
        /// 获取为重回魂石数量
        /// </summary>
        public int GetSoulCalc()
        {
            // Uses the first ReLife config row, in enumeration order, whose playerLevelRect range
            // holds levelBossNum. The result is soulBase × (1 + levelBossNum / levelDon),
            // truncated. Example: soulBase 100, levelBossNum 5 and levelDon 10 give 150. A
            // levelDon of 0, or no matching row, gives 0.
            foreach (var item in ReLifeConfigCategory.Instance.GetAll())
            {
                if (item.Value.playerLevelRect.Length >= 2)
                {
                    if (battlePro.levelBossNum >= item.Value.playerLevelRect[0]
                        && battlePro.levelBossNum <= item.Value.playerLevelRect[1])
                    {
                        if(item.Value.levelDon == 0)
                        {
                            return 0;
                        }
                        return (int)(item.Value.soulBase * (1 + (float)battlePro.levelBossNum / (float)item.Value.levelDon));
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the stored cost grown count compounded steps by the current cost ratio.
        /// </summary>
        public NumberSuperValue GetPlayerUpLevelGoldNumber(int count)
        {
            return GetPreRatioNumber(this.playerUpLevelCostValue, currCostRatio, count);
        }

        public NumberSuperValue GetPreRatioNumber(NumberSuperValue numberSuper,float ratio,int count)
        {
            NumberSuperValue addValue;
            return GetPreRatioNumber(numberSuper, ratio, count, out addValue);
        }

        public NumberSuperValue GetPreRatioNumber(NumberSuperValue numberSuper, float ratio, int count,out NumberSuperValue addValue)
        {
            // count 0 and the 999 sentinel both mean a single step.
            if (count == 0 || count == 999)
                count = 1;
            // The loop works on Clone() of the input, and the input is not reassigned.
            NumberSuperValue backValue = numberSuper.Clone();
            addValue = new NumberSuperValue(0);
            // Each step adds ratio times the current top value, so steps compound. Example: 100
            // with ratio 0.1 and count 2 gives 110, then 121, and addValue sums the added parts,
            // 21.
            while (count > 0)
            {
                count--;
                NumberSuperValue addNum = new NumberSuperValue((int)(backValue.GetMaxValueInt() * ratio));

                //注意因为乘了倍率，可能会达到10000的最大值，实际上尽量不要用 ,如果达到最大值要向上取整
                if (addNum.currUnitType == 1)
                {
                    addNum.MoveCurrToTargetUnitType(backValue.currUnitType);
                }
                else
                {
                    addNum.MoveCurrToTargetUnitType(backValue.currUnitType - 1 + addNum.currUnitType);
                }
                backValue = backValue + addNum;
                addValue = addValue + addNum;
            }
            return backValue;
        }

        /// <summary>
        /// 玩家角色角色升级
        /// </summary>
        public void PlayerRoleUpLevel(int count)
        {
            // Does nothing when the hero has no config row.
            if (PlayerConfigCategory.Instance.Contain(playerPro.heroId))
            {
                // 999 buys as many levels as gold allows. Each step pays the next cost, stores it
                // as the new base, and derives the following cost from it; attack then grows by
                // the same number of compounded steps. Example: base 100, ratio 0.1 and 250 gold
                // pay 110 and 121, leaving 19 gold and two levels.
                if (count == 999)
                {
                    //计算玩家下一次升级要消耗的数量
                    NumberSuperValue upLevelCostNumber = GetPreRatioNumber(playerUpLevelCostValue, currCostRatio, 1);
                    if (this.Gold < upLevelCostNumber)
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "金币不足");
                        return;
                    }
                    count = 0;
                    //计算玩家拥有的钱能升级的等级总数
                    while (this.Gold >= upLevelCostNumber)
                    {
                        this.Gold -= upLevelCostNumber;
                        this.playerUpLevelCostValue = upLevelCostNumber;
                        upLevelCostNumber = GetPreRatioNumber(playerUpLevelCostValue, currCostRatio, 1);
                        battlePro.playerLevel++;
                        count++;
                    }
                    //攻击力累加
                    playerAttackValue = GetPreRatioNumber(playerAttackValue, currAttackRatio, count);
                }
                else
                {
                    //计算玩家升级之后的价格
                    NumberSuperValue upLevelCostNumber = GetPreRatioNumber(playerUpLevelCostValue, currCostRatio, count);
                    // A fixed count charges one payment, the cost after count compounded steps,
                    // and that amount becomes the new stored cost.
                    if (this.Gold >= upLevelCostNumber)
                    {
                        this.Gold -= upLevelCostNumber;
                        this.playerUpLevelCostValue = upLevelCostNumber;
                        battlePro.playerLevel += count;

                        //攻击力累加
                        playerAttackValue = GetPreRatioNumber(playerAttackValue, currAttackRatio, count);
                    }
                    else
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "金币不足");
                        return;
                    }
                }
                // New ratios and the update events come only after a purchase; the no-gold paths
                // return earlier.
                RandomPlayerRatio();
                EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
                EventSystem.Instance.CallEvent(EventIdDefine.RolePropertyChange);
                EventSystem.Instance.CallEvent(EventIdDefine.PlayerUpLevel);
                EventSystem.Instance.CallEvent(EventIdDefine.RedPointUpdate);
            }
        }

        /// <summary>
        /// 根绝configId获取阵法
        /// </summary>
        public FormationDataPro GetFormationDataPro(int configId)
        {
            // Linear search by configId. Returns null when the formations array is missing or has
            // no match.
            if (battlePro.formations != null)
            {
                for (int i = 0; i < battlePro.formations.Length; i++)
                {
                    if (battlePro.formations[i].configId == configId)
                        return battlePro.formations[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 获取阵法升级到count时的总花费
        /// </summary>
        public NumberSuperValue GetFormatUpLevelCostNumber(int configId, int count)
        {
            // A locked formation reports its unlock price from config. An unlocked one reports its
            // stored cost grown count steps by its stored percent.
            var configData = GetFormationDataPro(configId);
            if(configData == null)
            {
                var config = FormatConfigCategory.Instance.Get(configId);
                return new NumberSuperValue(config.upLevelCostUnitType,config.upLevelCostValue);
            }
            return GetPreRatioNumber(new NumberSuperValue(configData.upLevelCostNumber), configData.uplevelRatio * 0.01f, count);
        }

        /// <summary>
        /// 解锁阵法
        /// </summary>
        private void UnLockFormation(int configId, bool useGold = true)
        {
            //先解锁，沒有就解锁
            var formatData = GetFormationDataPro(configId);
            // Acts only when the formation is not owned yet and a config exists for it.
            if (formatData == null)
            {
                if (FormatConfigCategory.Instance.Contain(configId))
                {
                    var config = FormatConfigCategory.Instance.Get(configId);
                    NumberSuperValue upLevelCostNumber = new NumberSuperValue(config.upLevelCostUnitType, config.upLevelCostValue);
                    // With useGold, the level requirement and the price are checked first;
                    // InitData passes false, so its starting formation is free.
                    if (useGold)
                    {
                        if (this.CurrLevelId < config.unLockLevel)
                        {
                            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "关卡数不足");
                            return;
                        }
                        if (this.Gold < upLevelCostNumber)
                        {
                            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "金币不足");
                            return;
                        }
                    }

                    formatData = new FormationDataPro();
                    formatData.configId = configId;
                    formatData.level = 1;
                    // Each new formation rolls its attack and cost growth percents from config,
                    // starting at level 1.
                    formatData.attackRatio = config.addAttackRatio[Random(0, config.addAttackRatio.Length)];
                    formatData.uplevelRatio = config.addCostRatio[Random(0, config.addCostRatio.Length)];

                    formatData.attackNumber = new NumberSuperValue(config.attackUnitType,config.attackValue).toArray();
                    formatData.upLevelCostNumber = upLevelCostNumber.toArray();

                    // The record is appended before gold is taken. Both happen after the checks,
                    // so a failed check leaves nothing changed.
                    this.battlePro.formations = BtConvent.AddToArray(this.battlePro.formations, formatData);
                    if (useGold)
                    {
                        this.Gold -= upLevelCostNumber;
                    }

                    EventSystem.Instance.CallEvent(EventIdDefine.FormatUnLock, configId);
                    EventSystem.Instance.CallEvent(EventIdDefine.RedPointUpdate);
                }
            }
        }

        /// <summary>
        /// 升级阵法
        /// </summary>
        /// <param name="configId">阵法id</param>
        /// <param name="count">升级次数，999为升级至玩家拥有的金币可升级的最大等级,1 为1级</param>
        public void FormatUpLevel(int configId,int count)
        {
            // An unowned formation goes through UnLockFormation with gold; an owned one is
            // upgraded. GoldUpdate fires at the end unless the upgrade returns for lack of gold.
            var formatData = GetFormationDataPro(configId);
            if(formatData == null)
            {
                UnLockFormation(configId);
            }
            else
            {
                var config = FormatConfigCategory.Instance.Get(configId);
                if (config != null)
                {
                    //防止数据出错
                    if (formatData.attackRatio == 0)
                    {
                        // A zero percent is replaced by a fresh roll before the cost and attack
                        // math uses it.
                        formatData.attackRatio = config.addAttackRatio[Random(0, config.addAttackRatio.Length)];
                    }
                    if (formatData.uplevelRatio == 0)
                    {
                        formatData.uplevelRatio = config.addCostRatio[Random(0, config.addCostRatio.Length)];
                    }
                    // Working copies; the results are written back as arrays only on success.
                    NumberSuperValue upLevelCostNumber = new NumberSuperValue(formatData.upLevelCostNumber);
                    NumberSuperValue attackNumber = new NumberSuperValue(formatData.attackNumber);
                    //升级到最大
                    if (count == 999)
                    {
                        // Same buy-as-many loop as PlayerRoleUpLevel, capped at 999 levels; attack
                        // then grows by the count of levels bought in one call.
                        NumberSuperValue needGold = GetPreRatioNumber(upLevelCostNumber, formatData.uplevelRatio * 0.01f, 1);
                        if (this.Gold < needGold)
                        {
                            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "金币不足");
                            return;
                        }
                        count = 0;
                        while(this.Gold >= needGold && count < 999)
                        {
                            this.Gold -= needGold;
                            upLevelCostNumber = needGold;
                            needGold = GetPreRatioNumber(upLevelCostNumber, formatData.uplevelRatio * 0.01f, 1);
                            formatData.level++;
                            count++;
                        }
                        attackNumber = GetPreRatioNumber(attackNumber, formatData.attackRatio * 0.01f, count);
                    }//升级指定值
                    else
                    {
                        //计算消耗值
                        NumberSuperValue needGold = GetPreRatioNumber(upLevelCostNumber, formatData.uplevelRatio * 0.01f,count);
                        if(this.Gold >= needGold)
                        {
                            this.Gold -= needGold;
                            upLevelCostNumber = needGold;
                            formatData.level = formatData.level + count;

                            //计算攻击值
                            attackNumber = GetPreRatioNumber(attackNumber, formatData.attackRatio * 0.01f, count);
                        }
                        else
                        {
                            EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "金币不足");
                            return;
                        }
                    }
                    // Both percents are rerolled after each successful upgrade, so the next
                    // upgrade may grow at a different rate.
                    formatData.attackRatio = config.addAttackRatio[Random(0, config.addAttackRatio.Length)];
                    formatData.uplevelRatio = config.addCostRatio[Random(0, config.addCostRatio.Length)];
                    formatData.upLevelCostNumber = upLevelCostNumber.toArray();
                    formatData.attackNumber = attackNumber.toArray();

                    EventSystem.Instance.CallEvent(EventIdDefine.FormatUpLevel, configId);
                }
            }
            EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
        }

        /// <summary>
        /// 器灵设置阵法召唤师
        /// </summary>
        /// <param name="summonerId">召唤师Id</param>
        /// <param name="formationConfigId">阵法Id</param>
        public void SetSummonerToFormation(int summonerId, int formationConfigId)
        {
            // Assigns a summoner to a formation, with the player's own summoner id handled apart.
            // Moving the player to a formation swaps that formation's summoner into the player's
            // old formation. The target then becomes the player formation with no summoner.
            var formation = GetFormationDataPro(formationConfigId);
            //解锁了阵法
            if (formation != null)
            {
                //判断之前玩家是否有技能到阵法
                if (summonerId == playerPro.playerTempSummonerId)
                {
                    // For the player's id this returns the current player formation, which
                    // receives the target's summoner.
                    var formationData = GetFormationDataBySummonerId(summonerId);
                    if(formationData != null)
                    {
                        formationData.summonerId = formation.summonerId;
                    }
                    formation.summonerId = 0;

                    //设置玩家阵法
                    this.PlayerFormationId = formation.configId;
                }
                else
                {
                    //判断是否已拥有召唤师
                    if (GetSummoned(summonerId) != null)
                    {
                        //判断之前玩家拥有的召唤师是的设置
                        var oldFormationData = GetFormationDataBySummonerId(summonerId);
                        //如果需要替换的是玩家阵法，且老阵法没有召唤师，则不替换
                        if (formationConfigId == this.PlayerFormationId)
                        {
                            // Placing a summoner on the player formation works only as a swap. The
                            // summoner must already hold another formation, which becomes the
                            // player's, and the summoner moves in.
                            if (oldFormationData == null)
                            {
                                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "召唤师位置不能替换");
                                return;
                            }
                            //设置玩家阵法
                            this.PlayerFormationId = oldFormationData.configId;

                            oldFormationData.summonerId = 0;
                            oldFormationData = null;
                        }
                        // For other targets, the summoner's old formation receives whatever the
                        // target held, so two placed summoners trade places.
                        if (oldFormationData != null)
                        {
                            oldFormationData.summonerId = formation.summonerId;
                        }
                        formation.summonerId = summonerId;
                    }
                }
            }
            else if (formationConfigId == 0 && summonerId != playerPro.playerTempSummonerId)
            {
                // formationConfigId 0 with a regular summoner clears it from its formation.
                var formationData = GetFormationDataBySummonerId(summonerId);
                if (formationData != null)
                {
                    formationData.summonerId = 0;
                }
            }
        }

        /// <summary>
        /// 根据召唤师id获取阵法数据
        /// </summary>
        public FormationDataPro GetFormationDataBySummonerId(int summonerId)
        {
            // The player's own summoner is found through PlayerFormationId, not through a
            // formation's summonerId.
            if (summonerId == playerPro.playerTempSummonerId)
            {
                return GetFormationDataPro(PlayerFormationId);
            }
            // Otherwise returns the first formation holding summonerId, or null.
            if (battlePro.formations != null)
            {
                for (int i = 0; i < battlePro.formations.Length; i++)
                {
                    if (battlePro.formations[i].summonerId == summonerId)
                        return battlePro.formations[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 是否拥有空阵法
        /// </summary>
        public bool isHaveFormationNull()
        {
            // True when some formation other than the player's has no summoner.
            if (battlePro.formations != null)
            {
                for (int i = 0; i < battlePro.formations.Length; i++)
                {
                    if (battlePro.formations[i].summonerId == 0 && 
                        battlePro.formations[i].configId != PlayerFormationId)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 检查是否可以设置阵法
        /// </summary>
        /// <param name="summonerId">召唤师Id</param>
        /// <param name="formationConfigId">阵法Id</param>
        public bool CheckCanSetFormation(int summonerId, int formationConfigId)
        {
            //阵法为玩家id
            if (formationConfigId == PlayerFormationId)
            {
                // On the player formation the summoner must already sit in a formation, the same
                // rule SetSummonerToFormation enforces. Any other target just has to be unlocked.
                if (GetFormationDataBySummonerId(summonerId) == null)
                {
                    return false;
                }

                return true;
            }
            //阵法没有开启
            if (GetFormationDataPro(formationConfigId) == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取阵法攻击力
        /// </summary>
        public NumberSuperValue GetFormationAttackNumber(int formationConfigId)
        {
            // An unowned formation contributes zero attack.
            var formationData = GetFormationDataPro(formationConfigId);
            if(formationData == null)
            {
                return new NumberSuperValue(0);
            }
            return new NumberSuperValue(formationData.attackNumber);
        }

        /// <summary>
        /// 召唤师解锁
        /// </summary>
        /// <param name="configId">召唤师configId</param>
        /// <param name="level">召唤师等级</param>
        /// <param name="starLevel">星级</param>
        public SummonedPro AddSummonerd(int configId, int level, int starLevel)
        {
            // An unknown config returns null and adds nothing. The new summoner takes a fresh id
            // from the shared counter and its quality from config.
            if (SummonedConfigCategory.Instance.Contain(configId))
            {
                SummonedPro pro = new SummonedPro();
                pro.configId = configId;
                pro.level = level;
                pro.starLevel = starLevel;
                //生成ID
                pro.Id = getNewObjectId();

                //品质
                var config = SummonedConfigCategory.Instance.Get(configId);
                pro.quality = config.quality;

                // The array is replaced by a longer copy that holds the new entry.
                battlePro.summoneds = battlePro.summoneds.AddToArray<SummonedPro>(pro);

                return pro;
            }
            return null;
        }

        /// <summary>
        /// 移除召唤兽
        /// </summary>
        public bool RemoveSummonerd(int Id)
        {
            // Builds a copy one shorter that leaves out the matching id. With no match, the copy
            // fills before the last element and false comes back with the array unchanged.
            // Example: ids 4, 7, 9 with 7 removed give 4, 9.
            var temp = new SummonedPro[battlePro.summoneds.Length - 1];
            int offset = 0;
            for (int i = 0; i < battlePro.summoneds.Length; i++)
            {
                if (battlePro.summoneds[i].Id != Id)
                {
                    if (offset < temp.Length)
                    {
                        temp[offset++] = battlePro.summoneds[i];
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // When every element carries the id and there are two or more, false is returned
            // without change.
            if (offset == 0 && temp.Length != 0)
            {
                return false;
            }
            battlePro.summoneds = temp;
            return true;
        }

        /// <summary>
        /// 获取召唤兽
        /// </summary>
        public SummonedPro GetSummoned(int Id)
        {
            // Linear search by Id; null when absent.
            for (int i = 0; i < battlePro.summoneds.Length; i++)
            {
                if (battlePro.summoneds[i].Id == Id)
                    return battlePro.summoneds[i];
            }
            return null;
        }

        /// <summary>
        /// 获取可以献祭的数量
        /// </summary>
        public int GetSummonedNumByRaceType(RaceType raceType)
        {
            // Counts summoners of the race that sit in no formation. These are the ones
            // LaunchSummoner may consume.
            int count = 0;

            for (int i = 0; i < battlePro.summoneds.Length; i++)
            {
                if (SummonedConfigCategory.Instance.Contain(battlePro.summoneds[i].configId)
                    && SummonedConfigCategory.Instance.Get(battlePro.summoneds[i].configId).raceType == (int)raceType
                    && GetFormationDataBySummonerId(battlePro.summoneds[i].Id) == null)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// 召唤师晋升
        /// </summary>
        /// <param name="isTips">是否需要提示</param>
        public bool UpStarSummoner(int Id, bool isTips = true)
        {
            // Merges three summoners of the same config and star level into one. The summoner with
            // Id gains a star, and two unplaced matches are removed. Star 5 is the cap.
            var summoned = GetSummoned(Id);
            if (summoned != null)
            {
                if (summoned.starLevel >= 5)
                {
                    if(isTips)
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "已经是最高星级");
                    return false;
                }
                if (SummonedConfigCategory.Instance.Contain(summoned.configId))
                {
                    // addCount starts at 1 for the summoner itself. The second match's id is
                    // remembered so both extras can be removed when a third arrives. Only the
                    // extras must be unplaced.
                    int addCount = 1;
                    int otherId = 0;
                    for (int i = 0; i < battlePro.summoneds.Length; i++)
                    {
                        //判断是否满足宝宝的配置条件：configid，以及星级相同
                        if (battlePro.summoneds[i].Id != Id 
                            && battlePro.summoneds[i].configId == summoned.configId 
                            && battlePro.summoneds[i].starLevel == summoned.starLevel 
                            //是否已经上阵,两个宝宝相同，只计算一个上阵，一个未上阵的数量,防止删除上阵宝宝
                            && GetFormationDataBySummonerId(battlePro.summoneds[i].Id) == null)
                        {
                            addCount++;
                            if (addCount == 2)
                                otherId = battlePro.summoneds[i].Id;
                            if (addCount == 3)
                            {
                                // The loop is still over battlePro.summoneds here, but the method
                                // returns right after removing, so it never reads the shortened
                                // array.
                                summoned.starLevel++;
                                var config = SummonedConfigCategory.Instance.Get(summoned.configId);
                                RemoveSummonerd(battlePro.summoneds[i].Id);
                                RemoveSummonerd(otherId);
                                if (isTips)
                                {
                                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "晋升成功");
                                    EventSystem.Instance.CallEvent(EventIdDefine.SummonerStarLevel);
                                }
                                return true;
                            }

                        }
                    }
                }
                // Reached when fewer than two free matches exist or the config is unknown.
                if(isTips)
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "需要另外一个同星级才能晋升");
            }
            return false;
        }

        /// <summary>
        /// 一键晋升
        /// </summary>
        public void OneKeyUpStarSummoner(int qualityType)
        {
            //拥有该品阶的召唤兽
            if (battlePro.summoneds == null)
                return;
            // Runs on the main thread through LoomComp's queue, as the summoner list is read and
            // changed there. The events follow in the next pass.
            LoomComp.Instance.QueueOnMainThread(() =>
            {
                //按照阵法id从大到小排序
                Array.Sort(battlePro.summoneds, (a, b) =>
                {
                    // Sorts by formation configId in descending order, with unplaced summoners
                    // keyed as 0, so placed summoners are tried first as the ones that keep their
                    // star.
                    var af = GetFormationDataBySummonerId(a.Id);
                    var bf = GetFormationDataBySummonerId(b.Id);
                    int ac = 0;
                    if (af != null)
                        ac = af.configId;
                    int bc = 0;
                    if (bf != null)
                        bc = bf.configId;
                    return ac.CompareTo(bc) * -1;
                });
                //执行6次，确保有升槽
                int tryCount = 6;
                // Walks the whole list six times, calling UpStarSummoner without popups on each
                // entry. Merges shrink the list mid-pass, and tryOffset is checked against the
                // current Length each step.
                int tryOffset = 0;
                while (tryCount > 0)
                {
                    if (tryOffset < battlePro.summoneds.Length)
                    {
                        var item = battlePro.summoneds[tryOffset];
                        UpStarSummoner(item.Id, false);
                        tryOffset++;
                    }
                    else
                    {
                        tryCount--;
                        tryOffset = 0;
                    }
                }

                LoomComp.Instance.QueueOnMainThread(() =>
                {
                    EventSystem.Instance.CallEvent(EventIdDefine.SummonerStarLevel);

                    EventSystem.Instance.CallEvent(EventIdDefine.OneKeyUpStarEvent);
                });
            });
        }

        /// <summary>
        /// 获取献祭召唤数据
        /// </summary>
        public ZhaohuanPro GetAlreadyZhaohuan(int id)
        {
            // Returns a new empty ZhaohuanPro on every call and keeps no record.
            return new ZhaohuanPro();
        }

        private void AddAlreadyZhaohuanCount(int id)
        {
        }

        /// <summary>
        /// 献祭召唤
        /// </summary>
        public void LaunchSummoner(RaceType raceType, int count)
        {
            // Sacrifices costNum × count unplaced summoners of the race, then adds count random
            // summoners from the config at level 1 and star 0. Example: costNum 3 and count 2 need
            // 6 free summoners of that race.
            if (SacrificeSummonerConfigCategory.Instance.Contain((int)raceType))
            {
                var config = SacrificeSummonerConfigCategory.Instance.Get((int)raceType);
                var systemHaveCount = GetSummonedNumByRaceType(raceType);
                var needCount = config.costNum * count;
                if (systemHaveCount < needCount)
                {
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "材料不足");
                    return;
                }
                else
                {
                    //消耗该类型需要献祭的材料
                    var temp = new SummonedPro[battlePro.summoneds.Length - needCount];
                    // The copy is sized for exactly needCount removals. The matching rule below is
                    // the one GetSummonedNumByRaceType counts with, so the kept entries fill it.
                    int offset = 0;
                    for (int i = 0; i < battlePro.summoneds.Length; i++)
                    {
                        // needCount counts down, so only the first matches in array order are
                        // consumed.
                        bool isSacrificed = false;
                        if (needCount > 0 
                            && SummonedConfigCategory.Instance.Contain(battlePro.summoneds[i].configId)
                            && SummonedConfigCategory.Instance.Get(battlePro.summoneds[i].configId).raceType == (int)raceType
                            && GetFormationDataBySummonerId(battlePro.summoneds[i].Id) == null)
                        {
                            isSacrificed = true;
                            needCount--;
                        }
                        if (!isSacrificed)
                        {
                            temp[offset++] = battlePro.summoneds[i];
                        }
                    }
                    battlePro.summoneds = temp;

                    for (int i = 0; i < count; i++)
                    {
                        // Each roll picks one id from summonedIds through RandomHelper.random
                        // directly.
                        int summoId = config.summonedIds[HUnityFrame.RandomHelper.random.Next(0, config.summonedIds.Length)];
                        AddSummonerd(summoId, 1, 0);
                    }
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "召唤成功");
                }
            }
        }

        /// <summary>
        /// 结晶召唤
        /// </summary>
        public void LaunchSummoner(int id, int count)
        {
            // costType 1 charges costNum × count soul after a balance check, and a negative
            // costNum returns silently. Other cost types add the summoners without charging here.
            if (SoulSummonerConfigCategory.Instance.Contain(id))
            {
                var config = SoulSummonerConfigCategory.Instance.Get(id);
                if (config.costType == 1)
                {
                    if (config.costNum < 0)
                        return;
                    var costSoul = config.costNum * count;
                    if (playerPro.soul < costSoul)
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "魂石不足");
                        return;
                    }
                   else
                    {
                        CostSoul(costSoul);
                        for (int i = 0; i < count; i++)
                        {
                            int summoId = config.summonedIds[HUnityFrame.RandomHelper.random.Next(0, config.summonedIds.Length)];
                            AddSummonerd(summoId, 1, 0);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        int summoId = config.summonedIds[HUnityFrame.RandomHelper.random.Next(0, config.summonedIds.Length)];
                        AddSummonerd(summoId, 1, 0);
                    }
                   
                }
                // Both branches reach these events; SummonerAddChange carries 0.
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "召唤成功");
                EventSystem.Instance.CallEvent(EventIdDefine.SummonerAddChange, 0);
            }
        }
        /// <summary>
        /// 添加到三选一卡组
        /// </summary>
        public bool AddThreeDrop(int id)
        {
            //新的规则：卡牌满了就不能加入了
            if (battlePro.threeDrops != null && battlePro.threeDrops.Length >= threeSelectMaxNum)
            {
                // Refused once the count reaches threeSelectMaxNum from config; a null array skips
                // the cap check.
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "三选一卡组获得已达上限");
                return false;
            }
            // The array is replaced by a longer copy that holds the new card.
            battlePro.threeDrops = battlePro.threeDrops.AddToArray(id);
            EventSystem.Instance.CallEvent(EventIdDefine.ThreeCardChange);
            return true;
        }

        /// <summary>
        /// Removes the first occurrence of id: after a match, id is set to 0 so later equal values
        /// are kept. Example: 5, 8, 5 with 5 removed gives 8, 5.
        /// </summary>
        public void RemoveThreeDrop(int id)
        {
            if (battlePro.threeDrops != null)
            {
                if (battlePro.threeDrops.Length > 1)
                {
                    var temp = new int[battlePro.threeDrops.Length - 1];
                    int offset = 0;
                    for (int i = 0; i < battlePro.threeDrops.Length; i++)
                    {
                        if (battlePro.threeDrops[i] != id)
                        {
                            temp[offset++] = battlePro.threeDrops[i];
                        }
                        else
                        {
                            id = 0;
                        }
                    }
                    battlePro.threeDrops = temp;
                }
                else
                {
                    // With a single card the array is emptied, whatever id is passed.
                    battlePro.threeDrops = new int[0];
                }
            }
            // ThreeCardChange fires on every call, including calls that change nothing.
            EventSystem.Instance.CallEvent(EventIdDefine.ThreeCardChange);
        }

        public void AddToBattleBag(int type, int id, int count)
        {
            // Each call appends a new entry; items with the same configId are not merged into one
            // count.
            ItemPro pro = new ItemPro();
            pro.type = type;
            pro.configId = id;
            pro.count = count;
            battleBag.items = battleBag.items.AddToArray(pro);
            EventSystem.Instance.CallEvent(EventIdDefine.BattleBagChange, pro);
        }

        public void AddEquip(int configId, int starLevel)
        {
            // Equips take a unique id from the shared counter and start at level 1.
            EquipPro pro = new EquipPro();
            pro.Id = getNewObjectId();
            pro.configId = configId;
            pro.starLevel = starLevel;
            pro.level = 1;
            battleBag.equips = battleBag.equips.AddToArray(pro);
            EventSystem.Instance.CallEvent(EventIdDefine.GetNewEquip, configId);
        }

        public void RemoveEquip(int Id)
        {
            // Same copy-one-shorter removal as RemoveSummonerd, returning without change when no
            // equip has the id.
            var temp = new EquipPro[battleBag.equips.Length - 1];
            int offset = 0;
            for (int i = 0; i < battleBag.equips.Length; i++)
            {
                if (battleBag.equips[i].Id != Id)
                {
                    if (offset < temp.Length)
                    {
                        temp[offset++] = battleBag.equips[i];
                    }
                    else
                    {
                        return;
                    }
                }
            }
            if (offset == 0 && temp.Length != 0)
            {
                return;
            }
            battleBag.equips = temp;
        }

        /// <summary>
        /// 获取技能升级到下一级的金币数量
        /// </summary>
        public NumberSuperValue GetSkillUpLevelCostNumber(int configId)
        {
            // The cost comes straight from the config row; each skill level has its own row,
            // chained by nextLevelId.
            var config = SkillConfigCategory.Instance.Get(configId);
            return new NumberSuperValue(config.upLevelCostUnitType, config.upLevelCostValue);
        }

        /// <summary>
        /// 获取技能
        /// </summary>
        public SkillPro GetSkillPro(int Id)
        {
            // Looks up by the skill's unique instance id.
            if (battleBag.skills != null)
            {
                for (int i = 0; i < battleBag.skills.Length; i++)
                {
                    if (battleBag.skills[i].Id == Id)
                        return battleBag.skills[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 获取技能
        /// </summary>
        public SkillPro GetSkillProByConfig(int configId)
        {
            // A skill's configId moves to nextLevelId on each upgrade, so a lookup by an earlier
            // level's configId finds nothing.
            if (battleBag.skills != null)
            {
                for (int i = 0; i < battleBag.skills.Length; i++)
                {
                    if (battleBag.skills[i].configId == configId)
                        return battleBag.skills[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 解锁技能
        /// </summary>
        private void UnLockSkill(int configId)
        {
            // Unlocking checks the level, then the gold. It adds the skill with a fresh id at this
            // configId and charges the row's cost.
            var skillPro = GetSkillProByConfig(configId);
            if (skillPro == null)
            {
                if (SkillConfigCategory.Instance.Contain(configId))
                {
                    var config = SkillConfigCategory.Instance.Get(configId);
                    if (this.CurrLevelId < config.unLockLevel)
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "关卡数不足");
                        return;
                    }
                    NumberSuperValue upLevelCostNumber = new NumberSuperValue(config.upLevelCostUnitType, config.upLevelCostValue);
                    if (this.Gold < upLevelCostNumber)
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "金币不足");
                        return;
                    }

                    skillPro = new SkillPro();
                    skillPro.Id = getNewObjectId();
                    skillPro.configId = configId;
                    battleBag.skills = battleBag.skills.AddToArray(skillPro);

                    this.Gold -= upLevelCostNumber;
                    EventSystem.Instance.CallEvent(EventIdDefine.SkillUpLevelEvent, configId);
                }
            }
        }

        /// <summary>
        /// 升级技能
        /// </summary>
        /// <param name="configId">configid</param>
        public void SkillUpLevel(int configId)
        {
            // Upgrades only when the current row names a nextLevelId that exists. The price is the
            // current row's cost, and SkillUpLevelEvent carries the configId from before the
            // upgrade.
            var skillPro = GetSkillProByConfig(configId);
            if (skillPro == null)
            {
                UnLockSkill(configId);
            }
            else
            {
                var config = SkillConfigCategory.Instance.Get(configId);
                if (config != null && SkillConfigCategory.Instance.Contain(config.nextLevelId))
                {
                    NumberSuperValue upLevelCostNumber = new NumberSuperValue(config.upLevelCostUnitType, config.upLevelCostValue);
                    if (this.Gold >= upLevelCostNumber)
                    {
                        this.Gold -= upLevelCostNumber;
                        skillPro.configId = config.nextLevelId;
                    }
                    else
                    {
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "金币不足");
                        return;
                    }

                    EventSystem.Instance.CallEvent(EventIdDefine.SkillUpLevelEvent, configId);
                }
            }
            // GoldUpdate fires after unlocks and upgrades, except when an upgrade returns for lack
            // of gold.
            EventSystem.Instance.CallEvent(EventIdDefine.GoldUpdate);
        }

        /// <summary>
        /// 添加buff
        /// </summary>
        public BuffPro AddBuff(int configId)
        {
            // Buffs take a unique id from the shared counter; repeated configIds add separate
            // entries.
            BuffPro pro = new BuffPro();
            pro.Id = getNewObjectId();
            pro.configId = configId;
            buffBag.buffPros = buffBag.buffPros.AddToArray(pro);
            EventSystem.Instance.CallEvent(EventIdDefine.BuffChangeEvent);
            return pro;
        }

        public BuffPro GetBuff(int Id)
        {
            // Linear search by Id; null when absent.
            for (int i = 0; i < buffBag.buffPros.Length; i++)
            {
                if (buffBag.buffPros[i].Id == Id)
                    return buffBag.buffPros[i];
            }
            return null;
        }

        public bool RemoveBuff(int Id)
        {
            // A null or empty list returns false. Otherwise it uses the same copy-one-shorter
            // removal as RemoveSummonerd, raising BuffChangeEvent only on success.
            if (buffBag.buffPros == null)
            {
                return false;
            }

            if (buffBag.buffPros.Length == 0)
            {
                return false;
            }

            var temp = new BuffPro[buffBag.buffPros.Length - 1];
            int offset = 0;
            for (int i = 0; i < buffBag.buffPros.Length; i++)
            {
                if (buffBag.buffPros[i].Id != Id)
                {
                    if (offset < temp.Length)
                    {
                        temp[offset++] = buffBag.buffPros[i];
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            if (offset == 0 && temp.Length != 0)
            {
                return false;
            }
            buffBag.buffPros = temp;
            EventSystem.Instance.CallEvent(EventIdDefine.BuffChangeEvent);
            return true;
        }
        /// <summary>
        /// 获取点击伤害值
        /// </summary>
        public NumberSuperValue GetSecoHurtValue()
        {
            // Grows attack by r = 1 / (1 / attackSpeed + hurtTime) through GetPreRatioNumber,
            // giving attack × (1 + r). Example: attackSpeed 2 and hurtTime 0.5 give r = 1,
            // doubling attack.
            PlayerConfig heroConfig = PlayerConfigCategory.Instance.Get(playerPro.heroId);
            return GetPreRatioNumber(playerAttackValue, (1f / ( 1f / heroConfig.attackSpeed + heroConfig.hurtTime)), 1);
        }

        /// <summary>
        /// 获取暴击倍率
        /// </summary>
        public int GetHitRatio()
        {
            // The base hitRatio is scaled by the player's color_hit bonus as a percent and
            // truncated, e.g. 20 with a bonus of 50 gives 30. It reads BattleRuntime.Instance.
            var ratio = PlayerConfigCategory.Instance.Get(playerPro.heroId).hitRatio;
            ratio = (int)(ratio * (1 + BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, (int)SkillValueType.color_hit) * 0.01f));
            return ratio;
        }

        /// <summary>
        /// 暴击伤害
        /// </summary>
        public NumberSuperValue GetHitHurtValue()
        {
            // Applies the same scaling to hitValueRatio with color_hit_hurt, then passes the
            // result as a fraction to CalcMaxValueRatio on attack, e.g. 150 becomes 1.5.
            var hitValueRatio = PlayerConfigCategory.Instance.Get(playerPro.heroId).hitValueRatio;
            hitValueRatio = (int)(hitValueRatio * (1 + BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, (int)SkillValueType.color_hit_hurt) * 0.01f));
            return playerAttackValue.CalcMaxValueRatio(hitValueRatio * 0.01f);
        }

        /// <summary>
        /// 是否满足阵法羁绊
        /// </summary>
        public bool IsFormationFettersByConfigId(int configId,int raceType,int star)
        {
            // Checks the first placed summoner with this configId, in formation order. A positive
            // raceType must match its config race, and a positive star must not exceed its star
            // level; zero skips either check. Later copies are not tried when the first fails.
            for (int i = 0; i < battlePro.formations.Length; i++)
            {
                var formationData = battlePro.formations[i];
                if (formationData.summonerId > 0)
                {
                    var summoned = GetSummoned(formationData.summonerId);
                    if (summoned != null)
                    {
                        if (summoned.configId == configId)
                        {
                            if (raceType > 0 && SummonedConfigCategory.Instance.Contain(summoned.configId)
                                && SummonedConfigCategory.Instance.Get(summoned.configId).raceType != raceType)
                            {
                                return false;
                            }
                            if (star > 0 && summoned.starLevel < star)
                            {
                                return false;
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 满足返回出战数量
        /// </summary>
        public int CountFormationFetters(List<int[]> conditions)
        {
            // Matches placed summoners to conditions greedily. Each condition is [race, star],
            // with 0 meaning any, and the first condition a summoner meets is removed from the
            // caller's list and counted. Example: [[1,0],[0,3]] with placed summoners race 1 star
            // 2 and race 2 star 3 gives 2.
            int ensureCount = 0;
            for (int i = 0; i < battlePro.formations.Length; i++)
            {
                var formationData = battlePro.formations[i];
                if (formationData.summonerId > 0)
                {
                    var summoned = GetSummoned(formationData.summonerId);
                    if (summoned != null && SummonedConfigCategory.Instance.Contain(summoned.configId))
                    {
                        var summonedConfig = SummonedConfigCategory.Instance.Get(summoned.configId);
                        
                        //保证条件一定要满足数量
                        for (int j = 0; j < conditions.Count; j++)
                        {
                            //有条件或者匹配召唤师的种族
                            if (conditions[j][0] == 0 || conditions[j][0] == summonedConfig.raceType)
                            {
                                if (conditions[j][1] == 0 || summoned.starLevel >= conditions[j][1])
                                {
                                    conditions.RemoveAt(j);
                                    ensureCount++;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return ensureCount;
        }

        public int GetFormationByRaceType(int raceType)
        {
            // Counts formations whose placed summoner has raceType in its config.
            int raceCount = 0;
            for (int i = 0; i < battlePro.formations.Length; i++)
            {
                var formationData = battlePro.formations[i];
                if (formationData.summonerId > 0)
                {
                    var summoned = Instance.GetSummoned(formationData.summonerId);
                    if (summoned != null && 
                        SummonedConfigCategory.Instance.Contain(summoned.configId) && 
                        SummonedConfigCategory.Instance.Get(summoned.configId).raceType == raceType)
                    {
                        raceCount++;
                    }
                }
            }
            return raceCount;
        }

        public int GetFormationByStar(int star)
        {
            // Counts formations whose placed summoner is at star level star or above.
            int starCount = 0;

            for (int i = 0; i < battlePro.formations.Length; i++)
            {
                var formationData = battlePro.formations[i];
                if (formationData.summonerId > 0)
                {
                    var summoned = Instance.GetSummoned(formationData.summonerId);
                    if (summoned != null && summoned.starLevel >= star)
                    {
                        starCount++;
                    }
                }
            }
            return starCount;
        }

        /// <summary>
        /// 检查红点类型
        /// </summary>
        public bool IsCheckRedPoint(RedPointType redPointType)
        {
            // Only barrackCanUpLv is checked. It is true when a formation that CurrLevelId has
            // reached is still locked and its unlock price is affordable; other types return
            // false.
            if (redPointType == RedPointType.barrackCanUpLv)
            {
                //所有配置表升级所需
                foreach (var item in FormatConfigCategory.Instance.GetAll())
                {
                    if (this.CurrLevelId >= item.Value.unLockLevel)
                    {
                        if (Instance.GetFormationDataPro(item.Value.Id) == null)
                        {
                            NumberSuperValue upLevelCostNumber = new NumberSuperValue(item.Value.upLevelCostUnitType, item.Value.upLevelCostValue);
                            if (this.Gold >= upLevelCostNumber)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 发掘宝藏
        /// </summary>
        public void FindTreasure()
        {
            // The find number is findCount + 1, and its row sets the soul price; without a row
            // nothing happens. A treasure is drawn by weight from positive-weight configs not yet
            // owned, by source id. findCount and soul change only once a candidate exists.
            int findId = treasureBag.findCount + 1;
            if(TreasureFindCostConfigCategory.Instance.Contain(findId))
            {
                var cost = TreasureFindCostConfigCategory.Instance.Get(findId);
                var soul = cost.costSoul;
                if (SoulMoney >= soul)
                {
                    //所有局外宝藏
                    List<TreasureConfig> treasureConfigs = new List<TreasureConfig>();
                    List<int> weights = new List<int>();
                    foreach (var kv in TreasureConfigCategory.Instance.GetAll())
                    {
                        if(kv.Value.weight > 0 && GetTreasurePro(kv.Key, true) == null)
                        {
                            treasureConfigs.Add(kv.Value);
                            weights.Add(kv.Value.weight);
                        }
                    }
                    if(weights.Count > 0)
                    {
                        treasureBag.findCount = findId;
                        CostSoul(soul);
                        int r = HUnityFrame.RandomHelper.RandomByWeight(weights);

                        var treasureConfig = treasureConfigs[r];
                        TreasurePro pro = new TreasurePro();
                        pro.sourceConfigId = treasureConfig.Id;
                        pro.configId = treasureConfig.Id;
                        pro.level = 1;
                        treasureBag.treasures = treasureBag.treasures.AddToArray(pro);
                        // BattleRuntime recomputes treasure effects from the new list.
                        Runtime.BattleRuntime.Instance.RefshTreasure();
                        return;
                    }
                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "没有可发掘的宝藏了");
                    return;
                }
                EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "魂石不足");
            }
        }

        public TreasurePro GetTreasurePro(int configId,bool isUseSource)
        {
            // isUseSource chooses the field compared: sourceConfigId keeps the first config id,
            // while configId moves with each upgrade in UpLevelTreasure.
            if(treasureBag.treasures != null)
            {
                for (int i = 0; i < treasureBag.treasures.Length; i++)
                {
                    var item = treasureBag.treasures[i];
                    if (isUseSource)
                    {
                        if(item.sourceConfigId == configId)
                            return item;
                    }
                    else
                    {
                        if(item.configId == configId)
                            return item;
                    }
                }
            }
            return null;
        }

        public bool UpLevelTreasure(int configId)
        {
            // Finds the treasure by its current configId. A config with nextLvId above 0 costs
            // nextLvCost soul and moves the treasure to that id with level + 1. A config with no
            // next id still refreshes and returns true.
            if(treasureBag.treasures != null)
            {
                for (int i = 0; i < treasureBag.treasures.Length; i++)
                {
                    TreasurePro pro = treasureBag.treasures[i];
                    if(pro.configId == configId)
                    {
                        if (TreasureConfigCategory.Instance.Contain(configId))
                        {
                            var config = TreasureConfigCategory.Instance.Get(configId);
                            if (config.nextLvId > 0)
                            {
                                if (SoulMoney >= config.nextLvCost)
                                {
                                    CostSoul(config.nextLvCost);
                                    pro.level++;
                                    pro.configId = config.nextLvId;
                                }
                                else
                                {
                                    EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "魂石不足");
                                    return false;
                                }
                            }
                            Runtime.BattleRuntime.Instance.RefshTreasure();
                            return true;
                        }
                        // An owned treasure whose configId has no config row gets this popup and
                        // false.
                        EventSystem.Instance.CallEvent(EventIdDefine.PopupText, "失败，配置表未找到Id：" + configId);
                        return false;
                    }
                }
            }
            return false;
        }

        //刷新商店魂石广告列表
        public void RefshSoulShopAdItems()
        {
            // The next refresh comes at totalSeco plus the config cooldown in minutes, e.g. 30
            // gives 1800 seconds later. A parse failure makes it equal to totalSeco.
            int time;
            int.TryParse(ExCommonStatic.GetGameConfigStrEx(GameConfigCategory.Instance, GameConfigType.soulShopAutoRefshCD),out time);
            soulShopAdPro.nextRefshTime = playerPro.totalSeco + time * 60;

            // Eight slots. A row's Key picks slot Key - 1, so keys 1 to 8 map to slots 0 to 7, and
            // slots without a row stay null.
            soulShopAdPro.soulItems = new SoulShopAdItem[8];
            foreach (var item in ShopAdSoulConfigCategory.Instance.GetAll())
            {
                SoulShopAdItem soulShopAdItem = new SoulShopAdItem();
                // The summoner is picked at random from the row's summonerIds, and the star level
                // comes from the row.
                soulShopAdItem.summonerId = item.Value.summonerIds[Random(0, item.Value.summonerIds.Length)];
                soulShopAdItem.starLevel = item.Value.starLv;

                soulShopAdPro.soulItems[item.Key - 1] = soulShopAdItem;
            }
        }
    }
}
