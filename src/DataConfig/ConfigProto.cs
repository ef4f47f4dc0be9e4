/*
 * Protobuf contracts for config rows and one lookup table. Each row type is filled member by
 * member from its tagged properties and then calls EndInit. The category loads its rows into a
 * list, moves them into a dictionary keyed by Id once loading ends, and serves lookups from that
 * dictionary through a static Instance.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
using HUnityFrame;
using HUnityFrame.Runtime;
namespace DataConfig
{
	/// <summary>
	/// The numbers in ProtoMember are wire tags, so a tag must keep its member once data has been
	/// written. IsRequired makes protobuf-net write the member even when it holds its default
	/// value.
	/// </summary>
	[ProtoContract]
	public class TreasureConfig: HUnityFrame.ProtoObject, IConfig
	{
        [ProtoMember(1, IsRequired = true)]

		public int Id { get; set; }
        [ProtoMember(2, IsRequired = true)]

		public string name { get; set; }
        [ProtoMember(3, IsRequired = true)]

		public string icon { get; set; }
        [ProtoMember(4, IsRequired = true)]

		public int weight { get; set; }
        [ProtoMember(5, IsRequired = true)]

		public int quality { get; set; }
        [ProtoMember(6, IsRequired = true)]

		public int nextLvCost { get; set; }
        [ProtoMember(7, IsRequired = true)]

		public int nextLvId { get; set; }
        [ProtoMember(8, IsRequired = true)]

		public int effectTarget { get; set; }
        [ProtoMember(9, IsRequired = true)]

		public string property1 { get; set; }
        [ProtoMember(10, IsRequired = true)]

		public string desc1 { get; set; }
        [ProtoMember(11, IsRequired = true)]

		public string property2 { get; set; }
        [ProtoMember(12, IsRequired = true)]

		public string desc2 { get; set; }
        [ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
namespace DataConfig
{
	[ProtoContract]
	public class TreasureFindCostConfigCategory : HUnityFrame.ProtoObject
	{
		/// <summary>
		/// Set by the constructor, so it points at the most recently constructed category,
		/// including one built by the deserializer.
		/// </summary>
		public static TreasureFindCostConfigCategory Instance;
		
		[ProtoIgnore]
		[BsonIgnore]
		private Dictionary<int, TreasureFindCostConfig> dict = new Dictionary<int, TreasureFindCostConfig>();
		[BsonElement]
		[ProtoMember(1)]
		private List<TreasureFindCostConfig> list = new List<TreasureFindCostConfig>();
		
		public TreasureFindCostConfigCategory()
		{
			Instance = this;
		}

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			// Dictionary.Add throws on a repeated Id, so two rows with the same Id make loading
			// fail.
			foreach (TreasureFindCostConfig config in list)
			{
				this.dict.Add(config.Id, config);
			}

			// From here on the rows live only in dict, and list stays empty.
			this.list.Clear();

			this.EndInit();
		}
		
		/// <summary>
		/// Throws rather than returning null when the id is absent; call Contain first where a
		/// missing row is expected.
		/// </summary>
		public TreasureFindCostConfig Get(int id)
		{
			TreasureFindCostConfig item;
			
			this.dict.TryGetValue(id, out item);

			if (item == null)
			{
				throw new Exception($"配置找不到，配置表名: {"TreasureFindCostConfig"}，配置id: {id}");
			}

			return item;
		}
		
		public bool Contain(int id)
		{
			return dict.ContainsKey(id);
		}
		
		/// <summary>
		/// Returns the category's own dictionary, not a copy, so changes made through it affect
		/// every later lookup.
		/// </summary>
		public Dictionary<int, TreasureFindCostConfig> GetAll()
		{
			return dict;
		}
		
		/// <summary>
		/// Returns the first row in the dictionary's enumeration order, which follows no key order,
		/// or null when there are no rows.
		/// </summary>
		public TreasureFindCostConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}

			using (Dictionary<int, TreasureFindCostConfig>.Enumerator enumerator = this.dict.GetEnumerator())
			{
				if (enumerator.MoveNext())
				{
					return enumerator.Current.Value;
				}
			}
			return null;
		}
	}
}

namespace DataConfig
{
    [ProtoContract]
    public class TreasureFindCostConfig: HUnityFrame.ProtoObject, IConfig
    {
        [ProtoMember(1, IsRequired = true)]

        public int Id { get; set; }
        [ProtoMember(2, IsRequired = true)]

        public int costSoul { get; set; }
        [ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
namespace DataConfig
{
	[ProtoContract]
	public class UIConfig: HUnityFrame.ProtoObject, IConfig
	{
        [ProtoMember(1, IsRequired = true)]

		public int Id { get; set; }
        [ProtoMember(2, IsRequired = true)]

		public string name { get; set; }
        [ProtoMember(3, IsRequired = true)]

		public string className { get; set; }
        [ProtoMember(4, IsRequired = true)]

		public string resAsset { get; set; }
        [ProtoMember(5, IsRequired = true)]

		public int layer { get; set; }
        [ProtoMember(6, IsRequired = true)]

		public int isForceTop { get; set; }
        [ProtoMember(7, IsRequired = true)]

		public int isNotAutoTop { get; set; }
        [ProtoMember(8, IsRequired = true)]

		public int[] groupIds { get; set; }
        [ProtoMember(9, IsRequired = true)]

		public int cacheMilliTime { get; set; }
        [ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
