/*
 * Starts the game. Init installs the Unity logger and stores a new GameClient, whose constructor
 * sets the frame rate, builds the runtime and view, and attaches an UpdateCus driver so Unity's
 * per-frame Update reaches Update here. Each frame advances the accumulated time, publishes the
 * frame delta to TimeRuntime, then updates the runtime before the view.
 */
using System;
using System.Threading;
using HotfixScript.Runtime;

using HotfixScript.View;
using HUnityFrame;
using UnityEngine;


namespace HotfixScript
{
    /// <summary>
    /// 流程类
    /// </summary>
    public class GameClient : IUpdateCus
    {
        public static GameClient gameClient;

        private float time;
        private GameRuntime gameRuntime;
        private GameView gameView;
        public static void Init()
        {
            Log.ILog = new UnityLogger();
            gameClient = new GameClient();
        }

        public GameClient()
        {
            //设置帧数
            Application.targetFrameRate = 60;
            //加载更新脚本
            new GameObject("UpdateCus").AddComponent<UpdateCus>().cus = this;
            //加载游戏逻辑
            gameRuntime = new GameRuntime();
            gameView = new GameView();
            gameRuntime.InitBase();
            gameView.InitBase();
        }

        /// <summary>
        /// System.Random.Next excludes b, so Random(1, 4) returns 1, 2 or 3.
        /// </summary>
        public int Random(int a, int b)
        {
            return RandomHelper.random.Next(a, b);
        }

        public float Random(float a, float b)
        {
            return Mathf.Lerp(a, b, RandomHelper.RandFloat01());
        }

        void UpdateGameRuntime()
        {
            // Steps the runtime in fixed 20 ms ticks on the calling thread, sleeping between them.
            // Every 4 simulated seconds it reads the time field, which only Update advances, and
            // stops once that field has moved less than 2 seconds since the previous check.
            int millisecond = 20;
            TimeRuntime.deltaTime = millisecond * 0.001f;
            bool isRun = true;
            float time = 0;
            float logTime = 0;
            while (isRun)
            {
                gameRuntime.Update(millisecond, TimeRuntime.deltaTime);
                Thread.Sleep(millisecond);
                time += TimeRuntime.deltaTime;
                if (time > 4)
                {
                    time = 0;
                    if (this.time - logTime <2)
                    {
                        isRun = false;
                    }
                    logTime = this.time;
                }
            }

        }

        public void Update(int millisecond, float deltaTime)
        {
            time += deltaTime;
            TimeRuntime.deltaTime = deltaTime;
            gameRuntime.Update(millisecond, deltaTime);
            gameView.Update(millisecond, deltaTime);
        }
    }
}
