/*
 * One row pairing an Id with one string, read by protobuf-net from tags 1 and 2; after loading it
 * only calls EndInit.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class NumberUnitConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		/// <summary>
		/// id
		/// </summary>
		[ProtoBuf.ProtoMember(1, IsRequired = true)]
		public int Id { get; set; }
		/// <summary>
		/// 数值单位
		/// </summary>
		[ProtoBuf.ProtoMember(2, IsRequired = true)]
		public string name { get; set; }
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
