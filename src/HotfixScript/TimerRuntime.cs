/*
 * Runs callbacks after a delay measured in the accumulated deltaTime of this entity's updates.
 * AddTimerEvent returns a handle whose isClose cancels the callback before it fires.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript
{
    public class TimerEvent
    {
        public float time;

        public Action ev;

        public bool isClose;
    }
    /// <summary>
    /// 定时器运行时
    /// </summary>
    public class TimerRuntime : EntityObject
    {
        private float entityTime;

        private List<TimerEvent> timerEventList;

        protected override void OnInit()
        {
            timerEventList = new List<TimerEvent>();
            enabled = true;
        }

        protected override void OnDestroy()
        {
        }

        public TimerEvent AddTimerEvent(float time, Action ev)
        {
            TimerEvent timerEv = new TimerEvent();
            timerEv.time = entityTime + time;
            timerEv.ev = ev;
            timerEventList.Add(timerEv);
            return timerEv;
        }

        protected override void OnUpdate(int millisecond, float deltaTime)
        {
            // Iterates backwards so RemoveAt keeps unvisited indices valid; events that a callback
            // adds land past the start index and wait for the next update.
            for (int i = timerEventList.Count - 1; i > -1; i--)
            {
                if (timerEventList[i].isClose)
                {
                    timerEventList.RemoveAt(i);
                    continue;
                }

                if (entityTime >= timerEventList[i].time)
                {
                    timerEventList[i]?.ev.Invoke();
                    timerEventList.RemoveAt(i);
                }
            }
            // Time advances after the checks, so a 1 s timer with 0.5 s frames fires on the third
            // update, when the clock reads 1.0.
            entityTime += deltaTime;
        }

    }
}
