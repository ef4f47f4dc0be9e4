namespace DataConfig
{
	/// <summary>
	/// One bond entry. Every member is marked required for protobuf-net.
	/// </summary>
	[ProtoBuf.ProtoContract()]
	public class FettersConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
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
		/// 效果描述
		/// </summary>
		[ProtoBuf.ProtoMember(3, IsRequired = true)]
		public string effectDesc { get; set; }
		/// <summary>
		/// 羁绊介绍
		/// </summary>
		[ProtoBuf.ProtoMember(4, IsRequired = true)]
		public string desc { get; set; }
		/// <summary>
		/// 解锁id2释义(某个宠物ids)
		/// </summary>
		[ProtoBuf.ProtoMember(5, IsRequired = true)]
		public int[] lockIds { get; set; }
		/// <summary>
		/// 职业类型(6是人类 7是妖精 8是龙 9是魔族)
		/// </summary>
		[ProtoBuf.ProtoMember(6, IsRequired = true)]
		public int[] races { get; set; }
		/// <summary>
		/// 星级(123星)
		/// </summary>
		[ProtoBuf.ProtoMember(7, IsRequired = true)]
		public int[] stars { get; set; }
		/// <summary>
		/// buff作用对象(0己方宠物1地方宠物)
		/// </summary>
		[ProtoBuf.ProtoMember(8, IsRequired = true)]
		public int effectTarget { get; set; }
		/// <summary>
		/// buff类型1属性buff2释义
		/// </summary>
		[ProtoBuf.ProtoMember(9, IsRequired = true)]
		public int buffEffectType { get; set; }
		[ProtoBuf.ProtoMember(10, IsRequired = true)]
		public string property { get; set; }
	
		/// <summary>
		/// Lets the base class finish setting up once the fields are filled.
		/// </summary>
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
