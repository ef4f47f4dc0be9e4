/*
 * Keeps the battle's buffs, one BuffEntity per buff config id, and two property units, one for the
 * player and one for summoners. Other battle code reads and adjusts those units through the
 * forwarding methods here. Buffs restored from the save pass through AddBuff just like new ones.
 */
using System.Collections.Generic;
using DataConfig;
using HotfixScript.PropertyData;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 战斗buff与属性加成：每个buff配置id一个BuffEntity(再次添加即叠层)，主角/召唤师各一个PropertyUnitComp
    /// </summary>
    internal class BattleBuffComp : EntityObject
    {
        private Dictionary<int, BuffEntity> buffEntityDic;
        private Dictionary<PropertyUnitType, PropertyUnitComp> propertyUnitDic;

        protected override void OnInit()
        {
            buffEntityDic = new Dictionary<int, BuffEntity>();
            // Only these two unit types are keyed, so the accessors below throw
            // KeyNotFoundException for any other PropertyUnitType.
            propertyUnitDic = new Dictionary<PropertyUnitType, PropertyUnitComp>()
            {
                { PropertyUnitType.player, AddEntityObject<PropertyUnitComp>() },
                { PropertyUnitType.summoner, AddEntityObject<PropertyUnitComp>() },
            };
        }

        /// <summary>
        /// 恢复存档中的buff
        /// </summary>
        public void CheckSaveDataBuff()
        {
            BuffPro[] buffPros = PlayerDatas.Instance.buffBag.buffPros;
            if (buffPros == null)
            {
                return;
            }
            // The loop runs over a copy, so its length and order stay as captured here even if the
            // bag's array is replaced or its slots are rewritten while buffs are added.
            buffPros = (BuffPro[])buffPros.Clone();
            for (int i = 0; i < buffPros.Length; i++)
            {
                AddBuff(buffPros[i].configId, buffPros[i].Id);
            }
        }

        /// <summary>
        /// Id为0时新加一层，大于0时按存档记录恢复
        /// </summary>
        public void AddBuff(int buffId, int Id)
        {
            // Ids missing from BuffConfig are dropped silently.
            if (!BuffConfigCategory.Instance.Contain(buffId))
            {
                return;
            }
            BuffEntity buffEntity;
            if (!buffEntityDic.TryGetValue(buffId, out buffEntity))
            {
                buffEntity = AddEntityObject<BuffEntity>();
                buffEntityDic.Add(buffId, buffEntity);
            }
            // InitBuff is called on every add, so a repeated buffId reaches the existing entity
            // instead of creating a second one.
            buffEntity.InitBuff(buffId, Id);
        }

        public void RemoveBuff(int buffId)
        {
            BuffEntity buffEntity;
            // Removes the whole entity for that id, not one layer. An unknown id does nothing.
            if (buffEntityDic.TryGetValue(buffId, out buffEntity))
            {
                buffEntityDic.Remove(buffId);
                buffEntity.Destroy();
            }
        }

        public int GetPropertyUnitValue(PropertyUnitType unitType, int propertyId)
        {
            return propertyUnitDic[unitType].GetProperty(propertyId);
        }

        public int GetExCalcProperty(PropertyUnitType unitType, int propertyId, float value)
        {
            return propertyUnitDic[unitType].GetExCalcProperty(propertyId, value);
        }

        public void AddCalcPropertyUnitValue(PropertyUnitType unitType, DictionaryClass<int, PropertyValue> addProperty, bool add)
        {
            propertyUnitDic[unitType].AddCalcProperty(addProperty, add);
        }
    }
}
