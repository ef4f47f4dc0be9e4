// Stands in for the author's HAppRuntime guide data: one guide's steps, loadable from JSON (LitJson / System.Text.Json with IncludeFields).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HAppRuntime
{
    [Serializable]
    public class GuideConfigSerial
    {
        public List<GuideStepInfo> guideStepInfos = new List<GuideStepInfo>();
    }

    [Serializable]
    public class GuideStepInfo
    {
        public bool isArrow;
        public bool isClickEvent;
        public bool isUseMask;
        public bool popupDialog;
        public bool isLockOtherClick;
        public float arrowAngle;
        public string arrowDesc;
        public string dialogDesc;
        public string acomResAsset;
        public string targetComName;
        public Vector2 arrowTextOffset;
        public Vector2 popupOffset;
        public Vector2 arrowOffset;
    }
}
