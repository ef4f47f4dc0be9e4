/*
 * One row of a table pairing an Id with a single string that nothing here parses, filled by
 * protobuf-net.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class GameConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		/// <summary>
		/// id
		/// </summary>
		[ProtoBuf.ProtoMember(1, IsRequired = true)]
		public int Id { get; set; }
		[ProtoBuf.ProtoMember(2, IsRequired = true)]
		public string pamas { get; set; }
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
