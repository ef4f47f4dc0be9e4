/*
 * Runs one battle session as a singleton entity. On init it restores game time from the save,
 * creates the buff component, level runtime and player unit, subscribes to UI events, and builds
 * treasure, summoner and fetter entities from PlayerDatas. Each frame it advances the simulated
 * clock in milliseconds and writes it back to the save. Formation changes arrive through events
 * and are written to PlayerDatas, and RefshFormationSummoner then brings the slot-keyed summoner
 * dictionary and the active fetters in line with that data. Property bonuses from buffs, fetters
 * and skills all go through battleBuffComp via AddCalcPropertyUnitValue.
 */
namespace HotfixScript.Runtime
{
    using System.Collections.Generic;
    using DataConfig;
    using EventImp;
    using HotfixScript.PropertyData;
    using UnityEngine;

    internal class BattleRuntime : EntityObject
    {
        /// <summary>
        /// Set in OnInit and cleared at the end of OnDestroy. Fetters and buffs reach the battle
        /// through it, so it must be set before any of them is created.
        /// </summary>
        public static BattleRuntime Instance = null;

        
        /// <summary>
        /// 当前主角
        /// </summary>
        public PlayerCombat mainRole;
        /// <summary>
        /// Keyed by formation slot config id, with one SummonerCombat per occupied slot.
        /// RefshFormationSummoner rebuilds it.
        /// </summary>
        private Dictionary<int, SummonerCombat> formationSummonerDic;
        /// <summary>
        /// Keyed by fetter config id. It holds an entity only while that fetter's conditions are
        /// met.
        /// </summary>
        private Dictionary<int, FetterEntity> fetterEntityDic;
        /// <summary>
        /// Keyed by treasure config id, so duplicate treasures in the bag produce one entity.
        /// </summary>
        private Dictionary<int, TreasureEntity> treasureEntityDic;
        //当前游戏时间，模拟时间
        public ulong gameTime;

        //战斗属性
        public float physisAddRatio;
        public float magicAddRatio;
        public float hurtAddRatio;
        public float goldAddRatio;
        public float soulAddRatio;
        public float materialAddRatio;
        public float materialAddNum;

        /// <summary>
        /// Net offset from the parsed property values of active bossClamp buffs and fetters. Each
        /// one adds its value when applied and subtracts it when removed.
        /// </summary>
        public int bossClampSubIndex;

        public LevelRuntime levelRuntime;
        public bool isFormationEditState;
        /// <summary>
        /// The slot whose unit is hidden while a summoner is dragged over it. 0 means no unit is
        /// hidden.
        /// </summary>
        private int editTempFormationId;
        private BattleBuffComp battleBuffComp;

        /// <summary>
        /// Works out to (-2.4, 1.66). The static offsets below are initialized with the type,
        /// before any instance initializer runs, so it does not matter that they come after this
        /// field.
        /// </summary>
        private Vector2 mainPos = new Vector2(-2.9f + obliqueRight - obliqueLeft, 2.16f + obliqueDownUp);
        private static float obliqueRight = 1f;
        private static float obliqueLeft = 0.5f;
        private static float obliqueDownUp = -0.5f;
        /// <summary>
        /// Six slots in two columns (x base -1.8 and -2.9) and three rows. Each lower row shifts
        /// left by obliqueLeft to make a slanted grid, e.g. entry 0 is (-0.8, 2.87). In the second
        /// column, entry 4 is the bottom row and entry 5 the middle row.
        /// </summary>
        private Vector2[] nearPos = new Vector2[] { new Vector2(-1.8f + obliqueRight, 3.87f + obliqueDownUp * 2), new Vector2(-1.8f + obliqueRight - obliqueLeft, 2.16f + obliqueDownUp), new Vector2(-1.8f + obliqueRight - obliqueLeft * 2, 0.45f)
            , new Vector2(-2.9f + obliqueRight, 3.87f + obliqueDownUp * 2), new Vector2(-2.9f + obliqueRight - obliqueLeft * 2, 0.45f), new Vector2(-2.9f + obliqueRight - obliqueLeft, 2.16f + obliqueDownUp)};

