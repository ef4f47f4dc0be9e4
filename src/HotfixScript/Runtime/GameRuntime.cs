/*
 * Root runtime entity. It publishes itself as Instance, adds elapsed play time to the player's
 * totalSeco, and raises ClickAttack once per second while a battle exists. It also creates the
 * BattleRuntime when battle assets are ready and saves on quit.
 */
using HotfixScript.PropertyData;
using HUnityFrame;
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 逻辑根节点：GameClient创建，战斗界面就绪(GameAssetReadyFinish)时创建BattleRuntime，退出时存档
    /// </summary>
    public class GameRuntime : EntityObject
    {
        public static GameRuntime Instance;

        protected override void OnInit()
        {
            Instance = this;
            this.enabled = true;
            AddEntityObject<LoomComp>();
            EventSystem.Instance.AddEvent(EventIdDefine.GameAssetReadyFinish, OnGameAssetReadyFinish);
            EventSystem.Instance.AddEvent(EventIdDefine.GameQuit, OnGameQuit);
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveEvent(EventIdDefine.GameAssetReadyFinish, OnGameAssetReadyFinish);
            EventSystem.Instance.RemoveEvent(EventIdDefine.GameQuit, OnGameQuit);
            // Instance is cleared only if it still points here, so a newer GameRuntime that
            // replaced it keeps its reference.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private int milliTime;
        private int autoAttackTime;
        private const int autoAttackInterval = 1000;

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            //在线时长(秒)：宝箱冷却与商店刷新使用
            if (PlayerDatas.Instance != null)
            {
                // Milliseconds carry over between frames, so no time is lost. For example, 950 ms
                // stored plus a 120 ms frame gives 1070, which adds 1 second and keeps 70.
                milliTime += milliDeltaTime;
                PlayerDatas.Instance.playerPro.totalSeco += milliTime / 1000;
                milliTime %= 1000;
            }
            //自动攻击：每秒出手一次；点击攻击走同一冷却(1/攻速)，在两次自动攻击之间补刀
            autoAttackTime += milliDeltaTime;
            if (BattleRuntime.Instance != null && autoAttackTime >= autoAttackInterval)
            {
                // Resetting to 0 drops any time past 1000 ms. The timer also runs with no battle,
                // so the first attack can fire on the first frame a battle exists.
                autoAttackTime = 0;
                EventSystem.Instance.CallEvent(EventIdDefine.ClickAttack);
            }
        }

        //界面可重复打开；重开游戏(ResetRefshAllGame)销毁旧战斗后会再次触发
        private void OnGameAssetReadyFinish()
        {
            if (BattleRuntime.Instance == null && PlayerDatas.Instance != null)
            {
                AddEntityObject<BattleRuntime>();
            }
        }

        private void OnGameQuit()
        {
            PlayerDatas.Instance?.Save();
        }

        public int Random(int a, int b)
        {
            return RandomHelper.random.Next(a, b);
        }

        public float Random(float a, float b)
        {
            // Mathf.Lerp clamps its factor to 0..1, so the result always lies between a and b.
            return Mathf.Lerp(a, b, RandomHelper.RandFloat01());
        }
    }
}
