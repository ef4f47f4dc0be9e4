/*
 * Loads SummonedConfig rows and serves them by Id. protobuf-net deserializes the rows into list,
 * and the ProtoAfterDeserialization hook then transfers them into dict, empties list and calls
 * EndInit. All later queries use dict. Because the constructor writes the static Instance, the
 * category built last is the one reached through Instance. Each row carries thirteen required
 * protobuf members, and one float is also shaped for BSON.
 */
using System;
using System.Collections.Generic;
using HUnityFrame;
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
namespace DataConfig
{
	[ProtoContract]
	public class SummonedConfigCategory : HUnityFrame.ProtoObject
	{
		public static SummonedConfigCategory Instance;

		[ProtoIgnore]
		[BsonIgnore]
		private Dictionary<int, SummonedConfig> dict = new Dictionary<int, SummonedConfig>();
		[BsonElement]
		[ProtoMember(1)]
		private List<SummonedConfig> list = new List<SummonedConfig>();
		public SummonedConfigCategory()
		{
			Instance = this;
		}

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach (SummonedConfig config in list)
			{
				this.dict.Add(config.Id, config);
			}
			this.list.Clear();
			this.EndInit();
		}

		public SummonedConfig Get(int id)
		{
			// For an id that is not in dict, TryGetValue returns false and sets item to null. With
			// rows 10 and 11, Get(12) reaches the throw below, while Contain(12) would simply
			// return false.
			this.dict.TryGetValue(id, out SummonedConfig item);

			if (item == null)
			{
				throw new Exception($"配置找不到，配置表名: {nameof(SummonedConfig)}，配置id: {id}");
			}

			return item;
		}
		
		public bool Contain(int id)
		{
			return this.dict.ContainsKey(id);
		}

		public Dictionary<int, SummonedConfig> GetAll()
		{
			return this.dict;
		}

		public SummonedConfig GetOne()
		{
			// The empty check returns null instead of letting MoveNext fail quietly and Current
			// yield a default.
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}

			var enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}

	[ProtoContract]
	public class SummonedConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		[ProtoMember(1, IsRequired  = true)]
		public int Id { get; set; }
		[ProtoMember(2, IsRequired  = true)]
		public string name { get; set; }
		[ProtoMember(3, IsRequired  = true)]
		public int quality { get; set; }
		[ProtoMember(4, IsRequired  = true)]
		public int raceType { get; set; }
		[ProtoMember(5, IsRequired  = true)]
		public int attackType { get; set; }
		[ProtoMember(6, IsRequired  = true)]
		public int nearOrfarType { get; set; }
		[ProtoMember(7, IsRequired  = true)]
		public int attackCount { get; set; }
		[ProtoMember(8, IsRequired  = true)]
		public int attackRatio { get; set; }
		[ProtoMember(9, IsRequired  = true)]
		public string propertys { get; set; }
		/// <summary>
		/// Written to BSON as a double and narrowed back to float on read. AllowTruncation keeps a
		/// value such as 0.3 from failing that narrowing.
		/// </summary>
		[ProtoMember(10, IsRequired  = true)]
		[BsonRepresentation(MongoDB.Bson.BsonType.Double,AllowTruncation = true)]
		public float hurtTime { get; set; }
		/// <summary>
		/// A single int here, unlike the int[] member of the same name in PlayerConfig.
		/// </summary>
		[ProtoMember(11, IsRequired  = true)]
		public int bulletEffectId { get; set; }
		[ProtoMember(12, IsRequired  = true)]
		public int animaAssetId { get; set; }
		[ProtoMember(13, IsRequired  = true)]
		public string fettersDesc { get; set; }
			[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
