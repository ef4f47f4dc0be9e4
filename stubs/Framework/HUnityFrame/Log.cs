// Stands in for HUnityFrame.Log / ILog: the framework's logging hook (the game installs UnityLogger).
using System;

namespace HUnityFrame
{
    public interface ILog
    {
        void Trace(string msg);
        void Debug(string msg);
        void Info(string msg);
        void Warning(string msg);
        void Error(string msg);
        void Error(Exception e);
        void Trace(string message, params object[] args);
        void Warning(string message, params object[] args);
        void Info(string message, params object[] args);
        void Debug(string message, params object[] args);
        void Error(string message, params object[] args);
    }

    public static class Log
    {
        public static ILog ILog { get; set; }
    }
}
