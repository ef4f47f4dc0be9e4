/*
 * Stores an entity's properties by integer id in two layers: base values in propertyDic, and
 * modifiers in propertyValueDic, each with a ratio part (valuePer) and a flat part (value). Reads
 * apply the ratio first and the flat part second, then truncate to int. AddCalcProperty adds or
 * removes a whole modifier set, and OnInit must run before any read.
 */
namespace HotfixScript.Runtime
{
    /// <summary>
    /// 属性单位(使用ECS的思想,它一般是装饰器，一般附加到怪物上，不会单独独存在)
    /// </summary>
    internal class PropertyUnitComp : EntityObject
    {
        /// <summary>
        /// 根据配置刷新属性，如角色面板User，根据装备配置ab
        /// </summary>
        public DictionaryClass<int, int> propertyDic;

        /// <summary>
        /// 额外计算属性，如buff
        /// </summary>
        public DictionaryClass<int, PropertyValue> propertyValueDic;
        protected override void OnInit()
        {
            propertyDic = new DictionaryClass<int, int>();
            propertyValueDic = new DictionaryClass<int, PropertyValue>();
        }

        /// <summary>
        /// 传入值，再计算实时返回额外计算属性(  PropertyType表示要获取的属性类型)
        /// </summary>
        /// <param name="propertyId"></param>
        /// <returns></returns>
        public int GetExCalcProperty(int propertyId, float value)
        {
            // The caller supplies the base; an id with no modifier returns the value truncated,
            // e.g. 12.7 gives 12.
            if (propertyValueDic.ContainsKey(propertyId))
            {
                //把是多少倍转为实际倍数
                //套路：先乘法、后加法

                value += (value * (propertyValueDic[propertyId].valuePer));
                value += propertyValueDic[propertyId].value;
            }

            return (int)value;
        }

        /// <summary>
        /// 获取实际属性值=原属性+额外计算属性  PropertyType表示要获取的属性类型
        /// </summary>
        /// <param name="propertyId"></param>
        /// <returns></returns>
        public int GetProperty(int propertyId)
        {
            float value = 0;
            // A missing base counts as 0, so only the flat part of a modifier shows; with base
            // 100, valuePer 0.2 and value 5 the result is 100 + 20 + 5 = 125.
            if (propertyDic.ContainsKey(propertyId))
            {
                value = propertyDic[propertyId];
            }
            if (propertyValueDic.ContainsKey(propertyId))
            {
                //把是多少倍转为实际倍数
                //套路：先乘法、后加法

                value += (value * (propertyValueDic[propertyId].valuePer));
                value += propertyValueDic[propertyId].value;
            }

            return (int)value;
        }

        /// <summary>
        /// 添加/移除附加属性你(仅限于令牌这种形式，不含fit装备的fixAttribute属性)
        /// </summary>
        /// <param name="addProperty"></param>
        /// <param name="add"></param>
        public void AddCalcProperty(DictionaryClass<int, PropertyValue> addProperty, bool add)
        {
            for (int i = 0; i < addProperty.Count; i++)
            {
                int key = addProperty.GetKeyAt(i);
                PropertyValue value = addProperty.GetValueAt(i);
                // A new id is stored only when adding, so removing a set with an id that was never
                // added leaves that id absent.
                if (!propertyValueDic.ContainsKey(key))
                {
                    if (add)
                    {
                        propertyValueDic[key] = value;
                    }
                    continue;
                }
                if (add)
                {
                    // Existing entries are combined with PropertyValue's + and - operators, and a
                    // removal leaves the key in place even when the entry nets out.
                    propertyValueDic[key] += value;
                }
                else
                {
                    propertyValueDic[key] -= value;
                }
            }
        }
    }
}
