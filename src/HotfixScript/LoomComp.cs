/*
 * Runs work on the thread that drives entity updates. Any thread may queue an action under a lock.
 * Each OnUpdate moves the queued actions into a second list while holding the lock, then runs them
 * with the lock released. The last instance to initialize is the one reachable through Instance.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript
{
    /// <summary>
    /// 线程调度：QueueOnMainThread 排队到主线程（本组件 OnUpdate）执行
    /// </summary>
    public class LoomComp : EntityObject
    {
        public static LoomComp Instance;

        /// <summary>
        /// Written by any thread and guarded by locking itself; runActions is touched only inside
        /// OnUpdate.
        /// </summary>
        private readonly List<Action> queueActions = new List<Action>();
        private readonly List<Action> runActions = new List<Action>();

        protected override void OnInit()
        {
            Instance = this;
            // Without this, Update would skip OnUpdate and queued actions would never run.
            enabled = true;
        }

        protected override void OnDestroy()
        {
            // Only the current Instance clears the static field, so destroying an older copy
            // leaves a newer one in place.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void QueueOnMainThread(Action action)
        {
            lock (queueActions)
            {
                queueActions.Add(action);
            }
        }

        protected override void OnUpdate(int millisecond, float deltaTime)
        {
            lock (queueActions)
            {
                // Actions run outside the lock, so an action that queues another does not block;
                // the newly queued one runs on the next update.
                runActions.AddRange(queueActions);
                queueActions.Clear();
            }
            for (int i = 0; i < runActions.Count; i++)
            {
                runActions[i]();
            }
            runActions.Clear();
        }
    }
}
