/*
 * Applies one fetter's bonus while the fetter is active. BattleRuntime.RefshFetters creates the
 * entity and calls InitConfig when the conditions are met, and destroys it when they lapse, so
 * OnDestroy undoes exactly what InitConfig added. A property fetter adds its bonus dictionary to
 * the player, the summoners or both through AddCalcPropertyUnitValue. A bossClamp fetter shifts
 * bossClampSubIndex by its integer property.
 */
namespace HotfixScript.Runtime
{
    using DataConfig;
    using HotfixScript.PropertyData;
    internal class FetterEntity : EntityObject
    {
        /// <summary>
        /// Kept from InitConfig so OnDestroy removes the same dictionary it added.
        /// </summary>
        private DictionaryClass<int, PropertyValue> properValueDic;
        private FettersConfig fettersConfig;

        protected override void OnInit()
        {
            
        }

        public void InitConfig(FettersConfig fettersConfig)
        {
            this.fettersConfig = fettersConfig;
            BuffEffectType effectType = (BuffEffectType)fettersConfig.buffEffectType;
            switch (effectType)
            {
                case BuffEffectType.property:
                    properValueDic = ProxyConfigData.GetCalcProperty(fettersConfig.property);
                    if (properValueDic != null)
                    {
                        // effectTarget 1 applies the bonus to both unit types, 2 to the player
                        // only, and any other value to the summoners only.
                        if (fettersConfig.effectTarget == 1)
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, true);
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, true);
                        }
                        else if (fettersConfig.effectTarget == 2)
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, true);
                        }
                        else
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, true);
                        }
                    }
                    break;
                case BuffEffectType.bossClamp:
                    int addValue;
                    // An unparsable property leaves addValue at 0, so the index does not move.
                    int.TryParse(fettersConfig.property, out addValue);
                    BattleRuntime.Instance.bossClampSubIndex += addValue;
                    break;
            }
        }

        /// <summary>
        /// Reads fettersConfig, so InitConfig must have run first. Effect types other than property
        /// and bossClamp add and remove nothing.
        /// </summary>
        protected override void OnDestroy()
        {
            BuffEffectType effectType = (BuffEffectType)fettersConfig.buffEffectType;
            switch (effectType)
            {
                case BuffEffectType.property:
                    if (properValueDic != null)
                    {
                        if (fettersConfig.effectTarget == 1)
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, false);
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, false);
                        }
                        else if (fettersConfig.effectTarget == 2)
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, false);
                        }
                        else
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, false);
                        }
                    }
                    break;
                case BuffEffectType.bossClamp:
                    int addValue;
                    int.TryParse(fettersConfig.property, out addValue);
                    BattleRuntime.Instance.bossClampSubIndex -= addValue;
                    break;
            }
        }
    }
}
