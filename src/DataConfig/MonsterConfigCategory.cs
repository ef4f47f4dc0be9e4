/*
 * Keeps MonsterConfig rows in a dictionary keyed by Id, filled from the serialized list when
 * deserialization completes. Reads go through Get, which throws on a missing id, or through
 * Contain, GetAll and GetOne, which do not.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class MonsterConfigCategory: HUnityFrame.ProtoObject
	{
		public static MonsterConfigCategory Instance;
	
		[ProtoBuf.ProtoIgnore]
		[MongoDB.Bson.Serialization.Attributes.BsonIgnore]
		private System.Collections.Generic.Dictionary<int, MonsterConfig> dict = new System.Collections.Generic.Dictionary<int, MonsterConfig>();
	
		[MongoDB.Bson.Serialization.Attributes.BsonElement]
		[ProtoBuf.ProtoMember(1)]
		private System.Collections.Generic.List<MonsterConfig> list = new System.Collections.Generic.List<MonsterConfig>();
		
		public MonsterConfigCategory()
		{
			Instance = this;
		}
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach(MonsterConfig config in this.list)
			{
				// Example: rows with Ids 10 and 12 become keys 10 and 12; a second row with Id 10
				// makes Add throw and stops the load.
				this.dict.Add(config.Id, config);
			}
	
			this.list.Clear();
			this.EndInit();
		}

		public MonsterConfig Get(int id)
		{
			this.dict.TryGetValue(id, out MonsterConfig item);
	
			if (item == null)
			{
				throw new System.Exception($"配置找不到，配置表名: {nameof(MonsterConfig)}，配置id: {id}");
			}
	
			return item;
		}
		
		public bool Contain(int id)
		{
			return dict.ContainsKey(id);
		}
		
		public System.Collections.Generic.Dictionary<int, MonsterConfig> GetAll()
		{
			return this.dict;
		}
		
		/// <summary>
		/// Yields whichever row the dictionary enumerates first; Dictionary does not promise that
		/// this is the lowest Id.
		/// </summary>
		public MonsterConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			
			System.Collections.Generic.Dictionary<int, MonsterConfig>.ValueCollection.Enumerator enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
}
