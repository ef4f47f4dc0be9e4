/*
 * Indexes ShopAdSoulConfig rows by Id. Reading the category through protobuf-net fills list and
 * then runs AfterDeserialization, which builds dict, clears list and calls EndInit. The query
 * methods work only on dict. Each constructor call replaces the static Instance.
 */
using System;
using System.Collections.Generic;
using HUnityFrame;
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
namespace DataConfig
{
	[ProtoContract]
	public class ShopAdSoulConfigCategory : HUnityFrame.ProtoObject
	{
		public static ShopAdSoulConfigCategory Instance;

		[ProtoIgnore]
		[BsonIgnore]
		private Dictionary<int, ShopAdSoulConfig> dict = new Dictionary<int, ShopAdSoulConfig>();
		[BsonElement]
		[ProtoMember(1)]
		private List<ShopAdSoulConfig> list = new List<ShopAdSoulConfig>();
		public ShopAdSoulConfigCategory()
		{
			Instance = this;
		}

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			// Rows are indexed in list order. If an Id such as 2 appears twice, Add throws,
			// leaving dict partly filled and list not cleared.
			foreach (ShopAdSoulConfig config in list)
			{
				this.dict.Add(config.Id, config);
			}
			this.list.Clear();
			this.EndInit();
		}

		public ShopAdSoulConfig Get(int id)
		{
			this.dict.TryGetValue(id, out ShopAdSoulConfig item);

			if (item == null)
			{
				throw new Exception($"配置找不到，配置表名: {nameof(ShopAdSoulConfig)}，配置id: {id}");
			}

			return item;
		}
		
		public bool Contain(int id)
		{
			return this.dict.ContainsKey(id);
		}

		public Dictionary<int, ShopAdSoulConfig> GetAll()
		{
			return this.dict;
		}

		public ShopAdSoulConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}

			var enumerator = this.dict.Values.GetEnumerator();
			// MoveNext's result is not checked because the count test above guarantees at least
			// one value.
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}

	[ProtoContract]
	public class ShopAdSoulConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		[ProtoMember(1, IsRequired  = true)]
		public int Id { get; set; }
		[ProtoMember(2, IsRequired  = true)]
		public int[] summonerIds { get; set; }
		[ProtoMember(3, IsRequired  = true)]
		public int starLv { get; set; }
		[ProtoMember(4, IsRequired  = true)]
		public int money { get; set; }
			[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
