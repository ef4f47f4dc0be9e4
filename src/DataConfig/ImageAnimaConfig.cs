/*
 * One row with an Id and three strings, filled by protobuf-net from tags 1 to 4; the class stores
 * the values without checking them.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class ImageAnimaConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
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
		/// 路径
		/// </summary>
		[ProtoBuf.ProtoMember(3, IsRequired = true)]
		public string animaAsset { get; set; }
		/// <summary>
		/// 头像图片
		/// </summary>
		[ProtoBuf.ProtoMember(4, IsRequired = true)]
		public string headIcon { get; set; }
	
		/// <summary>
		/// The after-deserialization hook for protobuf-net; its only step is the base EndInit.
		/// </summary>
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
