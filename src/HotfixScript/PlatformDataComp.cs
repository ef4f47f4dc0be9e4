/*
 * Holds the logged-in player's session data as a single entity, reachable through a static
 * Instance set on init and cleared on destroy. It also derives a save file name by mixing several
 * strings.
 */
using HotfixScript;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

namespace HotfixScript
{
    class PlatformDataComp : EntityObject
    {
        public static PlatformDataComp Instance;

        //用户ID
        public string userId = "";
        //登陆时分配的session
        public string session = "";
        //全局文件名
        public string fileName = "";
        public int account_type;
        //设备唯一ID
        public string deviceUniqueIdentifier = "";

        public DateTime serverTime;
        public Dictionary<string, string> loginDic;

        protected override void OnInit()
        {
            Instance = this;
        }

        protected override void OnDestroy()
        {
            Instance = null;
        }

        /// <summary>
        /// Starts from strs[0]. For each later string i, it overwrites positions j at or after i
        /// that are multiples of i with that string's char at j, stopping at the end of that
        /// string. For example, "abcd" and "xyz" give "ayzd". The result has the first string's
        /// length, and at least one string is required.
        /// </summary>
        public string GetSaveDataFileName(params string[] strs)
        {
            byte[] bytes = BtConvent.GetCharString(strs[0]);
            for (int i = 1; i < strs.Length; i++)
            {
                byte[] bytes1 = BtConvent.GetCharString(strs[i]);
                for (int j = i; j < bytes.Length; j++)
                {
                    if (j % i == 0)
                    {
                        if (j >= bytes1.Length)
                            break;
                        bytes[j] = bytes1[j];
                    }
                }
            }
            int index = 0;
            return BtConvent.ReadCharToString(bytes, bytes.Length, ref index);
        }
    }
}
