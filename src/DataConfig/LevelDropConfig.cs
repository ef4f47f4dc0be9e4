namespace DataConfig
{
	/// <summary>
	/// One weighted drop option.
	/// </summary>
	[ProtoBuf.ProtoContract()]
	public class LevelDropConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		/// <summary>
		/// id
		/// </summary>
		[ProtoBuf.ProtoMember(1, IsRequired = true)]
		public int Id { get; set; }
		/// <summary>
		/// 等级差区间
		/// </summary>
		[ProtoBuf.ProtoMember(2, IsRequired = true)]
		public int[] clampLevel { get; set; }
		/// <summary>
		/// 等级差系数
		/// </summary>
		[ProtoBuf.ProtoMember(3, IsRequired = true)]
		public int levelDeno { get; set; }
		/// <summary>
		/// 权重
		/// </summary>
		[ProtoBuf.ProtoMember(4, IsRequired = true)]
		public int weight { get; set; }
		/// <summary>
		/// 掉落类型（1金币 2药剂 3装备 4随机卡池 5指定卡池
		/// </summary>
		[ProtoBuf.ProtoMember(5, IsRequired = true)]
		public int dropType { get; set; }
		/// <summary>
		/// 具体数值(药剂：药剂等级，卡池：卡池id列表）
		/// </summary>
		[ProtoBuf.ProtoMember(6, IsRequired = true)]
		public int[] dropValue { get; set; }
	
		/// <summary>
		/// Completes base initialization.
		/// </summary>
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
