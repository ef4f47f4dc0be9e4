/*
 * One row of a table filled by protobuf-net from tags 1 to 8; it holds ints and int arrays and
 * computes nothing from them.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class LevelConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		/// <summary>
		/// id
		/// </summary>
		[ProtoBuf.ProtoMember(1, IsRequired = true)]
		public int Id { get; set; }
		/// <summary>
		/// 关卡区间是以10为单位，包含关卡1-10
		/// </summary>
		[ProtoBuf.ProtoMember(2, IsRequired = true)]
		public int levelRect { get; set; }
		/// <summary>
		/// 血量继承比率(‱)
		/// </summary>
		[ProtoBuf.ProtoMember(3, IsRequired = true)]
		public int inheritHpRatio { get; set; }
		/// <summary>
		/// 血量继承异常值之后的比率(‱)
		/// </summary>
		[ProtoBuf.ProtoMember(4, IsRequired = true)]
		public int[] upHpRatios { get; set; }
		/// <summary>
		/// 当前关卡的怪物id
		/// </summary>
		[ProtoBuf.ProtoMember(5, IsRequired = true)]
		public int[] monsterIds { get; set; }
		/// <summary>
		/// 当前关卡的怪物数量(最大值,最小值)
		/// </summary>
		[ProtoBuf.ProtoMember(6, IsRequired = true)]
		public int[] countRect { get; set; }
		/// <summary>
		/// 金币继承比率(‱)
		/// </summary>
		[ProtoBuf.ProtoMember(7, IsRequired = true)]
		public int inheritGoldRatioo { get; set; }
		/// <summary>
		/// Protobuf binds this array by tag 8, so that tag must stay fixed for stored data to keep
		/// loading here.
		/// </summary>
		[ProtoBuf.ProtoMember(8, IsRequired = true)]
		public int[] upGoldRatios { get; set; }
	
		/// <summary>
		/// Runs after protobuf has set all eight members; nothing here checks the array lengths.
		/// </summary>
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
