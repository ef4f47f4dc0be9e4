/*
 * Applies a treasure's two configured property sets to the battle's property units on InitConfig,
 * and takes the same values back off when it is destroyed.
 */
using DataConfig;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 宝藏加成：property1/property2按effectTarget(1主角和召唤师 2主角 其他召唤师)加成，销毁时移除
    /// </summary>
    internal class TreasureEntity : EntityObject
    {
        private TreasureConfig treasureConfig;
        private DictionaryClass<int, PropertyValue>[] properValueDics;

        public void InitConfig(int configId)
        {
            treasureConfig = TreasureConfigCategory.Instance.Get(configId);
            properValueDics = new DictionaryClass<int, PropertyValue>[]
            {
                ProxyConfigData.GetCalcProperty(treasureConfig.property1 ?? ""),
                ProxyConfigData.GetCalcProperty(treasureConfig.property2 ?? ""),
            };
            AddProperty(true);
        }

        protected override void OnDestroy()
        {
            // The null check makes removal run only once, and only after InitConfig has applied
            // the values.
            if (properValueDics != null)
            {
                AddProperty(false);
                properValueDics = null;
            }
        }

        private void AddProperty(bool add)
        {
            for (int i = 0; i < properValueDics.Length; i++)
            {
                // Empty sets are skipped, so a treasure with one property touches the units once.
                if (properValueDics[i].Count == 0)
                {
                    continue;
                }
                // effectTarget 1 reaches both units, 2 only the player, and any other value only
                // summoners: 3 fails this test and passes the next.
                if (treasureConfig.effectTarget == 1 || treasureConfig.effectTarget == 2)
                {
                    BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDics[i], add);
                }
                if (treasureConfig.effectTarget != 2)
                {
                    BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDics[i], add);
                }
            }
        }
    }
}
