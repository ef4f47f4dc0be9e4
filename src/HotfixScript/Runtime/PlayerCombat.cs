/*
 * Runs the player's hero unit. InitConfig loads the config for the saved hero id, derives the
 * attack interval, creates the view and enables updates. On each ClickAttack event, if the
 * cooldown counted down by OnUpdate has run out, Attack picks up to attackCount random monsters
 * from the level and sends a pooled HurtEntity at each with normal or critical damage.
 * UseSkillAttack does the same for a skill, with damage scaled by the skill's multiple and a
 * property bonus.
 */
using DataConfig;
using HotfixScript.PropertyData;
using System;
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// The hero. It attacks on the ClickAttack event, limited by a cooldown equal to 1/attackSpeed
    /// seconds.
    /// </summary>
    internal class PlayerCombat : UnitCombat
    {
        private PlayerConfig playerConfig;

        /// <summary>
        /// Seconds between attacks, 1 / attackSpeed; e.g. a speed of 2 gives 0.5.
        /// </summary>
        private float attackInterval;
        /// <summary>
        /// Seconds left before the next attack; OnUpdate counts it down and Attack resets it to
        /// attackInterval.
        /// </summary>
        private float attackCDTime;
        public int configId
        {
            get
            {
                return playerConfig.Id;
            }
        }

        /// <summary>
        /// 玩家等级
        /// </summary>
        public int level
        {
            get
            {
                return PlayerDatas.Instance.battlePro.playerLevel;
            }
        }
        /// <summary>
        /// 玩家攻击力
        /// </summary>
        public NumberSuperValue attackValue
        {
            get
            {
                return PlayerDatas.Instance.playerAttackValue;
            }
        }

        /// <summary>
        /// 暴击时的伤害
        /// </summary>
        public NumberSuperValue attackHitValue
        {
            get
            {
                return PlayerDatas.Instance.GetHitHurtValue();
            }
        }

        /// <summary>
        /// 攻速
        /// </summary>
        public float attackSpeed
        {
            get
            {
                return playerConfig.attackSpeed;
            }
        }

        /// <summary>
        /// 暴击率
        /// </summary>
        public float hitRatio
        {
            get
            {
                return playerConfig.hitRatio;
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Each handler added here has a matching RemoveEvent in OnDestroy; keep them paired
            // when adding handlers.
            EventSystem.Instance.AddEvent(EventIdDefine.RolePropertyChange,CalcProperty);
            EventSystem.Instance.AddEvent(EventIdDefine.PlayerUpLevel, CalcProperty);
            EventSystem.Instance.AddEvent(EventIdDefine.ClickAttack, Attack);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventSystem.Instance.RemoveEvent(EventIdDefine.RolePropertyChange, CalcProperty);
            EventSystem.Instance.RemoveEvent(EventIdDefine.PlayerUpLevel, CalcProperty);
            EventSystem.Instance.RemoveEvent(EventIdDefine.ClickAttack, Attack);

            EventSystem.Instance.CallEvent(EventIdDefine.RemoveUnitView, objectId);
        }

        public void InitConfig(int formationId)
        {
            // The config must load first, because attackSpeed, CreateView and Attack all read it.
            playerConfig = PlayerConfigCategory.Instance.Get(PlayerDatas.Instance.playerPro.heroId);
            attackInterval = 1 / attackSpeed;

            // CreateView takes position as it stands after SetFormationId.
            SetFormationId(formationId);

            CreateView(position.x, position.y);
            CalcProperty();

            enabled = true;
        }

        /// <summary>
        /// 计算属性
        /// </summary>
        private void CalcProperty()
        {
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            base.OnUpdate(milliDeltaTime, deltaTime);
            if (attackCDTime > 0)
            {
                attackCDTime -= deltaTime;
            }
        }

        public void Attack()
        {
            // Clicks during cooldown are dropped, not queued.
            if (attackCDTime > 0)
            {
                return;
            }
            int bulletEffectId = playerConfig.bulletEffectId[GameRuntime.Instance.Random(0, playerConfig.bulletEffectId.Length)];
            BulletEffectConfig bulletEffectConfig = BulletEffectConfigCategory.Instance.Get(bulletEffectId);

            // The cooldown starts before targets are chosen, so an attack that finds no monsters
            // still spends it.
            attackCDTime = attackInterval;

            //根据配置获取单位数量
            var monsterCombatList = BattleRuntime.Instance.levelRuntime.GetRandomMonsterByCount(playerConfig.attackCount);
            // One projectile per target; a target takes a crit when a roll from Random(0, 100) is
            // below PlayerDatas.GetHitRatio, e.g. a ratio of 15 crits on rolls under 15.
            for (int i = 0; i < monsterCombatList.Count; i++)
            {//显示
                HurtEntity hurtEntity = HurtEntityPool.Instance.Get(bulletEffectId);
                AddEntityObject(hurtEntity);
                if (GameRuntime.Instance.Random(0, 100) < PlayerDatas.Instance.GetHitRatio())
                {//暴击
                    hurtEntity.Init(bulletEffectId, playerConfig.hurtTime, attackHitValue, position, monsterCombatList[i], 0, true);
                }
                else
                {//普通伤害
                    hurtEntity.Init(bulletEffectId, playerConfig.hurtTime, attackValue, position, monsterCombatList[i], 0, false);
                }

            }

            //播放动画
            EventSystem.Instance.CallEvent(EventIdDefine.PlayUnitAnima, objectId, bulletEffectConfig.animaName);
        }

        public void UseSkillAttack(SkillConfig skillConfig)
        {
            // effectPamas needs at least two entries, [0] the damage multiple and [1] the target
            // count; with fewer the skill does nothing.
            if (skillConfig.effectPamas != null && skillConfig.effectPamas.Length > 1)
            {
                int attackMultiple = skillConfig.effectPamas[0];
                int targetCount = skillConfig.effectPamas[1];
                int bulletEffectId = playerConfig.bulletEffectId[GameRuntime.Instance.Random(0, playerConfig.bulletEffectId.Length)];
                BulletEffectConfig bulletEffectConfig = BulletEffectConfigCategory.Instance.Get(bulletEffectId);
                //根据配置获取单位数量
                var monsterCombatList = BattleRuntime.Instance.levelRuntime.GetRandomMonsterByCount(targetCount);

                //匹配伤害
                NumberSuperValue hurtValue = attackValue * attackMultiple;

                // attackType 1 adds the player's physicsAddRatio and 2 adds its magicAddRatio,
                // both as percents, so a ratio of 20 scales damage by 1.2; other types keep the
                // plain multiple.
                if (skillConfig.attackType == 1)
                {
                    hurtValue = hurtValue.CalcMaxValueRatio(1 + BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.physicsAddRatio) * 0.01f);
                }
                //丹药伤害
                else if (skillConfig.attackType == 2)
                {
                    hurtValue = hurtValue.CalcMaxValueRatio(1 + BattleRuntime.Instance.GetPropertyUnitValue(PropertyUnitType.player, PropertyDefine.magicAddRatio) * 0.01f);
                }

                // All skill hits share one damage value, never crit, and pass attackType on to the
                // HurtEntity.
                for (int i = 0; i < monsterCombatList.Count; i++)
                {//显示
                    HurtEntity hurtEntity = HurtEntityPool.Instance.Get(bulletEffectId);
                    AddEntityObject(hurtEntity);
                    {//普通伤害
                        hurtEntity.Init(bulletEffectId, playerConfig.hurtTime, hurtValue, position, monsterCombatList[i], skillConfig.attackType, false);
                    }
                }

                //播放动画
                EventSystem.Instance.CallEvent(EventIdDefine.PlayUnitAnima, objectId, bulletEffectConfig.animaName);
            }
        }

        string[] animas = new string[] { "anima_2", "anima_3", "anima_4", "anima_5", "anima_6" };
        public void CreateView(float x, float y)
        {
            // The hero view has z 0 and scale 1.5, while a monster's view takes its y as z.
            EventSystem.Instance.CallEvent(EventIdDefine.CreateUnitView, objectId, playerConfig.animaAssetId, new Vector3(x, y, 0), 1.5f,1);
        }
    }
}
