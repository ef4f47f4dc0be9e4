namespace HotfixScript
{
    /// <summary>
    /// Event ids, in bands: 1 to 55 for game, battle and login events, 10001 and up for scene
    /// changes, 20000 and up for the fade view, and 100001 and up for the guide. Every value must stay
    /// unique, because two events sharing a number cannot be told apart by a listener. Add new
    /// events inside the band of their kind.
    /// </summary>
    public class EventIdDefine
    {
        //游戏资源就绪事件.
        public const int GameAssetReadyFinish = 1;
        //关卡怪物血量变化事件
        public const int LevelHpChange = 2;
        //金币变化事件
        public const int GoldUpdate = 3;
        //创建单位显示对象事件.
        public const int CreateUnitView = 4;
        //删除单位显示对象事件.
        public const int RemoveUnitView = 5;
        //播放单位动画
        public const int PlayUnitAnima = 6;
        //创建子弹显示对象.
        public const int CreateBullet = 7;
        //弹射文本
        public const int PopupText = 8;
        //弹射伤害文本
        public const int PopupTextHurt = 9;
        //点击攻击事件
        public const int ClickAttack = 10;
        //阵型解锁事件
        public const int FormatUnLock = 11;
        //阵型升级事件
        public const int FormatUpLevel = 12;
        //金币更新
        public const int SoulGoldUpdate = 13;
        //角色属性改变同知.
        public const int RolePropertyChange = 14;
        //战斗关卡变化
        public const int BattleLevelChange = 15;
        //战斗背包数据变化
        public const int BattleBagChange = 16;

        //拿到的新三选一卡片.
        public const int ThreeCardChange = 17;
        //三选一选中卡片事件
        public const int ThreeCardSelect = 18;
        //获得卡牌加成
        public const int SummonerAddChange = 19;
        //失去卡牌加成
        public const int SummonerRemoveChange = 20;
        //玩家对自己卡牌做阵型调整..
        public const int UnitChangeFormation = 21;
        //准备进入编辑阵型模式
        public const int OpenFormationEdit = 22;
        //关闭阵型模式
        public const int CloseFormationEdit = 23;
        //拖动卡牌改变位置
        public const int DragUnitChangeFormation = 24;
        //拖动卡牌改变位置完成
        public const int DragUnitChangeFormationEnd = 25;
        //设置卡牌战斗阵型.
        public const int SetUnitCambatFormation = 26;
        //设置单位死亡或复活
        public const int SetUnitActive = 27;
        //英雄升级事件
        public const int SummonerUpLevel = 28;
        //玩家将灵魂花费到培养自己身上事件.
        public const int PlayerUpLevel = 29;
        //英雄升星事件
        public const int SummonerStarLevel = 30;
        //一键升星事件
        public const int OneKeyUpStarEvent = 31;
        //获取到新装备事件
        public const int GetNewEquip = 32;
        //游戏退出事件
        public const int GameQuit = 33;
        //技能升级事件.
        public const int SkillUpLevelEvent = 34;
        //技能使用.
        public const int SkillUseEvent = 35;
        //技能设置.
        public const int SkillCDSetEvent = 36;
        //buff变化事件.
        public const int BuffChangeEvent = 37;
        //复活次数等于0事件
        public const int ReLifeZeroEvent = 38;
        //属性变化通知.
        public const int PropertyChange = 39;
        //显示炒作帮助描述.
        public const int ShowBattleHelpDesc = 40;
        //根据战斗阵型设置英雄激活状态.
        public const int SetUnitActiveByFormation = 41;
        //点击编辑界面事件.
        public const int ComfigCanelClickEvent = 42;
        //红点变动监听事件.
        public const int RedPointUpdate = 43;

        //点击登陆按钮
        public const int ClickLogin = 44;
        //点击注册按钮
        public const int ClickReg = 45;
        //需要实名认证
        public const int NeedAuthentication = 46;
        //实名认证提交
        public const int AuthenticationSumbit = 47;
        //未成年人身份
        public const int AuthenticationUnderage = 48;
        //在丛界中选中神兽
        public const int BattleSelectFormationBeastInfo = 49;
        //登陆成功
        public const int LoginSuccess = 50;
        //在丛界中选中怪兽
        public const int BattleSelectMonsterInfo = 51;
        //切换工具栏页签
        public const int ToolbarChangeItem = 52;
        //设置战斗场景显示
        public const int BattleSceneSet = 53;
        //阵型中聚焦英雄
        public const int SummonerFormationFocus = 54;
        //点击战斗buff列表项
        public const int ClickBattleBuffListItem = 55;

        //场景切换通知
        public const int SceneChange = 10001;
        //场景切换完成
        public const int SceneChangeFinish = 10002;

        //淡入淡出界面初始化完成
        public const int FadeViewInitFinish = 20000;
        //要求变黑
        public const int FadeToBlack = 20001;
        //要求变明
        public const int FadeToClear = 20002;
        //变黑回调
        public const int OnFadeToBlack = 20003;
        //变明回调
        public const int OnFadeToClear = 20004;

        /// <summary>
        /// 回到房间刷新玩家数据
        /// </summary>
        public const int GuideEnterHome = 100001;
        //引导检查
        public const int GuideCheck = 100002;

    }
}
