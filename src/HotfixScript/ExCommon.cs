/*
 * Integer id tables for config lookups, help text, drops, items, equipment and bond conditions.
 * They are followed by static helpers that join config strings, offset formation positions, color
 * names by quality, format seconds as a clock string, and turn text into and out of a
 * backslash-octal form.
 */
using DataConfig;
using HUnityFrame;
using HUnityFrame.Runtime;
using System;
using UnityEngine;

namespace HotfixScript
{
    public class HelpDescIdDefine
    {
        public const int help1 = 1;
        public const int help2 = 2;
        public const int help3 = 3;
        public const int help4 = 4;
        public const int help5 = 5;
        public const int help6 = 6;
        public const int help7 = 7;
        public const int help8 = 8;
    }

    /// <summary>
    /// Values below 999 select local game config rows. 999 and up match server-side entries, as the
    /// section markers note, so those values must follow the server's ids.
    /// </summary>
    public class GameConfigType
    {
        //初始化解锁阵型.
        public const int initUnlockFormation = 1;
        //初始化关卡血量.
        public const int initLevelHp = 2;
        //初始金币.
        public const int initLevelGold = 3;
        //blossId怪物生成阈值
        public const int bossCreateThreshold = 4;
        //种族名字映射.
        public const int raceTypeNameId = 5;
        //每一关持续时间.
        public const int levelLifeTime = 6;
        //boss血量倍率.
        public const int bossInterHpRatio = 7;
        //boss奖励倍率.
        public const int bossInterGoldRatio = 8;
        //每一局最多出现几次三选一卡片.
        public const int threeSelectMaxNum = 9;
        //转生条件.
        public const int zhuanshengCondition = 10;
        //排队宝箱奖励.
        public const int lineBaoxiangAward = 11;
        //商店自动刷新CD
        public const int soulShopAutoRefshCD = 12;
        //商店强制刷新金钱
        public const int soulShopForceRefshMoney = 13;
        //兑换金币Id
        public const int duihuanGoldId = 14;
        //兑换砖石
        public const int duihuanZhuanshi = 15;
        //转生进化槽位Id
        public const int zhuanshengSlotId = 16;

        //////////////////////////////////直接对应服务器GameConfig中st类型数据///////////////////////////////////.
        //游戏Id
        public const int gameId = 999;
        //用户信息接口
        public const int userServerId = 1000;
        //用户登陆接口
        public const int userLoginServerId = 1001;
        //用户注册接口
        public const int userRegServerId = 1002;
        //防沉迷验证服务器login_userauth_server.
        public const int userAuthId = 1003;
        //下载数据源.
        public const int downData = 2001;
        //上传数据
        public const int upload = 2002;
        //上传每几个小时请求一次服务端.
        public const int checkTimeCanUpload = 2003;
        //////////////////////////////////直接对应服务器GameConfig中st类型数据///////////////////////////////////
    }

    public class SkillEffectType
    {
        public const int pointHurt = 1;
    }

    //掉落类型.
    public class DropType
    {
        //三选一掉落.
        public const int ThreeSelectOne = 1;
        //固定获取召唤师(攻略图)
        public const int FixedSummoner = 2;
        //装备
        public const int Equip = 3;
    }

    //给予道具类型.
    public class ItemType
    {
        //获取召唤师
        public const int FixedSummoner = 1;
    }

    //装备类型.
    public class EquipType
    {
        //武器
        public const int weapon = 1;
        //腰带
        public const int yaodai = 2;
        //脚架
        public const int jizhi = 3;
        //项链
        public const int xianglian = 4;
    }

    /// <summary>
    /// Unlike the other tables, this one starts at 0.
    /// </summary>
    public class FettersContionType
    {
        //召唤師Id
        public const int id = 0;
        public const int race = 1;
        public const int star = 2;
    }
}


namespace HotfixScript
{
    internal static class ExCommonStatic
    {
        /// <summary>
        /// 拼接字符
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public static string GetGameConfigStrEx(this GameConfigCategory instance,params int[] ids)
        {
            // Joins the pamas text of each id in the order given; passing no ids gives an empty
            // string.
            string ret = "";
            for (int i = 0; i < ids.Length; i++)
            {
                ret += instance.Get(ids[i]).pamas;
            }
            return ret;
        }

        //临时区域.
        public static UnityEngine.Vector3 zero = UnityEngine.Vector3.zero;

        /// <summary>
        /// 获取战斗阵型实际位置
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static UnityEngine.Vector2 GetFormationAdaptaPos(UnityEngine.Vector2 pos)
        {
            // Only x and y of the shared static zero are added, so changing zero shifts every
            // formation position computed afterwards.
            pos.x += zero.x;
            pos.y += zero.y;
            return pos;
        }

        public static string GetQualityColorName(string name,int quality)
        {
            // Adds a rich-text color tag for each quality. For a quality outside the five cases,
            // no opening tag is added but the closing tag still is.
            switch ((QualityType)quality)
            {
                case QualityType.N:
                    name = "<color=black>" + name;
                    break;
                case QualityType.R:
                    name = "<color=green>" + name;
                    break;
                case QualityType.S:
                    name = "<color=blue>" + name;
                    break;
                case QualityType.SR:
                    name = "<color=#9F00FF>" + name;
                    break;
                case QualityType.SSR:
                    name = "<color=orange>" + name;
                    break;
            }
            return name + "</color>";
        }

        public static string GetTimeDescBySeco(int seco)
        {
            // For example, 3725 seconds gives 1, 2 and 5, shown as 01:02:05. Hours are not wrapped
            // at 24, so 90000 gives 25:00:00.
            int hour = seco / 3600;
            int min = seco % 3600 / 60;
            seco %= 60;
            return string.Format("{0:d2}", hour) + ":" + string.Format("{0:d2}", min) + ":" + string.Format("{0:d2}", seco);
        }

        /// <summary>
        /// JS加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string JsEncrypt(string str)
        {
            // An 8-character prefix and suffix wrap the text, then each char becomes a backslash
            // followed by its code in octal, so 'A' (65) becomes \101.
            str = "12345645" + str + "32165454";
            string strnew = "";
            for (int i = 0; i < str.Length; i++)
            {
                //js escape
                strnew = strnew + "\\" + Convert.ToString(str[i], 8);
            }
            return strnew;
        }

        /// <summary>
        /// JS解密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string JsDecrypt(string str)
        {
            string strnew = "";
            string[] code = str.Split('\\');
            //第一个是空项
            for (int i = 1; i < code.Length; i++)
            {
                // Each octal group is parsed back to one char. Input not made by JsEncrypt, or
                // shorter than 16 chars once decoded, makes Convert or Substring throw.
                strnew += ((char)Convert.ToInt32(code[i], 8)).ToString();
            }
            //去除多余前后缀， 12345645 和 32165454
            return strnew.Substring(8, strnew.Length - 16);
        }
    }
}
