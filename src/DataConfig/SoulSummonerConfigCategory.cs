/*
 * Holds SoulSummonerConfig rows, read by protobuf-net into list and indexed by Id in dict when
 * AfterDeserialization runs. Get throws on an unknown id, while Contain only reports whether the
 * id is present. GetAll hands out dict itself, and GetOne picks one entry or returns null. The
 * static Instance points at the newest category constructed.
 */
using System;
using System.Collections.Generic;
using HUnityFrame;
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
namespace DataConfig
{
	[ProtoContract]
	public class SoulSummonerConfigCategory : HUnityFrame.ProtoObject
	{
		public static SoulSummonerConfigCategory Instance;

		[ProtoIgnore]
		[BsonIgnore]
		private Dictionary<int, SoulSummonerConfig> dict = new Dictionary<int, SoulSummonerConfig>();
		[BsonElement]
		[ProtoMember(1)]
		private List<SoulSummonerConfig> list = new List<SoulSummonerConfig>();
		public SoulSummonerConfigCategory()
		{
			// Runs for every instance, including one protobuf-net creates while reading. Loading a
			// second copy therefore replaces Instance even if the first is still referenced
			// elsewhere.
			Instance = this;
		}

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach (SoulSummonerConfig config in list)
			{
				this.dict.Add(config.Id, config);
			}
			this.list.Clear();
			this.EndInit();
		}

		public SoulSummonerConfig Get(int id)
		{
			this.dict.TryGetValue(id, out SoulSummonerConfig item);

			if (item == null)
			{
				throw new Exception($"配置找不到，配置表名: {nameof(SoulSummonerConfig)}，配置id: {id}");
			}

			return item;
		}
		
		public bool Contain(int id)
		{
			return this.dict.ContainsKey(id);
		}

		public Dictionary<int, SoulSummonerConfig> GetAll()
		{
			return this.dict;
		}

		public SoulSummonerConfig GetOne()
		{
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
	public class SoulSummonerConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		[ProtoMember(1, IsRequired  = true)]
		public int Id { get; set; }
		[ProtoMember(2, IsRequired  = true)]
		public int costType { get; set; }
		[ProtoMember(3, IsRequired  = true)]
		public int costNum { get; set; }
		/// <summary>
		/// Kept as a BSON double with truncation allowed, so a stored value more precise than a
		/// float can hold is narrowed instead of rejected.
		/// </summary>
		[ProtoMember(4, IsRequired  = true)]
		[BsonRepresentation(MongoDB.Bson.BsonType.Double,AllowTruncation = true)]
		public float cd { get; set; }
		[ProtoMember(5, IsRequired  = true)]
		public int dayCount { get; set; }
		[ProtoMember(6, IsRequired  = true)]
		public int[] summonedIds { get; set; }
			[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
