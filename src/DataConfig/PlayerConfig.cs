/*
 * Describes one player row as a protobuf-net contract with fifteen numbered members. Once
 * protobuf-net has filled them, the AfterDeserialization hook calls EndInit. The two float members
 * are also marked for storage as BSON doubles.
 */
using System;
using HUnityFrame;
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
namespace DataConfig
{
	[ProtoContract]
	public class PlayerConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		/// <summary>
		/// Each tag number is the member's identity in the binary data, so renumbering or reusing a
		/// tag stops earlier data from reading back correctly. IsRequired makes protobuf-net write
		/// the value even when it is the default, such as 0.
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public int Id { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public string name { get; set; }

		[ProtoMember(3, IsRequired = true)]
		public int animaAssetId { get; set; }

		[ProtoMember(4, IsRequired = true)]
		[BsonRepresentation(MongoDB.Bson.BsonType.Double,AllowTruncation = true)]
		public float attackSpeed { get; set; }

		[ProtoMember(5, IsRequired = true)]
		[BsonRepresentation(MongoDB.Bson.BsonType.Double,AllowTruncation = true)]
		public float hurtTime { get; set; }

		[ProtoMember(6, IsRequired = true)]
		public int[] bulletEffectId { get; set; }

		[ProtoMember(7, IsRequired = true)]
		public int hitRatio { get; set; }

		[ProtoMember(8, IsRequired = true)]
		public int hitValueRatio { get; set; }

		[ProtoMember(9, IsRequired = true)]
		public int attackCount { get; set; }

		[ProtoMember(10, IsRequired = true)]
		public int attackUnitType { get; set; }

		[ProtoMember(11, IsRequired = true)]
		public int[] attackValue { get; set; }

		[ProtoMember(12, IsRequired = true)]
		public int[] attackAddRatio { get; set; }

		[ProtoMember(13, IsRequired = true)]
		public int upLevelCostUnitType { get; set; }

		[ProtoMember(14, IsRequired = true)]
		public int[] upLevelCostValue { get; set; }

		[ProtoMember(15, IsRequired = true)]
		public int[] upLevelCostRatio { get; set; }

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
