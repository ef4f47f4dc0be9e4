/*
 * One row of text entries: an Id and three strings, filled by protobuf-net from tags 1 to 4 and
 * otherwise inert.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class HelpDescConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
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
		/// 说明
		/// </summary>
		[ProtoBuf.ProtoMember(3, IsRequired = true)]
		public string desc { get; set; }
		/// <summary>
		/// 引导文本
		/// </summary>
		[ProtoBuf.ProtoMember(4, IsRequired = true)]
		public string text { get; set; }
	
		/// <summary>
		/// Called by protobuf-net after all four members are set; it only forwards to the base
		/// EndInit.
		/// </summary>
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
