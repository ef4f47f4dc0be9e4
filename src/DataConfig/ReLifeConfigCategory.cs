/*
 * Keeps ReLifeConfig rows. protobuf-net reads them into list as field 1, then AfterDeserialization
 * indexes them by Id into dict and empties list. Get, Contain, GetAll and GetOne all read dict.
 * Each row also calls its own EndInit once its members are read.
 */
using System;
using System.Collections.Generic;
using HUnityFrame;
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
namespace DataConfig
{
	[ProtoContract]
	public class ReLifeConfigCategory : HUnityFrame.ProtoObject
	{
		public static ReLifeConfigCategory Instance;

		[ProtoIgnore]
		[BsonIgnore]
		private Dictionary<int, ReLifeConfig> dict = new Dictionary<int, ReLifeConfig>();
		[BsonElement]
		[ProtoMember(1)]
		private List<ReLifeConfig> list = new List<ReLifeConfig>();
		public ReLifeConfigCategory()
		{
			Instance = this;
		}

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach (ReLifeConfig config in list)
			{
				this.dict.Add(config.Id, config);
			}
			// The list is emptied once it has been copied, so after loading the rows live only in
			// dict.
			this.list.Clear();
			this.EndInit();
		}

		public ReLifeConfig Get(int id)
		{
			this.dict.TryGetValue(id, out ReLifeConfig item);

			if (item == null)
			{
				throw new Exception($"配置找不到，配置表名: {nameof(ReLifeConfig)}，配置id: {id}");
			}

			return item;
		}
		
		public bool Contain(int id)
		{
			return this.dict.ContainsKey(id);
		}

		public Dictionary<int, ReLifeConfig> GetAll()
		{
			// Returns the live dictionary rather than a copy, so a caller that adds or removes
			// entries changes what Get and Contain see.
			return this.dict;
		}

		public ReLifeConfig GetOne()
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
	public class ReLifeConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		[ProtoMember(1, IsRequired  = true)]
		public int Id { get; set; }
		[ProtoMember(2, IsRequired  = true)]
		public int[] playerLevelRect { get; set; }
		[ProtoMember(3, IsRequired  = true)]
		public int soulBase { get; set; }
		[ProtoMember(4, IsRequired  = true)]
		public int levelDon { get; set; }
			[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
