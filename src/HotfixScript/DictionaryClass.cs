/*
 * Keeps a key-value map that remembers insertion order. A dictionary maps each key to its position
 * in two parallel lists, so lookups by key and by position are both direct. Entries can be added
 * or replaced but never removed, so a key's position never changes once it is given.
 */
using System.Collections.Generic;

namespace HotfixScript
{
    /// <summary>
    /// 按插入顺序保存的字典，可按下标取键值
    /// </summary>
    public class DictionaryClass<K, V>
    {
        /// <summary>
        /// Holds each key's position in keys and values; all three collections grow together and
        /// stay aligned.
        /// </summary>
        private readonly Dictionary<K, int> indexDic = new Dictionary<K, int>();
        private readonly List<K> keys = new List<K>();
        private readonly List<V> values = new List<V>();

        public int Count => keys.Count;

        public bool ContainsKey(K key)
        {
            return indexDic.ContainsKey(key);
        }

        /// <summary>
        /// 取值时键不存在会抛 KeyNotFoundException；赋值时不存在则添加
        /// </summary>
        public V this[K key]
        {
            get { return values[indexDic[key]]; }
            set
            {
                int index;
                if (indexDic.TryGetValue(key, out index))
                {
                    values[index] = value;
                }
                else
                {
                    // The new key's position is the list length before the add, so the third
                    // distinct key gets 2.
                    indexDic.Add(key, keys.Count);
                    keys.Add(key);
                    values.Add(value);
                }
            }
        }

        /// <summary>
        /// The index follows insertion order; an index outside 0..Count-1 throws from the list.
        /// </summary>
        public K GetKeyAt(int index)
        {
            return keys[index];
        }

        public V GetValueAt(int index)
        {
            return values[index];
        }
    }
}
