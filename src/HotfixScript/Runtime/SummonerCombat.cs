/*
 * Runs one summoner on a formation slot. InitConfig binds its save record and config, places it,
 * asks the view for a unit object and computes its stats; OnUpdate then attacks whenever the
 * cooldown has run out. Stats are recomputed on property and star-level events, and on a formation
 * level-up only for this summoner's own slot. Each attack hands one pooled HurtEntity per target
 * its damage, crit flag and hurtTime.
 */
using DataConfig;
using HotfixScript.PropertyData;
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 阵位上的召唤师：按SummonedConfig自动攻击(攻击个数、子弹、命中延时)，属性随阵法、星级与buff/羁绊/宝藏加成刷新
    /// </summary>
    internal class SummonerCombat : UnitCombat
    {
        public SummonedPro summonedPro;
        private SummonedConfig summonedConfig;

        /// <summary>
        /// 攻击力
        /// </summary>
        public NumberSuperValue attackValue;
        /// <summary>
        /// 每秒伤害(离线收益使用)
        /// </summary>
        public NumberSuperValue secoHurtValue;
        /// <summary>
        /// 攻速(次/秒)
        /// </summary>
        public float attackSpeed;
        /// <summary>
        /// 暴击率(百分比)
        /// </summary>
        public float hitRatio;
        /// <summary>
        /// 暴击伤害倍率
        /// </summary>
        public float hitHurtRatio;
        /// <summary>
        /// Seconds left before the next attack. At 0 or below, OnUpdate attacks.
        /// </summary>
        private float attackCDTime;

        protected override void OnInit()
        {
            base.OnInit();
            EventSystem.Instance.AddEvent(EventIdDefine.PropertyChange, CalcProperty);
            EventSystem.Instance.AddEvent(EventIdDefine.SummonerStarLevel, CalcProperty);
            EventSystem.Instance.AddEvent<int>(EventIdDefine.FormatUpLevel, OnFormatUpLevel);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventSystem.Instance.RemoveEvent(EventIdDefine.PropertyChange, CalcProperty);
            EventSystem.Instance.RemoveEvent(EventIdDefine.SummonerStarLevel, CalcProperty);
            EventSystem.Instance.RemoveEvent<int>(EventIdDefine.FormatUpLevel, OnFormatUpLevel);
            // Tells the view to drop this unit's scene object, keyed by objectId.
            EventSystem.Instance.CallEvent(EventIdDefine.RemoveUnitView, objectId);
        }

        public void InitConfig(SummonedPro summonedPro, int formationId)
        {
            this.summonedPro = summonedPro;
            summonedConfig = SummonedConfigCategory.Instance.Get(summonedPro.configId);
            // Order matters here. The formation sets position, which the view creation on the next
            // line uses, and CalcProperty needs summonedConfig already loaded.
            SetFormationId(formationId);
            EventSystem.Instance.CallEvent(EventIdDefine.CreateUnitView, objectId, summonedConfig.animaAssetId, new Vector3(position.x, position.y, 0), 1f, 1);
            CalcProperty();
            enabled = true;
        }

        private void OnFormatUpLevel(int formationId)
        {
            if (formationId == currFormationId)
            {
                CalcProperty();
            }
        }

        /// <summary>
        /// 攻击力=阵法攻击*(1+星级加成%+物理/魔法加成%+近战/远程加成%)；propertys: 1暴击率% 2暴击伤害% 3攻速*100
        /// </summary>
        public void CalcProperty()
        {
            // Before InitConfig, or with no battle running, the stats are left unchanged.
            if (summonedConfig == null || BattleRuntime.Instance == null)
            {
                return;
            }
            DictionaryClass<int, int> propertys = ProxyConfigData.GetProperty(summonedConfig.propertys);
            // Example: attackRatio 10 at starLevel 2 gives 30. Adding a physics bonus of 5 and a
            // near bonus of 5 gives 40, so CalcMaxValueRatio receives 1.4.
            float ratio = summonedConfig.attackRatio * (1 + summonedPro.starLevel);
            ratio += GetUnitValue(summonedConfig.attackType == 1 ? PropertyDefine.physicsAddRatio : PropertyDefine.magicAddRatio);
            ratio += GetUnitValue(summonedConfig.nearOrfarType == 1 ? PropertyDefine.nearAddRatio : PropertyDefine.farAddRatio);
            attackValue = PlayerDatas.Instance.GetFormationAttackNumber(currFormationId).CalcMaxValueRatio(1 + ratio * 0.01f);

            // Config values are stored ×100. An attack-speed value of 150 becomes 1.5 attacks per
            // second and a crit-damage total of 200 becomes 2.0, while hitRatio stays a 0..100
            // percentage.
            attackSpeed = GetExValue(propertys, PropertyDefine.attackSpeed) * 0.01f;
            hitRatio = GetExValue(propertys, PropertyDefine.hitRatio) + GetUnitValue(PropertyDefine.hitAddRatio);
            hitHurtRatio = (GetExValue(propertys, PropertyDefine.hitValueRatio) + GetUnitValue(PropertyDefine.hitValueAddRatio)) * 0.01f;

            // 每秒伤害=攻击*攻击个数/(攻击间隔+命中延时)
            secoHurtValue = attackSpeed > 0 ? attackValue.CalcMaxValueRatio(summonedConfig.attackCount / (1f / attackSpeed + summonedConfig.hurtTime)) : new NumberSuperValue(0);
        }

        private int GetUnitValue(int propertyId)
        {
            return BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.summoner, propertyId);
        }

        private int GetExValue(DictionaryClass<int, int> propertys, int propertyId)
        {
            // A property absent from the config enters the extra calculation with a base of 0.
            int value = propertys.ContainsKey(propertyId) ? propertys[propertyId] : 0;
            return BattleRuntime.Instance.GetExCalcProperty(PropertyUnitType.summoner, propertyId, value);
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            if (attackCDTime > 0)
            {
                attackCDTime -= deltaTime;
                return;
            }
            if (attackSpeed > 0)
            {
                Attack();
            }
        }

        private void Attack()
        {
            var monsterCombatList = BattleRuntime.Instance.levelRuntime.GetRandomMonsterByCount(summonedConfig.attackCount);
            if (monsterCombatList.Count == 0)
            {
                // With no monsters the cooldown is not set, so the next frame tries again.
                return;
            }
            attackCDTime = 1 / attackSpeed;
            int bulletEffectId = summonedConfig.bulletEffectId;
            for (int i = 0; i < monsterCombatList.Count; i++)
            {
                HurtEntity hurtEntity = HurtEntityPool.Instance.Get(bulletEffectId);
                AddEntityObject(hurtEntity);
                // The crit roll is made separately for each target against the hitRatio
                // percentage.
                bool isHit = GameRuntime.Instance.Random(0, 100) < hitRatio;
                hurtEntity.Init(bulletEffectId, summonedConfig.hurtTime, isHit ? attackValue.CalcMaxValueRatio(hitHurtRatio) : attackValue, position, monsterCombatList[i], 0, isHit);
            }
            // The attack animation plays once per attack, not per target, and only when the bullet
            // effect has a config.
            if (BulletEffectConfigCategory.Instance.Contain(bulletEffectId))
            {
                EventSystem.Instance.CallEvent(EventIdDefine.PlayUnitAnima, objectId, BulletEffectConfigCategory.Instance.Get(bulletEffectId).animaName);
            }
        }
    }
}
