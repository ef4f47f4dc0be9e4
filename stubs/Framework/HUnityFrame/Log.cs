// Stands in for HUnityFrame.Log / ILog: the framework's logging hook (the game installs UnityLogger).
namespace HUnityFrame
{
    public interface ILog
    {
    }

    public static class Log
    {
        public static ILog ILog { get; set; }
    }
}
