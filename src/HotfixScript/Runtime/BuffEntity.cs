namespace HotfixScript.Runtime
{
    using DataConfig;
    using HotfixScript.PropertyData;


    /// <summary>
    /// One entry per buff in the save data. Each layer applies its property bonus or boss clamp
    /// once, and OnDestroy removes one copy per layer. lifeTime is in seconds, and -1 means it never expires.
    /// </summary>
    internal class BuffEntity : EntityObject
    {
        private BuffEffectType effectType = BuffEffectType.property;
        private BuffConfig buffConfig;
        private DictionaryClass<int, PropertyValue> properValueDic;
        public float lifeTime;
        private BuffPro buffPro;

        public int currLayer
        {
            get
            {
                return buffPro.currLayer;
            }
            set
            {
                buffPro.currLayer = value;
            }
        }


        /// <summary>
        /// Id greater than 0 restores a saved buff, keeping its layers and remaining time. Id 0
        /// adds a new layer. Calling it again on a buff that already exists stacks another layer,
        /// or at maxLayer only refreshes the duration.
        /// </summary>
        public void InitBuff(int buffId, int Id)
        {
            if (buffConfig == null)
            {
                buffConfig = BuffConfigCategory.Instance.Get(buffId);
                effectType = (BuffEffectType)buffConfig.buffEffectType;
                if (effectType == BuffEffectType.property)
                {
                    properValueDic = ProxyConfigData.GetCalcProperty(buffConfig.property);
                }
                if (Id > 0)
                {
                    buffPro = PlayerDatas.Instance.GetBuff(Id);
                    lifeTime = buffPro.lifeMilliTime * 0.001f;
                }
                else
                {
                    buffPro = PlayerDatas.Instance.AddBuff(buffId);
                }
            }
            else
            {
                if (currLayer >= buffConfig.maxLayer)
                {
                    lifeTime = buffConfig.lifeTime;
                    return;
                }
            }
            // Only new applications increase the layer. A restored buff applies its bonus once
            // per saved layer, matching OnDestroy's one removal per layer.
            if (Id == 0)
            {
                currLayer += 1;
                lifeTime = buffConfig.lifeTime;
            }
            if (effectType == BuffEffectType.property)
            {
                for (int n = Id > 0 ? currLayer : 1; n > 0 && properValueDic != null; n--)
                {
                    if (buffConfig.effectTarget == 1)
                    {
                        BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, true);
                        BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, true);
                    }
                    else if (buffConfig.effectTarget == 2)
                    {
                        BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, true);
                    }
                    else
                    {
                        BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, true);
                    }
                }
            }
            else if (effectType == BuffEffectType.bossClamp)
            {
                int addValue;
                // If the property does not parse, addValue is 0, so the clamp index stays the
                // same. Like the bonus above, it counts once per layer, as OnDestroy removes it.
                int.TryParse(buffConfig.property, out addValue);
                BattleRuntime.Instance.bossClampSubIndex += addValue * (Id > 0 ? currLayer : 1);
            }
            // A permanent buff, with lifeTime -1, is not updated. Any other value, including 0, is
            // updated so it can expire.
            if (lifeTime > -1)
            {
                this.enabled = true;
            }
            UseBuffType();
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            // Remaining time is saved before the decrement, in milliseconds. For example, 2.5 s is
            // stored as 2500.
            buffPro.lifeMilliTime = (int)(this.lifeTime * 1000);
            if (lifeTime > 0)
            {
                lifeTime -= deltaTime;
            }
            else
            {
                // A permanent buff that somehow gets here is only disabled, not destroyed.
                if (buffConfig.lifeTime == -1)
                {
                    this.enabled = false;
                    return;
                }
                this.Destroy();
            }
        }

        private void UseBuffType()
        {

        }

        protected override void OnDestroy()
        {
            if (effectType == BuffEffectType.property)
            {
                if (properValueDic != null)
                {
                    // One removal for each stacked layer, matching the one addition per layer made
                    // in InitBuff.
                    for (int i = 0; i < currLayer; i++)
                    {
                        if (buffConfig.effectTarget == 1)
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, false);
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, false);
                        }
                        else if (buffConfig.effectTarget == 2)
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.player, properValueDic, false);
                        }
                        else
                        {
                            BattleRuntime.Instance.AddCalcPropertyUnitValue(PropertyUnitType.summoner, properValueDic, false);
                        }
                    }
                }
            }
            else if (effectType == BuffEffectType.bossClamp)
            {
                int addValue;
                int.TryParse(buffConfig.property, out addValue);
                BattleRuntime.Instance.bossClampSubIndex -= addValue * currLayer;
            }
            // Removes the saved record only when the buff expired (a teardown keeps it for the
            // next battle), then asks BattleRuntime, and through it the buff component, to drop
            // this buff by its config id.
            if (lifeTime <= 0 && buffConfig.lifeTime != -1)
            {
                PlayerDatas.Instance.RemoveBuff(buffPro.Id);
            }
            BattleRuntime.Instance.RemoveBuff(buffConfig.Id);
        }
    }
}
