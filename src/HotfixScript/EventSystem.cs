/*
 * Provides a process-wide event hub. Each listener is filed under a pair of event id and its
 * delegate's runtime type. AddEvent and RemoveEvent overloads only pick the delegate type.
 * CallEvent looks up listeners by the same pair and invokes them with the given arguments,
 * iterating over a copy of the list. The typed overloads therefore let one id carry several
 * argument signatures without them seeing each other's calls.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript
{
    public delegate void Event();

    /// <summary>
    /// 每帧更新接口
    /// </summary>
    public interface IUpdateCus
    {
        void Update(int millisecond, float deltaTime);
    }

    /// <summary>
    /// 全局事件：监听按 事件Id + 参数签名 区分，同一Id可挂不同签名的监听
    /// </summary>
    public class EventSystem
    {
        private static EventSystem instance;
        /// <summary>
        /// Created on first access.
        /// </summary>
        public static EventSystem Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EventSystem();
                }
                return instance;
            }
        }

        /// <summary>
        /// A listener is found only when its exact delegate type matches: listeners added with
        /// AddEvent&lt;int&gt; are not reached by CallEvent&lt;long&gt; on the same id.
        /// </summary>
        private readonly Dictionary<(int, Type), List<Delegate>> eventDic = new Dictionary<(int, Type), List<Delegate>>();

        private void Add(int id, Delegate ev)
        {
            // A null listener is not stored, so later dispatch never meets a null entry.
            if (ev == null)
                return;
            List<Delegate> list;
            if (!eventDic.TryGetValue((id, ev.GetType()), out list))
            {
                list = new List<Delegate>();
                eventDic.Add((id, ev.GetType()), list);
            }
            list.Add(ev);
        }

        private void Remove(int id, Delegate ev)
        {
            List<Delegate> list;
            if (ev != null && eventDic.TryGetValue((id, ev.GetType()), out list))
            {
                // Removes one matching entry, judged by delegate equality (same method and
                // target); removing an unknown listener does nothing.
                list.Remove(ev);
            }
        }

        /// <summary>
        /// 派发时遍历快照，派发中被移除的监听不再调用
        /// </summary>
        private IEnumerable<T> Get<T>(int id) where T : Delegate
        {
            // Being an iterator, this body first runs when the caller's foreach begins.
            List<Delegate> list;
            if (!eventDic.TryGetValue((id, typeof(T)), out list) || list.Count == 0)
                yield break;
            // Copying first lets listeners add or remove listeners during dispatch without
            // breaking the loop; a listener added mid-dispatch waits for the next call.
            var arr = list.ToArray();
            for (int i = 0; i < arr.Length; i++)
            {
                // A listener removed by an earlier listener in this dispatch is skipped.
                if (list.Contains(arr[i]))
                    yield return (T)arr[i];
            }
        }

        public void AddEvent(int id, Event ev) { Add(id, ev); }
        public void AddEvent<T1>(int id, Action<T1> ev) { Add(id, ev); }
        public void AddEvent<T1, T2>(int id, Action<T1, T2> ev) { Add(id, ev); }
        public void AddEvent<T1, T2, T3>(int id, Action<T1, T2, T3> ev) { Add(id, ev); }
        public void AddEvent<T1, T2, T3, T4>(int id, Action<T1, T2, T3, T4> ev) { Add(id, ev); }
        public void AddEvent<T1, T2, T3, T4, T5>(int id, Action<T1, T2, T3, T4, T5> ev) { Add(id, ev); }

        public void RemoveEvent(int id, Event ev) { Remove(id, ev); }
        public void RemoveEvent<T1>(int id, Action<T1> ev) { Remove(id, ev); }
        public void RemoveEvent<T1, T2>(int id, Action<T1, T2> ev) { Remove(id, ev); }
        public void RemoveEvent<T1, T2, T3>(int id, Action<T1, T2, T3> ev) { Remove(id, ev); }
        public void RemoveEvent<T1, T2, T3, T4>(int id, Action<T1, T2, T3, T4> ev) { Remove(id, ev); }
        public void RemoveEvent<T1, T2, T3, T4, T5>(int id, Action<T1, T2, T3, T4, T5> ev) { Remove(id, ev); }

        public void CallEvent(int id)
        {
            // With no listeners for this id and signature, nothing happens.
            foreach (var ev in Get<Event>(id)) ev();
        }

        public void CallEvent<T1>(int id, T1 a1)
        {
            foreach (var ev in Get<Action<T1>>(id)) ev(a1);
        }

        public void CallEvent<T1, T2>(int id, T1 a1, T2 a2)
        {
            foreach (var ev in Get<Action<T1, T2>>(id)) ev(a1, a2);
        }

        public void CallEvent<T1, T2, T3>(int id, T1 a1, T2 a2, T3 a3)
        {
            foreach (var ev in Get<Action<T1, T2, T3>>(id)) ev(a1, a2, a3);
        }

        public void CallEvent<T1, T2, T3, T4>(int id, T1 a1, T2 a2, T3 a3, T4 a4)
        {
            foreach (var ev in Get<Action<T1, T2, T3, T4>>(id)) ev(a1, a2, a3, a4);
        }

        public void CallEvent<T1, T2, T3, T4, T5>(int id, T1 a1, T2 a2, T3 a3, T4 a4, T5 a5)
        {
            foreach (var ev in Get<Action<T1, T2, T3, T4, T5>>(id)) ev(a1, a2, a3, a4, a5);
        }
    }
}
