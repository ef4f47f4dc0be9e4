namespace DataConfig
{
	/// <summary>
	/// A hero shot effect: the animation played when it is fired.
	/// </summary>
	[ProtoBuf.ProtoContract()]
	public class BulletEffectConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		/// <summary>
		/// id
		/// </summary>
		[ProtoBuf.ProtoMember(1, IsRequired = true)]
		public int Id { get; set; }
		/// <summary>
		/// 动画名
		/// </summary>
		[ProtoBuf.ProtoMember(2, IsRequired = true)]
		public string animaName { get; set; }
	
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
