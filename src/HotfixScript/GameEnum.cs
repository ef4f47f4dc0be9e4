namespace HotfixScript
{
    /// <summary>
    /// 存档数据块Id，每个值必须不同
    /// </summary>
    public enum PlayerPropertyType : ushort
    {
        setting = 1,
        player = 2,
        battle = 3,
        battleBag = 4,
        buff = 5,
        upLostLevel = 6,
        treasurebag = 7,
        chestaward = 8,
        soulshopadpro = 9,
        duihuanadpro = 10,
    }

    /// <summary>
    /// 种族，与 SummonedConfig.raceType、SacrificeSummonerConfig.Id 一致（名字见 GameConfig 5，下标为值-1）
    /// </summary>
    public enum RaceType
    {
        human = 1,
        fairy = 2,
        dragon = 3,
        demon = 4,
    }

    /// <summary>
    /// 品质，与配置表 quality 一致
    /// </summary>
    public enum QualityType
    {
        N = 1,
        R = 2,
        S = 3,
        SR = 4,
        SSR = 5,
    }

    /// <summary>
    /// 红点类型
    /// </summary>
    public enum RedPointType
    {
        //兵营可解锁阵法
        barrackCanUpLv = 1,
    }

    /// <summary>
    /// 技能加成属性Id（同 PropertyDefine）
    /// </summary>
    public enum SkillValueType
    {
        //暴击率加成
        color_hit = PropertyDefine.hitAddRatio,
        //暴击伤害加成
        color_hit_hurt = PropertyDefine.hitValueAddRatio,
    }

    /// <summary>
    /// 属性单位类型
    /// </summary>
    public enum PropertyUnitType
    {
        player = 0,
        summoner = 1,
    }

    /// <summary>
    /// 装备类型，与 EquipConfig.equipType 一致
    /// </summary>
    public enum EquipTypeEnum
    {
        Clothes = 1,
        Hemet = 2,
        Ring = 3,
        Bracelet = 4,
    }
}
