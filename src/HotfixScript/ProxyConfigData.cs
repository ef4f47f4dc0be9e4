/*
 * Parses property strings of the form id=value,id=value into dictionaries keyed by id, and caches
 * each result under its source string so the same text is parsed once. GetProperty keeps integer
 * values. GetCalcProperty stores each value as either a flat amount or a fraction, depending on
 * whether it contains a dot.
 */
using System;

namespace HotfixScript
{
    public class ProxyConfigData
    {
        /// <summary>
        /// Both caches are keyed by the exact source string, and entries are never removed.
        /// </summary>
        private static DictionaryClass<string, DictionaryClass<int, PropertyValue>> calcPropertyDic = new DictionaryClass<string, DictionaryClass<int, PropertyValue>>();
        private static DictionaryClass<string, DictionaryClass<int, int>> heroPropertyDic = new DictionaryClass<string, DictionaryClass<int, int>>();

        public static DictionaryClass<int, int> GetProperty(string property,bool isClone = false)
        {
            DictionaryClass<int, int> retDic = new DictionaryClass<int, int>();
            // isClone forces a fresh parse that is returned but not cached. Otherwise a cached
            // result is the shared instance, so changing it changes what later callers get.
            if (!heroPropertyDic.ContainsKey(property) | isClone)
            {
                //清晰解析更易读.
                if (!string.IsNullOrEmpty(property))
                {
                    string[] pairs = property.Split(',');
                    foreach (string pair in pairs)
                    {
                        string[] keyValue = pair.Split('=');
                        int id = 0;
                        // Pairs whose id is not a positive integer are skipped. A pair with a
                        // positive id and no '=' throws on keyValue[1], and an unparsable value
                        // becomes 0.
                        int.TryParse(keyValue[0], out id);
                        if (id > 0)
                        {
                            int value = 0;
                            int.TryParse(keyValue[1], out value);
                            retDic[id] = value;
                        }
                    }
                }
                if (!isClone)
                {
                    heroPropertyDic[property] = retDic;
                }
            }
            else
            {
                retDic = heroPropertyDic[property];
            }

            return retDic;
        }

        /// <summary>
        /// Follows the same caching and skipping rules as GetProperty, but parses in invariant
        /// culture, so a dot is always the decimal separator. For example, "1=100,3=0.25" gives 1 →
        /// (100, 0) and 3 → (0, 0.25).
        /// </summary>
        public static DictionaryClass<int, PropertyValue> GetCalcProperty(string property,bool isClone = false)
        {
            DictionaryClass<int, PropertyValue> retDic = new DictionaryClass<int, PropertyValue>();
            if (!calcPropertyDic.ContainsKey(property) | isClone)
            {
                //清晰解析更易读.
                if (!string.IsNullOrEmpty(property))
                {
                    string[] pairs = property.Split(',');
                    foreach (string pair in pairs)
                    {
                        string[] keyValue = pair.Split('=');
                        int key = 0;
                        int.TryParse(keyValue[0], out key);
                        if (key > 0)
                        {
                            float number = 0;
                            float.TryParse(keyValue[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number);
                            //带小数的为万分比，保留4位小数
                            if (keyValue[1].IndexOf('.') > -1)
                            {
                                // A key can get both parts from two pairs, so "2=5,2=0.1" gives
                                // (5, 0.1); a repeated part keeps the last one.
                                if (retDic.ContainsKey(key))
                                {
                                    var temp = retDic[key];
                                    temp.valuePer = number;
                                    retDic[key] = temp;
                                }
                                else
                                {
                                    retDic[key] = new PropertyValue(0, number);
                                }
                            }
                            else
                            {
                                if (retDic.ContainsKey(key))
                                {
                                    var temp = retDic[key];
                                    // Values in float form without a dot, such as "1e3", still
                                    // land here and become 1000.
                                    temp.value = (int)number;
                                    retDic[key] = temp;
                                }
                                else
                                {
                                    retDic[key] = new PropertyValue((int)number, 0);
                                }
                            }
                        }
                    }
                }
                if (!isClone)
                {
                    calcPropertyDic[property] = retDic;
                }
            }
            else
            {
                retDic = calcPropertyDic[property];
            }

            return retDic;
        }
    }
}
