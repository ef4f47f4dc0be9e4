namespace DataConfig
{
	/// <summary>
	/// One equipment item; equipType picks its tab in Main_EquipView.
	/// </summary>
	[ProtoBuf.ProtoContract()]
	public class EquipConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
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
		/// 描述
		/// </summary>
		[ProtoBuf.ProtoMember(3, IsRequired = true)]
		public string desc { get; set; }
		/// <summary>
		/// 图标(Atlas_Equip)
		/// </summary>
		[ProtoBuf.ProtoMember(4, IsRequired = true)]
		public string icon { get; set; }
		/// <summary>
		/// 装备类型(EquipTypeEnum)
		/// </summary>
		[ProtoBuf.ProtoMember(5, IsRequired = true)]
		public int equipType { get; set; }
	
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
