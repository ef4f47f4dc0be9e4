/*
 * Holds one row of a configuration table that protobuf-net fills from tags 1 to 10. The class has
 * no logic: rows are found through FormatConfigCategory, and once protobuf has filled a row it
 * only hands off to the base EndInit.
 */
namespace DataConfig
{
	/// <summary>
	/// Protobuf matches tag numbers, not property names, so changing a tag stops old data from
	/// loading into that member.
	/// </summary>
	[ProtoBuf.ProtoContract()]
	public class FormatConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		/// <summary>
		/// id
		/// </summary>
		[ProtoBuf.ProtoMember(1, IsRequired = true)]
		public int Id { get; set; }
		/// <summary>
		/// 位置
		/// </summary>
		[ProtoBuf.ProtoMember(2, IsRequired = true)]
		public string position { get; set; }
		/// <summary>
		/// 名称
		/// </summary>
		[ProtoBuf.ProtoMember(3, IsRequired = true)]
		public string name { get; set; }
		/// <summary>
		/// 解锁等级
		/// </summary>
		[ProtoBuf.ProtoMember(4, IsRequired = true)]
		public int unLockLevel { get; set; }
		/// <summary>
		/// 升级花费的类型
		/// </summary>
		[ProtoBuf.ProtoMember(5, IsRequired = true)]
		public int upLevelCostUnitType { get; set; }
		/// <summary>
		/// 升级花费数值，每一级消耗数值
		/// </summary>
		[ProtoBuf.ProtoMember(6, IsRequired = true)]
		public int[] upLevelCostValue { get; set; }
		/// <summary>
		/// 花费第一次*House基表值（最大1000000,最小0）
		/// </summary>
		[ProtoBuf.ProtoMember(7, IsRequired = true)]
		public int[] addCostRatio { get; set; }
		/// <summary>
		/// 属性类型：1：攻击力，2：生命值，3：物理防御，4：法术防御，5：近战防御，6：远程防御，7：暴击率，8：暴击伤害，9：抗暴击率
		/// </summary>
		[ProtoBuf.ProtoMember(8, IsRequired = true)]
		public int attackUnitType { get; set; }
		/// <summary>
		/// 加成属性组（参考附表2）默认基础攻防属性
		/// </summary>
		[ProtoBuf.ProtoMember(9, IsRequired = true)]
		public int[] attackValue { get; set; }
		/// <summary>
		/// 加成比例，根据属性类型不同，有相应的加成比例
		/// </summary>
		[ProtoBuf.ProtoMember(10, IsRequired = true)]
		public int[] addAttackRatio { get; set; }
	
		/// <summary>
		/// Runs once protobuf has set every member; nothing here reads the arrays, so their lengths
		/// are not checked against each other.
		/// </summary>
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