        /// <summary>
        /// Same slant as nearPos, one column pair further back (x base -4 and -5.1). Both columns
        /// list their rows top, middle, bottom.
        /// </summary>
        private Vector2[] farPos = new Vector2[] { new Vector2(-4f + obliqueRight, 3.87f + obliqueDownUp * 2), new Vector2(-4f + obliqueRight - obliqueLeft, 2.16f + obliqueDownUp), new Vector2(-4f + obliqueRight - obliqueLeft * 2, 0.45f)
            , new Vector2(-5.1f + obliqueRight, 3.87f + obliqueDownUp * 2), new Vector2(-5.1f + obliqueRight - obliqueLeft, 2.16f + obliqueDownUp), new Vector2(-5.1f + obliqueRight - obliqueLeft * 2, 0.45f)};

        /// <summary>
        /// Four slots in a single row at y 5.32, each shifted left by another half obliqueLeft.
        /// </summary>
        private Vector2[] planePos = new Vector2[] { new Vector2(-1.8f + obliqueRight, 6.32f + obliqueDownUp * 2), new Vector2(-2.9f + obliqueRight - obliqueLeft * 0.5f, 6.32f + obliqueDownUp * 2),
            new Vector2(-4f + obliqueRight - obliqueLeft, 6.32f + obliqueDownUp * 2), new Vector2(-5.1f + obliqueRight - obliqueLeft * 1.5f, 6.32f + obliqueDownUp * 2)};

        /// <summary>
        /// Fallback slots for any FormationType other than near, far and plane.
        /// </summary>
        private Vector2[] otherPos = new Vector2[] { new Vector2(4.5f, -0.3f), new Vector2(2.75f, -0.3f), new Vector2(0.96f, -0.3f)};

        /// <summary>
        /// Passed to LevelRuntime.Init in OnInit.
        /// </summary>
        public Vector2 monsterPos = new Vector2(3.17f, 3.5f);

