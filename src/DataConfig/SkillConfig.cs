/*
 * Describes one skill row as a protobuf-net contract with thirteen numbered members, all marked
 * IsRequired so that default values are still written. After protobuf-net fills them,
 * AfterDeserialization calls EndInit.
 */
using HUnityFrame;
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
namespace DataConfig
{
	[ProtoContract]
	public class SkillConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		/// <summary>
		/// Tags 1 to 13 are each member's identity on the wire, so a new member needs a fresh,
		/// unused tag rather than a reused one.
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public int Id { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public int nextLevelId { get; set; }

		[ProtoMember(3, IsRequired = true)]
		public string name { get; set; }

		[ProtoMember(4, IsRequired = true)]
		public string desc { get; set; }

		[ProtoMember(5, IsRequired = true)]
		public string icon { get; set; }

		[ProtoMember(6, IsRequired = true)]
		public int unLockLevel { get; set; }

		[ProtoMember(7, IsRequired = true)]
		public int upLevelCostUnitType { get; set; }

		[ProtoMember(8, IsRequired = true)]
		public int[] upLevelCostValue { get; set; }

		[ProtoMember(9, IsRequired = true)]
		public int effectType { get; set; }

		[ProtoMember(10, IsRequired = true)]
		public int[] effectPamas { get; set; }

		[ProtoMember(11, IsRequired = true)]
		public int attackType { get; set; }

		[ProtoMember(12, IsRequired = true)]
		public int[] buffId { get; set; }

		[ProtoMember(13, IsRequired = true)]
		public int cd { get; set; }

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
