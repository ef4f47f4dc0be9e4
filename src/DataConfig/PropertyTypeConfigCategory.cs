/*
 * Holds PropertyTypeConfig rows. protobuf-net reads the rows into the private list as field 1, and
 * AfterDeserialization copies them into a dictionary keyed by Id. Get, Contain, GetAll and GetOne
 * read only that dictionary. The constructor publishes each new instance through the static
 * Instance, so callers reach whichever category was built last.
 */
using System;
using System.Collections.Generic;
using HUnityFrame;
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
namespace DataConfig
{
	[ProtoContract]
	public class PropertyTypeConfigCategory : HUnityFrame.ProtoObject
	{
		public static PropertyTypeConfigCategory Instance;

		[ProtoIgnore]
		[BsonIgnore]
		private Dictionary<int, PropertyTypeConfig> dict = new Dictionary<int, PropertyTypeConfig>();
		[BsonElement]
		[ProtoMember(1)]
		private List<PropertyTypeConfig> list = new List<PropertyTypeConfig>();
		public PropertyTypeConfigCategory()
		{
			Instance = this;
		}

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach (PropertyTypeConfig config in list)
			{
				// Dictionary.Add throws on a repeated Id, so two rows with Id 4 stop the load
				// instead of one replacing the other.
				this.dict.Add(config.Id, config);
			}
			this.list.Clear();
			this.EndInit();
		}

		public PropertyTypeConfig Get(int id)
		{
			// TryGetValue leaves item null for an unknown id. With rows 1 and 2 loaded, Get(9)
			// therefore throws, and the message carries the type name and 9. Callers that expect
			// misses should test with Contain first.
			this.dict.TryGetValue(id, out PropertyTypeConfig item);

			if (item == null)
			{
				throw new Exception($"配置找不到，配置表名: {nameof(PropertyTypeConfig)}，配置id: {id}");
			}

			return item;
		}
		
		public bool Contain(int id)
		{
			return this.dict.ContainsKey(id);
		}

		public Dictionary<int, PropertyTypeConfig> GetAll()
		{
			return this.dict;
		}

		public PropertyTypeConfig GetOne()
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
	public class PropertyTypeConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		[ProtoMember(1, IsRequired  = true)]
		public int Id { get; set; }
		[ProtoMember(2, IsRequired  = true)]
		public string name { get; set; }
		[ProtoMember(3, IsRequired  = true)]
		public string desc { get; set; }
			[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
