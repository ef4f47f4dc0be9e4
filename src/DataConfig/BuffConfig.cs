namespace DataConfig
{
	/// <summary>
	/// A buff applied by skills; each stack adds property once.
	/// </summary>
	[ProtoBuf.ProtoContract()]
	public class BuffConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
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
		/// buff类型(1属性buff 2boss关卡偏移)
		/// </summary>
		[ProtoBuf.ProtoMember(3, IsRequired = true)]
		public int buffEffectType { get; set; }
		/// <summary>
		/// 属性"id=值,..."；boss关卡偏移时为整数
		/// </summary>
		[ProtoBuf.ProtoMember(4, IsRequired = true)]
		public string property { get; set; }
		/// <summary>
		/// 最大层数
		/// </summary>
		[ProtoBuf.ProtoMember(5, IsRequired = true)]
		public int maxLayer { get; set; }
		/// <summary>
		/// 持续时间(秒)，-1为永久
		/// </summary>
		[ProtoBuf.ProtoMember(6, IsRequired = true)]
		public int lifeTime { get; set; }
		/// <summary>
		/// 作用对象(1主角和召唤师 2主角 其他召唤师)
		/// </summary>
		[ProtoBuf.ProtoMember(7, IsRequired = true)]
		public int effectTarget { get; set; }
	
		/// <summary>
		/// Lets the base class finish once the fields are filled.
		/// </summary>
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
