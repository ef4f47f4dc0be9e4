namespace HotfixScript
{
    /// <summary>
    /// 运行时时间：本帧间隔（秒），由 GameClient 每帧写入
    /// </summary>
    public static class TimeRuntime
    {
        public static float deltaTime { get; set; }
    }
}
