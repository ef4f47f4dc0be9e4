namespace DataConfig
{
	/// <summary>
	/// One monster definition.
	/// </summary>
	[ProtoBuf.ProtoContract()]
	public class MonsterConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		/// <summary>
		/// id
		/// </summary>
		[ProtoBuf.ProtoMember(1, IsRequired = true)]
		public int Id { get; set; }
		/// <summary>
		/// 名称
		/// </summary>
		[ProtoBuf.ProtoMember(2, IsRequired = true)]
		public string name { get; set; }
		/// <summary>
		/// 模型缩放 (最大1 最小 0.1)
		/// </summary>
		[ProtoBuf.ProtoMember(3, IsRequired = true)]
		[MongoDB.Bson.Serialization.Attributes.BsonRepresentation(MongoDB.Bson.BsonType.Double, AllowTruncation = true)]
		public float scale { get; set; }
		/// <summary>
		/// 动画资源id
		/// </summary>
		[ProtoBuf.ProtoMember(4, IsRequired = true)]
		public int animaAssetId { get; set; }
		/// <summary>
		/// 种族描述
		/// </summary>
		[ProtoBuf.ProtoMember(5, IsRequired = true)]
		public string raceDesc { get; set; }
		/// <summary>
		/// 说明描述
		/// </summary>
		[ProtoBuf.ProtoMember(6, IsRequired = true)]
		public string desc { get; set; }
		/// <summary>
		/// 物理防御
		/// </summary>
		[ProtoBuf.ProtoMember(7, IsRequired = true)]
		public int phyDEF { get; set; }
		/// <summary>
		/// 法术防御
		/// </summary>
		[ProtoBuf.ProtoMember(8, IsRequired = true)]
		public int magicDEF { get; set; }
		/// <summary>
		/// 近战防御
		/// </summary>
		[ProtoBuf.ProtoMember(9, IsRequired = true)]
		public int nearDEF { get; set; }
		/// <summary>
		/// 远程防御
		/// </summary>
		[ProtoBuf.ProtoMember(10, IsRequired = true)]
		public int farDEF { get; set; }
	
		/// <summary>
		/// Base initialization after loading.
		/// </summary>
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