        /// <summary>
        /// Order matters. Instance and battleBuffComp must exist before RefshTreasure and
        /// RefshFormationSummoner, because fetters apply bonuses through AddCalcPropertyUnitValue.
        /// mainRole must exist before RefshFormationSummoner calls its SetFormationId.
        /// </summary>
        protected override void OnInit()
        {
            Instance = this;
            fetterEntityDic = new Dictionary<int, FetterEntity>();
            treasureEntityDic = new Dictionary<int, TreasureEntity>();
            var numberUnitDic = NumberUnitConfigCategory.Instance.GetAll();
            // The array is indexed directly by config key and sized Count + 1, so keys are
            // expected in 1..Count. A larger key throws IndexOutOfRangeException, and index 0
            // stays null unless a key 0 exists.
            NumberSuperValue.unitDesc = new string[numberUnitDic.Count + 1];
            foreach (var item in numberUnitDic)
            {
                NumberSuperValue.unitDesc[item.Key] = item.Value.name;
            }
            // The battle clock continues from its saved value.
            this.gameTime = PlayerDatas.Instance.playerPro.gameTime;
            this.enabled = true;
            battleBuffComp = AddEntityObject<BattleBuffComp>();
            battleBuffComp.CheckSaveDataBuff();
            levelRuntime = AddEntityObject<LevelRuntime>();
            levelRuntime.Init(monsterPos);
            formationSummonerDic = new Dictionary<int, SummonerCombat>();
            mainRole = this.AddEntityObject<PlayerCombat>();
            mainRole.InitConfig(PlayerDatas.Instance.PlayerFormationId);
            EventSystem.Instance.AddEvent<int, int>(EventIdDefine.ThreeCardSelect, OnThreeCardSelect);
            EventSystem.Instance.AddEvent(EventIdDefine.OpenFormationEdit, OnOpenFormationEdit);
            EventSystem.Instance.AddEvent(EventIdDefine.CloseFormationEdit, OnCloseFormationEdit);
            EventSystem.Instance.AddEvent<int, int, bool>(EventIdDefine.SetUnitCambatFormation, OnSetUnitCambatFormation);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.SkillUseEvent, OnUseSkill);
            EventSystem.Instance.AddEvent<int, bool>(EventIdDefine.SetUnitActiveByFormation, OnSetUnitActiveByFormation);
            RefshTreasure();
            RefshFormationSummoner();
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent<int, int>(EventIdDefine.ThreeCardSelect, OnThreeCardSelect);
            EventSystem.Instance.RemoveEvent(EventIdDefine.OpenFormationEdit, OnOpenFormationEdit);
            EventSystem.Instance.RemoveEvent(EventIdDefine.CloseFormationEdit, OnCloseFormationEdit);
            EventSystem.Instance.RemoveEvent<int, int, bool>(EventIdDefine.SetUnitCambatFormation, OnSetUnitCambatFormation);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.SkillUseEvent, OnUseSkill);
            EventSystem.Instance.RemoveEvent<int, bool>(EventIdDefine.SetUnitActiveByFormation, OnSetUnitActiveByFormation);
            base.OnDestroy();
            // Cleared only after base teardown, so code that uses Instance during that teardown
            // still finds this object.
            Instance = null;
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            // gameTime counts milliseconds, e.g. about 16 are added per frame at 60 fps. The value
            // is mirrored to the save every frame.
            this.gameTime += (ulong)milliDeltaTime;
            PlayerDatas.Instance.playerPro.gameTime = this.gameTime;
            // Checked every frame. Once the level's life time falls behind the clock,
            // BackUpLostLevel is called.
            if (PlayerDatas.Instance.battlePro.levelLifeTime < this.gameTime)
            {
                levelRuntime.BackUpLostLevel();
            }
        }

        /// <summary>
        /// Both overloads forward to GameRuntime's generator, so battle randomness comes from one
        /// source.
        /// </summary>
        public int Random(int a, int b)
        {
            return GameRuntime.Instance.Random(a,b);
        }
        public float Random(float a, float b)
        {
            return GameRuntime.Instance.Random(a, b);
        }

        /// <summary>
        /// 刷新召唤师信息
        /// </summary>
        public void RefshFormationSummoner()
        {
            // Changes are collected first and applied after the loop, because adding to or
            // removing from a Dictionary while enumerating it throws InvalidOperationException.
            var removeList = new List<int>();
            var changeIdList = new List<SummonerCombat>();
            foreach (var item in this.formationSummonerDic)
            {
                //判断有无改变召唤师
                if (PlayerDatas.Instance.GetFormationDataPro(item.Key).summonerId != item.Value.summonedPro.Id)
                {
                    // The slot no longer holds this unit's summoner. If that summoner now sits in
                    // another slot, the entity is kept and moved there; otherwise it is destroyed.
                    // E.g. a summoner moved from slot 3 to slot 5 is removed under key 3 and
                    // re-added under its currFormationId.
                    removeList.Add(item.Key);
                    FormationDataPro info = PlayerDatas.Instance.GetFormationDataBySummonerId(item.Value.summonedPro.Id);
                    if (info == null)
                    {
                        item.Value.Destroy();
                    }
                    else
                    {
                        item.Value.SetFormationId(info.configId);
                        changeIdList.Add(item.Value);
                    }
                }
            }
            for (int i = 0; i < removeList.Count; i++)
            {
                formationSummonerDic.Remove(removeList[i]);
            }
            for (int i = 0; i < changeIdList.Count; i++)
            {
                formationSummonerDic.Add(changeIdList[i].currFormationId, changeIdList[i]);
            }
            //添加战斗召唤师
            for (int i = 0; i < PlayerDatas.Instance.battlePro.formations.Length; i++)
            {
                // This second pass creates entities for slots that have a summoner but no entry,
                // including slots filled by the moves above. A summonerId of 0 or less means the
                // slot is empty.
                FormationDataPro formationInfo = PlayerDatas.Instance.battlePro.formations[i];
                if (!this.formationSummonerDic.ContainsKey(formationInfo.configId))
                {
                    if (formationInfo.summonerId > 0)
                    {
                        AddOrChangeSummonerCombat(formationInfo.summonerId, formationInfo.configId);
                    }
                }
            }
            // Once the slots are settled, the player unit takes its slot, every summoner
            // recalculates its stats, and fetters are re-evaluated against the new formation.
            mainRole.SetFormationId(PlayerDatas.Instance.PlayerFormationId);
            foreach (var item in formationSummonerDic)
            {
                item.Value.CalcProperty();
            }
            RefshFetters();
        }


        /// <summary>
        /// Checks every fetter config against the current formation data and keeps fetterEntityDic
        /// in step. A fetter whose conditions hold gets one entity, guarded by ContainsKey so
        /// repeated refreshes add nothing. A fetter that no longer holds is destroyed and removed,
        /// which undoes its bonus.
        /// </summary>
        private void RefshFetters()
        {
            var fetterConfigDic = FettersConfigCategory.Instance.GetAll();
            foreach (var item in fetterConfigDic)
            {
                FettersConfig fettersConfig = item.Value;
                // Mode one: lockIds names specific summoners, each paired by index with a race and
                // star requirement. A missing or shorter array gives 0. E.g. lockIds [101, 102]
                // with races [2] checks 101 with race 2 and 102 with race 0 and star 0.
                if (fettersConfig.lockIds != null && fettersConfig.lockIds.Length > 0)
                {
                    int haveCount = 0;
                    for (int i = 0; i < fettersConfig.lockIds.Length; i++)
                    {
                        //判断是否有该召唤师
                        if (SummonedConfigCategory.Instance.Contain(fettersConfig.lockIds[i]))
                        {
                            int race = 0;
                            if (fettersConfig.races != null && i < fettersConfig.races.Length)
                            {
                                race = fettersConfig.races[i];
                            }
                            int star = 0;
                            if (fettersConfig.stars != null && i < fettersConfig.stars.Length)
                            {
                                star = fettersConfig.stars[i];

                            }
                            if (PlayerDatas.Instance.IsFormationFettersByConfigId(fettersConfig.lockIds[i], race, star))
                            {
                                haveCount++;
                            }
                        }
                    }
                    // Every lockId must match. An id absent from SummonedConfigCategory adds
                    // nothing to haveCount, so such a fetter stays inactive.
                    if (haveCount >= fettersConfig.lockIds.Length)
                    {
                        if (!fetterEntityDic.ContainsKey(item.Key))
                        {
                            fetterEntityDic.Add(item.Key, AddEntityObject<FetterEntity>());
                            fetterEntityDic[item.Key].InitConfig(item.Value);
                        }
                    }
                    else
                    {
                        if (fetterEntityDic.ContainsKey(item.Key))
                        {
                            fetterEntityDic[item.Key].Destroy();
                            fetterEntityDic.Remove(item.Key);
                        }
                    }
                }
                else
                {
                    // Mode two: no specific summoners, only race/star pairs. count is the length
                    // of the longer array, and the shorter one pads with 0. E.g. races [1, 1] and
                    // stars [3] give count 2 and the pairs [1, 3] and [1, 0].
                    int count = 0;
                    if (fettersConfig.races != null && fettersConfig.races.Length > 0)
                    {
                        count = fettersConfig.races.Length;
                    }
                    if (fettersConfig.stars != null && fettersConfig.stars.Length > 0 && fettersConfig.stars.Length > count)
                    {
                        count = fettersConfig.stars.Length;
                    }
                    List<int[]> raceStarPairs = new List<int[]>();
                    for (int i = 0; i < count; i++)
                    {
                        int star = 0;
                        if (fettersConfig.stars != null && i < fettersConfig.stars.Length)
                        {
                            star = fettersConfig.stars[i];
                        }
                        int race = 0;
                        if (fettersConfig.races != null && i < fettersConfig.races.Length)
                        {
                            race = fettersConfig.races[i];
                        }
                        // A pair with both race and star 0 is left out of raceStarPairs, yet still counts
                        // toward the required total. Such a pair raises the bar without adding
                        // anything that can match it.
                        if (star != 0 || race != 0)
                        {
                            raceStarPairs.Add(new int[] { race, star });
                        }
                    }
                    // The fetter is active when CountFormationFetters reports at least count
                    // matching formation members.
                    if (PlayerDatas.Instance.CountFormationFetters(raceStarPairs) >= count)
                    {
                        if (!fetterEntityDic.ContainsKey(item.Key))
                        {
                            fetterEntityDic.Add(item.Key, AddEntityObject<FetterEntity>());
                            fetterEntityDic[item.Key].InitConfig(item.Value);
                        }
                    }
                    else
                    {
                        if (fetterEntityDic.ContainsKey(item.Key))
                        {
                            fetterEntityDic[item.Key].Destroy();
                            fetterEntityDic.Remove(item.Key);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds all treasure entities from the bag, destroying the existing ones first. Configs
        /// unknown to TreasureConfigCategory are skipped, and a repeated config id yields one
        /// entity. When the bag array is null nothing is touched and the current entities stay.
        /// </summary>
        public void RefshTreasure()
        {
            TreasurePro[] treasurePros = PlayerDatas.Instance.treasureBag.treasures;
            if (treasurePros != null)
            {
                foreach (var item in this.treasureEntityDic)
                {
                    item.Value.Destroy();
                }
                this.treasureEntityDic.Clear();
                for (int i = 0; i < treasurePros.Length; i++)
                {
                    TreasurePro treasurePro = treasurePros[i];
                    if (TreasureConfigCategory.Instance.Contain(treasurePro.configId) && !this.treasureEntityDic.ContainsKey(treasurePro.configId))
                    {
                        this.treasureEntityDic.Add(treasurePro.configId, AddEntityObject<TreasureEntity>());
                        this.treasureEntityDic[treasurePro.configId].InitConfig(treasurePro.configId);
                    }
                }
            }
        }

        /// <summary>
        /// Creates and shows the combat unit for a summoner in a slot, and returns without effect
        /// if PlayerDatas has no such summoner. The slot must not already be a key, since
        /// Dictionary.Add throws on duplicates; RefshFormationSummoner checks this with
        /// ContainsKey.
        /// </summary>
        public void AddOrChangeSummonerCombat(int Id, int formationConfigId)
        {
            SummonedPro info = PlayerDatas.Instance.GetSummoned(Id);
            if (info == null)
            {
                return;
            }
            SummonerCombat summonerCombat = AddEntityObject<SummonerCombat>();
            summonerCombat.InitConfig(info, formationConfigId);
            formationSummonerDic.Add(formationConfigId, summonerCombat);
            EventSystem.Instance.CallEvent<uint, bool>(EventIdDefine.SetUnitActive, summonerCombat.objectId, true);
        }

        /// <summary>
        /// 选择三选一回调，添加目标召唤师
        /// </summary>
        /// <param name="summonerId"></param>
        private void OnThreeCardSelect(int threeId, int summonerId)
        {
            // Grants the picked summoner (arguments 1 and 0), consumes the three-card drop by its
            // id, then notifies listeners.
            PlayerDatas.Instance.AddSummonerd(summonerId, 1, 0);
            PlayerDatas.Instance.RemoveThreeDrop(threeId);
            EventSystem.Instance.CallEvent<int>(EventIdDefine.SummonerAddChange, summonerId);
            
        }

        //打开布阵编辑界面
        private void OnOpenFormationEdit()
        {
            // Public flag, set here and cleared by OnCloseFormationEdit.
            this.isFormationEditState = true;
        }

        private void OnCloseFormationEdit()
        {
            this.isFormationEditState = false;
        }

        /// <summary>
        /// Handles a drag in the formation editor: formationId 0 means the summoner was taken off,
        /// and isOver marks the end of the drag. E.g. dragging new summoner 7 over slot 2, held by
        /// unit A, hides A and stores 2. Moving on to slot 4 shows A again and hides slot 4's unit.
        /// Dropping on 4 shows that unit, writes 7 into slot 4 and rebuilds.
        /// </summary>
        private void OnSetUnitCambatFormation(int summonerId, int formationId, bool isOver)
        {
            // The player's temporary summoner is represented by mainRole, so placing or removing
            // it shows or hides the player unit.
            if (summonerId == PlayerDatas.Instance.playerPro.playerTempSummonerId)
            {
                if (formationId == 0)//下阵了 禁用
                {
                    EventSystem.Instance.CallEvent<uint, bool>(EventIdDefine.SetUnitActive, mainRole.objectId, false);
                }
                else
                {
                    EventSystem.Instance.CallEvent<uint, bool>(EventIdDefine.SetUnitActive, mainRole.objectId, true);
                }
            }
            // The previous preview is always undone first, so at most one slot is hidden at a
            // time.
            if (this.editTempFormationId > 0)
            {
                if (this.formationSummonerDic.ContainsKey(this.editTempFormationId))
                {
                    EventSystem.Instance.CallEvent<uint, bool>(EventIdDefine.SetUnitActive, this.formationSummonerDic[this.editTempFormationId].objectId, true);
                }
                this.editTempFormationId = 0;
            }

            // Only a summoner not yet placed gets a preview. One already in a formation is
            // committed on every call, even mid-drag.
            if (!isOver && PlayerDatas.Instance.GetFormationDataBySummonerId(summonerId) == null)//非结束拖动时 如果原先在布阵里没有 需要显示
            {
                if (this.formationSummonerDic.ContainsKey(formationId))
                {
                    this.editTempFormationId = formationId;
                    EventSystem.Instance.CallEvent<uint, bool>(EventIdDefine.SetUnitActive, this.formationSummonerDic[formationId].objectId, false);
                }
            }
            else
            {
                PlayerDatas.Instance.SetSummonerToFormation(summonerId, formationId);
                RefshFormationSummoner();
            }
        }
        /// <summary>
        /// pos is 1-based, so 0 or a value above the table length throws IndexOutOfRangeException.
        /// E.g. near slot 1 returns nearPos[0], (-0.8, 2.87).
        /// </summary>
        private Vector2 GetPos(FormationType formationType, int pos)
        {
            if (formationType == FormationType.near)
            {
                return this.nearPos[pos - 1];
            }
            else if (formationType == FormationType.far)
            {
                return this.farPos[pos - 1];
            }
            else if (formationType == FormationType.plane)
            {
                return this.planePos[pos - 1];
            }
            else
            {
                return this.otherPos[pos - 1];
            }
        }

        /// <summary>
        /// Scans every child SummonerCombat, not only the slot dictionary, and returns 0 when there
        /// are none.
        /// </summary>
        public NumberSuperValue GetSummonerMaxAttack()
        {
            NumberSuperValue attack = new NumberSuperValue(0);
            List<SummonerCombat> summonerCombats = this.GetEntityObjectList<SummonerCombat>();
            for (int i = 0; i < summonerCombats.Count; i++)
            {
                if (summonerCombats[i].attackValue > attack)
                {
                    attack = summonerCombats[i].attackValue;
                }
            }
            return attack;
        }

        public float GetSummonerMaxAttackSpeed()
        {
            float maxSpeed = 0;
            List<SummonerCombat> summonerCombats = this.GetEntityObjectList<SummonerCombat>();
            for (int i = 0; i < summonerCombats.Count; i++)
            {
                if (summonerCombats[i].attackSpeed > maxSpeed)
                {
                    maxSpeed = summonerCombats[i].attackSpeed;
                }
            }
            return maxSpeed;
        }
        /// <summary>
        /// Each summoner's attack is first scaled by its hitHurtRatio through CalcMaxValueRatio,
        /// and the largest scaled value wins.
        /// </summary>
        public NumberSuperValue GetSummonerMaxHitAttack()
        {
            NumberSuperValue attack = new NumberSuperValue(0);
            List<SummonerCombat> summonerCombats = this.GetEntityObjectList<SummonerCombat>();
            for (int i = 0; i < summonerCombats.Count; i++)
            {
                var curAttack = summonerCombats[i].attackValue.CalcMaxValueRatio(summonerCombats[i].hitHurtRatio);
                if (curAttack > attack)
                {
                    attack = curAttack;
                }
            }
            return attack;
        }

        /// <summary>
        /// Starts at 0, so negative hit ratios never win and a battle with no summoners returns 0.
        /// </summary>
        public float GetSummonerMaxHitRatio()
        {
            float hitRatio = 0;
            List<SummonerCombat> summonerCombats = this.GetEntityObjectList<SummonerCombat>();
            for (int i = 0; i < summonerCombats.Count; i++)
            {
                if (summonerCombats[i].hitRatio > hitRatio)
                {
                    hitRatio = summonerCombats[i].hitRatio;
                }
            }
            return hitRatio;
        }

        /// <summary>
        /// Unlike the getters above, this sums secoHurtValue over all child summoners instead of
        /// taking the largest.
        /// </summary>
        public NumberSuperValue GetSummonerSecoHurt()
        {
            NumberSuperValue secoHurt = new NumberSuperValue(0);
            List<SummonerCombat> summonerCombats = this.GetEntityObjectList<SummonerCombat>();
            for (int i = 0; i < summonerCombats.Count; i++)
            {
                secoHurt += summonerCombats[i].secoHurtValue;
            }
            return secoHurt;
        }

        /// <summary>
        /// Both property lookups delegate to battleBuffComp, which AddCalcPropertyUnitValue also
        /// feeds.
        /// </summary>
        public int GetExCalcProperty(PropertyUnitType unitType, int propertyId, float value)
        {
            return battleBuffComp.GetExCalcProperty(unitType, propertyId, value);
        }
        
        public int GetPropertyUnitValue(PropertyUnitType unitType, int propertyId)
        {
            return battleBuffComp.GetPropertyUnitValue(unitType, propertyId);
        }

        /// <summary>
        /// Every bonus change raises PropertyChange, so the UI and stats recalculate. Pass
        /// add false with the same dictionary to undo it.
        /// </summary>
        public void AddCalcPropertyUnitValue(PropertyUnitType unitType, DictionaryClass<int, PropertyValue> addProperty, bool add)
        {
            battleBuffComp.AddCalcPropertyUnitValue(unitType, addProperty, add);
            EventSystem.Instance.CallEvent(EventIdDefine.PropertyChange);
        }
        /// <summary>
        /// Does nothing when the player has no record for the skill or its cooldown end is still
        /// ahead of gameMilliTime. The cooldown is stored in milliseconds, e.g. cd 5 at time 120000
        /// ends at 125000, and it is set before the effects run.
        /// </summary>
        public void OnUseSkill(int configId)
        {
            SkillPro skillPro = PlayerDatas.Instance.GetSkillProByConfig(configId);
            if (skillPro == null)
            {
                return;
            }
            if (skillPro.cdTime > PlayerDatas.Instance.gameMilliTime)
            {
                return;
            }
            SkillConfig config = SkillConfigCategory.Instance.Get(skillPro.configId);
            skillPro.cdTime = PlayerDatas.Instance.gameMilliTime + (ulong)config.cd * 1000;
            if (config.effectType == SkillEffectType.pointHurt)
            {
                mainRole.UseSkillAttack(config);
            }
            if (config.buffId != null && config.buffId.Length > 0)
            {
                for (int i = 0; i < config.buffId.Length; i++)
                {
                    AddBuff(config.buffId[i]);
                }
            }
            // Raised with the player's skill record Id, not the config id.
            EventSystem.Instance.CallEvent<int>(EventIdDefine.SkillCDSetEvent, skillPro.Id);
        }
        /// <summary>
        /// Does nothing when the summoner is not in a formation or its slot has no combat entity.
        /// </summary>
        private void OnSetUnitActiveByFormation(int summonerId, bool isActive)
        {
            FormationDataPro formationData = PlayerDatas.Instance.GetFormationDataBySummonerId(summonerId);
            if (formationData != null)
            {
                if (this.formationSummonerDic.ContainsKey(formationData.configId))
                {
                    EventSystem.Instance.CallEvent<uint, bool>(EventIdDefine.SetUnitActive, this.formationSummonerDic[formationData.configId].objectId, isActive);
                }
            }
        }

        /// <summary>
        /// Returns null for an empty or unknown slot.
        /// </summary>
        public SummonerCombat GetSummonerCombat(int formationId)
        {
            if (this.formationSummonerDic.ContainsKey(formationId))
            {
                return formationSummonerDic[formationId];
            }
            return null;
        }

        public void AddBuff(int buffId)
        {
            battleBuffComp.AddBuff(buffId, 0);
        }

        /// <summary>
        /// BuffEntity.OnDestroy calls this with its config id when a buff ends.
        /// </summary>
        public void RemoveBuff(int buffId)
        {
            battleBuffComp.RemoveBuff(buffId);
        }
    }
}
