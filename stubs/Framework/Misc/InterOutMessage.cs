// Stands in for the host's ad SDK bridge: plays no ad; answers each request, a frame later, as a cached, verified and closed rewarded video.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum InterOutType
{
    Init = 1,
    InitRewardAd, ShowRewardAd,
    InitExpressRewardAd, ShowExpressRewardAd,
    InitFullScreenVideoAd, ShowFullScreenVideoAd,
    InitExpressFeedAd, ShowExpressFeedAd,
}

public static class InterOutMessage
{
    static Action<string> callBack;
    static readonly Queue<string> pending = new Queue<string>();
    static Pump pump;

    /// <summary>Init(appId, appName, Action&lt;string&gt; callBack) answers "init success"; Init* (load an ad) answers
    /// "OnRewardVideoCached"; Show* answers "OnRewardVerifyTrue" then "rewardVideoAd close". Grants nothing itself.</summary>
    public static void Call(int type, params object[] args)
    {
        switch ((InterOutType)type)
        {
            case InterOutType.Init:
                callBack = args != null && args.Length > 2 ? args[2] as Action<string> : null;
                pending.Clear();
                Answer("init success");
                break;
            case InterOutType.InitRewardAd:
            case InterOutType.InitExpressRewardAd:
            case InterOutType.InitFullScreenVideoAd:
            case InterOutType.InitExpressFeedAd:
                Answer("OnRewardVideoCached");
                break;
            case InterOutType.ShowRewardAd:
            case InterOutType.ShowExpressRewardAd:
            case InterOutType.ShowFullScreenVideoAd:
            case InterOutType.ShowExpressFeedAd:
                Answer("OnRewardVerifyTrue");
                Answer("rewardVideoAd close");
                break;
            default:
                Debug.LogWarning("InterOutMessage: unknown call " + type);
                break;
        }
    }

    // SDK answers come back later on the main thread, never inside the call that caused them.
    static void Answer(string message)
    {
        pending.Enqueue(message);
        if (pump == null)
        {
            var go = new GameObject("InterOutMessage");
            UnityEngine.Object.DontDestroyOnLoad(go);
            pump = go.AddComponent<Pump>();
        }
    }

    class Pump : MonoBehaviour
    {
        void Update()
        {
            for (int n = pending.Count; n > 0 && pending.Count > 0; n--)
            {
                string message = pending.Dequeue();
                callBack?.Invoke(message);
            }
        }
    }
}
