/*
 * A row holding only its Id; after protobuf fills it, AfterDeserialization forwards to the base
 * EndInit.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class FixedSummonerConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		/// <summary>
		/// id
		/// </summary>
		[ProtoBuf.ProtoMember(1, IsRequired = true)]
		public int Id { get; set; }
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
