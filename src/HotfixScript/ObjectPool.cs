/*
 * Two pools of reusable instances, meant to be subclassed, with hooks for creating, releasing and
 * removing. The single pool keeps one free list: Get takes its first entry or creates one, and
 * Release appends. The keyed pool keeps a free list per key and remembers which key created each
 * instance, so Release needs only the instance. With a wait time set, released instances first sit
 * in a queue, and Update moves them to their free list once the time has passed. Destroy hands
 * free instances to OnRemove; instances still checked out are left alone.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript
{
    public abstract class ObjectPool<T> where T : new()
    {
        public ObjectPool(int count = 0)
        {
            if (count > 0)
            {
                this.m_poolFreeList = new List<T>(count);
            }
            else
            {
                this.m_poolFreeList = new List<T>();
            }
        }

        /// <summary>
        /// 得到一个新实例。如果缓存池中无可用实例，则构造新的实例。
        /// </summary>
        public virtual T Get()
        {
            T t;

            // Takes from the front; RemoveAt(0) shifts the rest of the list, and the oldest
            // released instance is reused first.
            if (this.m_poolFreeList.Count == 0)
            {
                t = this.OnCreate();
            }
            else
            {
                t = this.m_poolFreeList[0];
                this.m_poolFreeList.RemoveAt(0);
            }

            return t;
        }

        /// <summary>
        /// 回收一个使用完毕的实例。
        /// </summary>
        /// <param name="obj">使用完毕的实例。</param>
        public void Release(T obj)
        {
            // There is no duplicate check: releasing one instance twice stores it twice, and two
            // later Gets return the same object.
            this.OnRelease(obj);

            this.m_poolFreeList.Add(obj);
        }

        /// <summary>
        /// 清除缓存池。
        /// </summary>
        public virtual void Destroy()
        {
            int index = 0;

            // OnRemove sees each free instance before the list is cleared; OnDestroy runs last.
            while (index < this.m_poolFreeList.Count)
            {
                this.OnRemove(this.m_poolFreeList[index]);
                ++index;
            }

            this.m_poolFreeList.Clear();

            this.OnDestroy();
        }

        protected virtual void OnDestroy() { }

        /// <summary>
        /// 当构造新实例时的委托方法。
        /// </summary>
        protected virtual T OnCreate()
        {
            return new T();
        }

        /// <summary>
        /// 当回收实例时的委托方法。
        /// </summary>
        protected virtual void OnRelease(T obj) { }

        /// <summary>
        /// 当清除缓存池时的委托方法。
        /// </summary>
        protected virtual void OnRemove(T obj) { }

        private List<T> m_poolFreeList;

        public bool isNotFreeModel;
    }

    /// <summary>
    /// 对象池管理系统 管理可重复使用的资源 提供了对资源的回收存储和复用
    /// </summary>
    public abstract class ObjectPool<K, T> where T : new()
    {
        public ObjectPool(int count = 0)
        {
            // count only sizes the collections and the delay list; it never caps how many
            // instances exist.
            maxCount = count;
            if (count > 0)
            {
                this.m_poolFreeDic = new Dictionary<K, List<T>>(count);
                this.m_poolKeyDic = new Dictionary<T, K>(count);
                this.m_poolTimeDic = new Dictionary<T, float>(count);
            }
            else
            {
                this.m_poolFreeDic = new Dictionary<K, List<T>>();
                this.m_poolKeyDic = new Dictionary<T, K>();
                this.m_poolTimeDic = new Dictionary<T, float>();
            }
            m_time = 0;
        }

        /// <summary>
        /// 设置延迟释放所有持有obj的时间
        /// </summary>
        /// <param name="time"></param>
        public void SetObjCacheWaitTime(float time)
        {
            // A time above 0 switches Release to delayed mode and starts a new empty queue; 0 or
            // less sends later releases straight to the free lists.
            m_cacheTime = time;
            if (time > 0)
            {
                if (maxCount > 0)
                {
                    m_allObjList = new List<T>(maxCount);
                }
                else
                {
                    m_allObjList = new List<T>();
                }
            }
        }

        public void Update(float deltaTime)
        {
            if (m_cacheTime > 0)
            {
                m_time += deltaTime;
                // Moves at most one instance per call, and only the queue's front. Example: cache
                // time 2 and a release at pool time 5 give deadline 7; the first Update after the
                // clock passes 7 calls OnDelayAddToFree and then frees it.
                if (m_allObjList.Count > 0 && m_time > m_poolTimeDic[m_allObjList[0]])
                {
                    OnDelayAddToFree(m_allObjList[0]);
                    var key = m_poolKeyDic[m_allObjList[0]];
                    if (m_poolFreeDic.ContainsKey(key))
                    {
                        m_poolFreeDic[key].Add(m_allObjList[0]);
                    }
                    else
                    {
                        m_poolFreeDic.Add(key, new List<T> { m_allObjList[0] });
                    }
                    m_poolTimeDic.Remove(m_allObjList[0]);
                    m_allObjList.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// obj is ignored here; overrides can use it.
        /// </summary>
        public virtual T Get(K k, object obj)
        {
            return Get(k);
        }

        /// <summary>
        /// 获得对应Key一个实例
        /// </summary>
        public virtual T Get(K k)
        {
            // isNotFreeModel bypasses the free lists so every Get builds a new instance, which is
            // still registered under its key.
            if (isNotFreeModel)
            {
                return CreateObj(k);
            }
            List<T> list;
            T t;
            if (this.m_poolFreeDic.TryGetValue(k, out list))
            {
                if (list.Count > 0)
                {
                    t = list[0];
                    list.RemoveAt(0);
                }
                else
                {
                    t = CreateObj(k);
                }
            }
            else
            {
                t = CreateObj(k);
            }

            return t;
        }

        private T CreateObj(K k)
        {
            T t = this.OnCreate(k);
            // The instance-to-key map lets Release find the right list without a key; an instance
            // that OnCreate returns again keeps its first key.
            if (!m_poolKeyDic.ContainsKey(t))
            {
                m_poolKeyDic.Add(t, k);
            }
            return t;
        }

        /// <summary>
        /// 回收一个Key的实例
        /// </summary>
        public void Release(T obj)
        {
            // OnRelease runs before the null check, so overrides receive null too. Instances this
            // pool never created, or whose mapping a Destroy removed, are ignored after the hook.
            this.OnRelease(obj);
            if (obj == null)
            {
                return;
            }
            K k;
            if (m_poolKeyDic.TryGetValue(obj, out k))
            {
                if (m_cacheTime > 0)
                {
                    // The deadline is measured on the pool's own clock, which advances only
                    // through Update.
                    m_poolTimeDic[obj] = m_time + m_cacheTime;
                    m_allObjList.Add(obj);
                }
                else
                {
                    if (m_poolFreeDic.ContainsKey(k))
                    {
                        this.m_poolFreeDic[k].Add(obj);
                    }
                    else
                    {
                        m_poolFreeDic.Add(k, new List<T> { obj });
                    }
                }
            }
        }

        /// <summary>
        /// 清除所有Key为k的实例
        /// </summary>
        public virtual void Destroy(K k)
        {
            // Only free instances are removed, with their key mapping; checked-out ones keep
            // theirs and can still be released back.
            List<T> list;
            if (this.m_poolFreeDic.TryGetValue(k, out list))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    OnRemove(list[i]);
                    m_poolKeyDic.Remove(list[i]);
                }
                this.m_poolFreeDic.Remove(k);
            }
        }

        /// <summary>
        /// 清除所有实例
        /// </summary>
        public virtual void Destroy()
        {
            // Clears every mapping, including those of checked-out instances, so releasing one
            // afterwards does nothing; instances waiting in the delay queue are dropped without
            // OnRemove.
            foreach (List<T> value in this.m_poolFreeDic.Values)
            {
                for (int i = 0; i < value.Count; i++)
                {
                    OnRemove(value[i]);
                }
            }

            this.m_poolFreeDic.Clear();
            this.m_poolKeyDic.Clear();
            this.m_poolTimeDic.Clear();
            if (this.m_allObjList != null)
            {
                this.m_allObjList.Clear();
            }
            m_time = 0;
            this.OnDestroy();
        }
        /// <summary>
        /// 当清除缓存池时的委托方法。
        /// </summary>
        protected virtual void OnDestroy() { }
        protected virtual void OnDelayAddToFree(T obj) { }

        /// <summary>
        /// 当构造新实例时的委托方法。
        /// </summary>
        protected virtual T OnCreate(K key)
        {
            return new T();
        }

        /// <summary>
        /// 当回收实例时的委托方法。
        /// </summary>
        protected virtual void OnRelease(T obj) { }

        /// <summary>
        /// 当清除缓存池时的委托方法。
        /// </summary>
        protected virtual void OnRemove(T obj) { }

        private Dictionary<K, List<T>> m_poolFreeDic;

        /// <summary>
        /// Keyed by instance, so T's equality and hash decide which instances count as the same.
        /// </summary>
        private Dictionary<T, K> m_poolKeyDic;

        private Dictionary<T, float> m_poolTimeDic;

        /// <summary>
        /// Delay queue in release order; it exists only after SetObjCacheWaitTime with a positive
        /// time.
        /// </summary>
        private List<T> m_allObjList;

        public bool isNotFreeModel;

        private float m_time;

        private float m_cacheTime;

        private int maxCount;
    }
}
