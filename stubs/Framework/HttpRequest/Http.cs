// Stands in for the author's HttpRequest library: a static front that hands requests to the registered IHttpRequest.
using System.Collections.Generic;
using UnityEngine;

namespace HttpRequest
{
    public delegate void HttpResultEvent(HttpResult result);

    public class HttpResult
    {
        public string url;
        public ulong downloadedBytes;
        public bool isDone;
        public float progress;
        public byte[] bytes;
        public string text;
        public string error;
    }

    public interface IHttpRequest
    {
        void Get(string url, HttpResultEvent resultEvent);
        void Get(string url, Dictionary<string, string> dic, HttpResultEvent resultEvent);
        void Post(string url, Dictionary<string, string> dic, HttpResultEvent resultEvent);
        void Post(string url, Dictionary<string, string> dic, byte[] bytes, HttpResultEvent resultEvent);
    }

    public static class Http
    {
        static IHttpRequest backend;

        public static void RegisterExHttp(IHttpRequest request) => backend = request;

        public static void Get(string url, HttpResultEvent resultEvent) { if (Ready()) backend.Get(url, resultEvent); }
        public static void Get(string url, Dictionary<string, string> dic, HttpResultEvent resultEvent) { if (Ready()) backend.Get(url, dic, resultEvent); }
        public static void Post(string url, Dictionary<string, string> dic, HttpResultEvent resultEvent) { if (Ready()) backend.Post(url, dic, resultEvent); }
        public static void Post(string url, Dictionary<string, string> dic, byte[] bytes, HttpResultEvent resultEvent) { if (Ready()) backend.Post(url, dic, bytes, resultEvent); }

        static bool Ready()
        {
            if (backend == null) Debug.LogError("Http: no IHttpRequest registered (RegisterExHttp)");
            return backend != null;
        }
    }
}
