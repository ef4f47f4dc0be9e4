/*
 * Integer property ids in two bands: 1 to 3 for point values and 100 to 105 for point bonuses.
 * Each id must stay unique.
 */
namespace HotfixScript
{
    public class PropertyDefine
    {
        //洗点
        public const int hitRatio = 1;
        public const int hitValueRatio = 2;
        public const int attackSpeed = 3;


        //洗点加成
        public const int physicsAddRatio = 100;
        public const int magicAddRatio = 101;
        public const int nearAddRatio = 102;
        public const int farAddRatio = 103;
        public const int hitAddRatio = 104;
        public const int hitValueAddRatio = 105;
    }
}
