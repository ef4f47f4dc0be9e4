/*
 * Stores ShopAdChestConfig rows and looks them up by Id. protobuf-net reads the rows into list.
 * AfterDeserialization then moves them into dict and calls EndInit, after which list is empty. The
 * constructor assigns the static Instance, so the most recently constructed category is the shared
 * one.
 */
using System;
using System.Collections.Generic;
using HUnityFrame;
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
namespace DataConfig
{
	[ProtoContract]
	public class ShopAdChestConfigCategory : HUnityFrame.ProtoObject
	{
		public static ShopAdChestConfigCategory Instance;

		/// <summary>
		/// Skipped by both protobuf-net and BSON. It is rebuilt from list in AfterDeserialization
		/// and stays empty until that hook runs.
		/// </summary>
		[ProtoIgnore]
		[BsonIgnore]
		private Dictionary<int, ShopAdChestConfig> dict = new Dictionary<int, ShopAdChestConfig>();
		/// <summary>
		/// The only serialized member: protobuf field 1, and a BSON element even though it is
		/// private.
		/// </summary>
		[BsonElement]
		[ProtoMember(1)]
		private List<ShopAdChestConfig> list = new List<ShopAdChestConfig>();
		public ShopAdChestConfigCategory()
		{
			Instance = this;
		}

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach (ShopAdChestConfig config in list)
			{
				this.dict.Add(config.Id, config);
			}
			this.list.Clear();
			this.EndInit();
		}

		public ShopAdChestConfig Get(int id)
		{
			// A missing id leaves item null, which turns into the exception below rather than a
			// null return.
			this.dict.TryGetValue(id, out ShopAdChestConfig item);

			if (item == null)
			{
				throw new Exception($"配置找不到，配置表名: {nameof(ShopAdChestConfig)}，配置id: {id}");
			}

			return item;
		}
		
		public bool Contain(int id)
		{
			return this.dict.ContainsKey(id);
		}

		public Dictionary<int, ShopAdChestConfig> GetAll()
		{
			return this.dict;
		}

		public ShopAdChestConfig GetOne()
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
	public class ShopAdChestConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		[ProtoMember(1, IsRequired  = true)]
		public int Id { get; set; }
		[ProtoMember(2, IsRequired  = true)]
		public int cdMin { get; set; }
		[ProtoMember(3, IsRequired  = true)]
		public int awardMoney { get; set; }
		[ProtoMember(4, IsRequired  = true)]
		public int goldRatio { get; set; }
		[ProtoMember(5, IsRequired  = true)]
		public int soulNum { get; set; }
		[ProtoMember(6, IsRequired  = true)]
		public int summonerNum { get; set; }
		[ProtoMember(7, IsRequired  = true)]
		public string adSlotId { get; set; }
			[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
