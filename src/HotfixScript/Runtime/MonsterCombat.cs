/*
 * Holds one monster's hp, death flag and config. InitConfig loads the config before creating the
 * view, which reads its asset id and scale, and destroying the monster sets isDie, which AddHurt
 * checks to ignore late hits.
 */
using DataConfig;
using UnityEngine;


namespace HotfixScript.Runtime
{
    internal class MonsterCombat : UnitCombat
    {
        public bool isDie = false;
        public NumberSuperValue currHp;

        public MonsterConfig monsterConfig;

        public void InitConfig(int id, float x, float y, NumberSuperValue hp)
        {
            isDie = false;
            monsterConfig = MonsterConfigCategory.Instance.Get(id);
            // The hp value comes from LevelRuntime, which passes one value to every monster of a
            // spawn.
            currHp = hp;
            CreateView(x, y);
        }

        public void CreateView(float x, float y)
        {
            position = new Vector2(x, y);
            EventSystem.Instance.CallEvent(EventIdDefine.CreateUnitView, objectId, monsterConfig.animaAssetId, new Vector3(x, y, y), monsterConfig.scale, -1);
        }

        protected override void OnDestroy()
        {
            isDie = true;

            EventSystem.Instance.CallEvent(EventIdDefine.RemoveUnitView, objectId);
        }
    }
}
