/*
 * Indexes TreasureConfig rows by Id. protobuf-net reads the rows into list, and
 * AfterDeserialization copies them into dict, clears list and calls EndInit. Get, Contain, GetAll
 * and GetOne read dict. Each constructor call points the static Instance at the new category.
 */
using System;
using System.Collections.Generic;
using HUnityFrame;
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
namespace DataConfig
{
	[ProtoContract]
	public class TreasureConfigCategory : HUnityFrame.ProtoObject
	{
		public static TreasureConfigCategory Instance;

		[ProtoIgnore]
		[BsonIgnore]
		private Dictionary<int, TreasureConfig> dict = new Dictionary<int, TreasureConfig>();
		[BsonElement]
		[ProtoMember(1)]
		private List<TreasureConfig> list = new List<TreasureConfig>();
		public TreasureConfigCategory()
		{
			Instance = this;
		}

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach (TreasureConfig config in list)
			{
				// A repeated Id makes Add throw, which ends the load at that row.
				this.dict.Add(config.Id, config);
			}
			this.list.Clear();
			this.EndInit();
		}

		public TreasureConfig Get(int id)
		{
			this.dict.TryGetValue(id, out TreasureConfig item);

			if (item == null)
			{
				throw new Exception($"配置找不到，配置表名: {nameof(TreasureConfig)}，配置id: {id}");
			}

			return item;
		}
		
		public bool Contain(int id)
		{
			return this.dict.ContainsKey(id);
		}

		public Dictionary<int, TreasureConfig> GetAll()
		{
			return this.dict;
		}

		public TreasureConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}

			// The count check above ensures MoveNext succeeds, so Current is a real row. Which row
			// that is depends on dictionary enumeration order, not on Id.
			var enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
}
