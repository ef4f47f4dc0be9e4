/*
 * Unity components that forward Update, LateUpdate or FixedUpdate to an IUpdateCus as whole
 * milliseconds and seconds. The shared base keeps its GameObject across scene loads and raises
 * GameQuit when the application quits.
 */
using UnityEngine;

namespace HotfixScript
{
    /// <summary>
    /// 游戏每帧更新 
    /// </summary>
    public class UpdateCusBase : MonoBehaviour
    {
        /// <summary>
        /// Nothing is forwarded while cus is null; GameClient assigns it right after adding the
        /// component.
        /// </summary>
        public IUpdateCus cus;

        protected float deltaTime;

        void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
        }

        void OnApplicationQuit()
        {
            // Every live driver instance raises EventIdDefine.GameQuit, so each subclass instance adds
            // another call.
            EventSystem.Instance.CallEvent(EventIdDefine.GameQuit);
        }

    }

    /// <summary>
    /// 游戏每帧更新 update
    /// </summary>
    public class UpdateCus : UpdateCusBase
    {
        private void Update()
        {
            if (cus != null)
            {
                deltaTime = Time.deltaTime;
                // The cast truncates, so a 0.0166 s frame is reported as 16 ms.
                cus.Update((int)(deltaTime * 1000), deltaTime);
            }
        }
    }

    /// <summary>
    /// 游戏每帧更新 LateUpdate
    /// </summary>
    public class LateUpdateCus : UpdateCusBase
    {
        private void LateUpdate()
        {
            if (cus != null)
            {
                deltaTime = Time.deltaTime;
                cus.Update((int)(deltaTime * 1000), deltaTime);
            }
        }
    }

    /// <summary>
    /// 游戏每帧更新 FixedUpdate
    /// </summary>
    public class FixedUpdateCus : UpdateCusBase
    {
        private void FixedUpdate()
        {
            if (cus != null)
            {
                // Uses the fixed timestep, so every call reports the same pair unless
                // fixedDeltaTime changes.
                deltaTime = Time.fixedDeltaTime;
                cus.Update((int)(deltaTime * 1000), deltaTime);
            }
        }
    }
}
