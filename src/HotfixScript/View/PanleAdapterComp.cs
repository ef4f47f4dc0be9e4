/*
 * Connects the game to a native ad layer through InterOutMessage and tracks one pending ad request
 * at a time. Each Load method resets the reward flag and stores the success callback. It also
 * records which show command to send and asks the native side to prepare the ad. Replies come back
 * as strings to ResultBack. A "cached" reply sends the stored show command, and a verify reply
 * marks the reward as earned. A close reply then queues the callback on the main thread, followed
 * by a save of player data.
 */
using System;
using HotfixScript.PropertyData;

namespace HotfixScript.View {
    class PanleAdapterComp : EntityObject {
        public static PanleAdapterComp Instance;
        Action eventSuccess;
        /// <summary>
        /// A show command code, sent once the native side reports that the ad is cached. Zero means
        /// no show command has been requested yet.
        /// </summary>
        int waitShowCode;
        bool isRewardOK;
        protected override void OnInit() {
            Instance = this;
            Action<string> callBack = ResultBack;
            InterOutMessage.Call((int)InterOutType.Init, "YOUR_APP_ID", "秀逗召唤师", callBack);
        }

        protected override void OnDestroy() {
            Instance = null;
        }

        void ResultBack(string message) {
            if (message.Equals("OnRewardVideoCached")) {
                if (waitShowCode > 0) {
                    // The show command is sent alone, with no slot or user id.
                    InterOutMessage.Call(waitShowCode);
                }
            } else if (message.Equals("OnRewardVerifyTrue")) {
                isRewardOK = true;
            } else if (message.Equals("rewardVideoAd close")) {
                // The reward is paid only if verification arrived before the close message. The
                // callback is cleared before it is queued, so a repeated close cannot run it
                // twice. The save is queued after it on the main thread and is skipped when there
                // is no player data.
                if (isRewardOK && eventSuccess != null) {
                    Action success = eventSuccess;
                    eventSuccess = null;
                    LoomComp.Instance.QueueOnMainThread(success);
                    LoomComp.Instance.QueueOnMainThread(() => {
                        if (PlayerDatas.Instance != null) {
                            PlayerDatas.Instance.Save();
                        }
                    });
                }
            } else if (message.Equals("init success")) {
                // Right after the native side initializes, a reward ad is prepared for the current
                // user id.
                InterOutMessage.Call((int)InterOutType.InitRewardAd, PlatformDataComp.Instance.userId, "YOUR_REWARD_AD_SLOT_ID");
            }
        }
        //激励广告
        public void LoadRewardAd(string  slot, Action successEv) {
            isRewardOK = false;
            eventSuccess = successEv;
            // Only this variant passes the user id to the native side when preparing the ad.
            waitShowCode = (int)InterOutType.ShowRewardAd;
            InterOutMessage.Call((int)InterOutType.InitRewardAd, PlatformDataComp.Instance.userId, slot);
        }

        //通栏激励广告
        public void LoadExpressRewardAd(string slot, Action successEv) {
            isRewardOK = false;
            eventSuccess = successEv;
            waitShowCode = (int)InterOutType.ShowExpressRewardAd;
            InterOutMessage.Call((int)InterOutType.InitExpressRewardAd, slot);
        }

        //全屏视频
        public void LoadFullScreenVideoAd(string slot, Action successEv) {
            isRewardOK = false;
            eventSuccess = successEv;
            waitShowCode = (int)InterOutType.ShowFullScreenVideoAd;
            InterOutMessage.Call((int)InterOutType.InitFullScreenVideoAd, slot);
        }

        //信息流广告
        public void LoadExpressFeedAd(string slot, Action successEv) {
            isRewardOK = false;
            eventSuccess = successEv;
            waitShowCode = (int)InterOutType.ShowExpressFeedAd;
            InterOutMessage.Call((int)InterOutType.InitExpressFeedAd, slot);
        }

    }
}
