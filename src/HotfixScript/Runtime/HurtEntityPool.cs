/*
 * Shared pool of HurtEntity objects keyed by an int id, created lazily on the first read of
 * Instance.
 */
namespace HotfixScript.Runtime
{
    /// <summary>
    /// 伤害实体池，按子弹特效id取用，HurtEntity销毁时放回
    /// </summary>
    internal class HurtEntityPool : ObjectPool<int, HurtEntity>
    {
        private static HurtEntityPool instance;

        public static HurtEntityPool Instance
        {
            get
            {
                // Built on first access and then shared by every caller.
                if (instance == null)
                {
                    instance = new HurtEntityPool();
                }
                return instance;
            }
        }
    }
}
