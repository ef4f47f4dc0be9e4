namespace HotfixScript.Runtime
{
    /// <summary>
    /// 怪物类型(LevelRuntime按0..2遍历)
    /// </summary>
    public enum MonsterType
    {
        none = 0,
        jingying = 1,
        boss = 2,
    }

    /// <summary>
    /// 阵位类型
    /// </summary>
    public enum FormationType
    {
        near = 1,
        far = 2,
        plane = 3,
    }

    /// <summary>
    /// buff/羁绊效果类型(配置buffEffectType：1属性 2boss关卡偏移)
    /// </summary>
    public enum BuffEffectType
    {
        property = 1,
        bossClamp = 2,
    }
}
