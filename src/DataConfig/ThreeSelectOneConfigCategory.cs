/*
 * Indexes ThreeSelectOneConfig rows by Id. protobuf-net fills list, and AfterDeserialization moves
 * the rows into dict, clears list and calls EndInit. Lookups then use dict only. Every
 * construction reassigns the static Instance to the new category.
 */
using System;
using System.Collections.Generic;
using HUnityFrame;
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
namespace DataConfig
{
	[ProtoContract]
	public class ThreeSelectOneConfigCategory : HUnityFrame.ProtoObject
	{
		public static ThreeSelectOneConfigCategory Instance;

		[ProtoIgnore]
		[BsonIgnore]
		private Dictionary<int, ThreeSelectOneConfig> dict = new Dictionary<int, ThreeSelectOneConfig>();
		[BsonElement]
		[ProtoMember(1)]
		private List<ThreeSelectOneConfig> list = new List<ThreeSelectOneConfig>();
		public ThreeSelectOneConfigCategory()
		{
			Instance = this;
		}

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			// With rows whose Ids are 1 and 3, dict ends up holding keys 1 and 3, so Contain(2)
			// returns false and Get(2) throws.
			foreach (ThreeSelectOneConfig config in list)
			{
				this.dict.Add(config.Id, config);
			}
			this.list.Clear();
			this.EndInit();
		}

		public ThreeSelectOneConfig Get(int id)
		{
			this.dict.TryGetValue(id, out ThreeSelectOneConfig item);

			if (item == null)
			{
				throw new Exception($"配置找不到，配置表名: {nameof(ThreeSelectOneConfig)}，配置id: {id}");
			}

			return item;
		}
		
		public bool Contain(int id)
		{
			return this.dict.ContainsKey(id);
		}

		public Dictionary<int, ThreeSelectOneConfig> GetAll()
		{
			// Hands back the dictionary itself, so changes made through it show up in later Get
			// and Contain calls.
			return this.dict;
		}

		public ThreeSelectOneConfig GetOne()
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
	public class ThreeSelectOneConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		[ProtoMember(1, IsRequired  = true)]
		public int Id { get; set; }
		[ProtoMember(2, IsRequired  = true)]
		public int[] summonerIds { get; set; }
			[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
