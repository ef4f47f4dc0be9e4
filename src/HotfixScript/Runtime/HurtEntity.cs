/*
 * Delays one hit. Init announces a bullet travelling from pos to the target's position over
 * hurtTime, and the entity counts seconds each frame until hurtTime is exceeded. It then applies
 * the damage through LevelRuntime.AddHurt and destroys itself, returning to HurtEntityPool.
 */
namespace HotfixScript.Runtime
{
    using UnityEngine;
    using EventImp;

    internal class HurtEntity : EntityObject
    {
        private float time;
        private float hurtTime;
        private NumberSuperValue attackValue;
        private MonsterCombat target;
        private int attackHurtType;
        private bool isHit;

        public void Init(int bulletId, float hurtTime, NumberSuperValue attack, Vector2 pos, MonsterCombat target, int attackHurtType, bool isHit)
        {
            this.time = 0;
            this.hurtTime = hurtTime;
            this.attackValue = attack;
            this.target = target;
            this.attackHurtType = attackHurtType;
            this.isHit = isHit;
            EventSystem.Instance.CallEvent<int, float, Vector2, Vector2>(EventIdDefine.CreateBullet, bulletId, hurtTime, pos, target.position);
            enabled = true;
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            time += deltaTime;
            // The comparison is strict, so the hit lands on the first frame after hurtTime has
            // passed.
            if (time > hurtTime)
            {
                this.time = 0;
                BattleRuntime.Instance.levelRuntime.AddHurt(attackValue, target, attackHurtType, isHit);
                Destroy();

            }
        }

        protected override void OnDestroy()
        {
            HurtEntityPool.Instance.Release(this);
        }
    }
}
