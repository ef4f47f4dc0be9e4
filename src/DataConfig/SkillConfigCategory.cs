/*
 * Maps skill Ids to SkillConfig rows, one row per level. Protobuf deserializes list;
 * AfterDeserialization then inserts every row into dict by Id and clears list, and the constructor
 * makes the newest instance the shared Instance.
 */
namespace DataConfig
{
	/// <summary>
	/// Skill table keyed by Id; each level is its own row, chained by nextLevelId.
	/// </summary>
	[ProtoBuf.ProtoContract()]
	public class SkillConfigCategory: HUnityFrame.ProtoObject
	{
		public static SkillConfigCategory Instance;
	
		[ProtoBuf.ProtoIgnore]
		[MongoDB.Bson.Serialization.Attributes.BsonIgnore]
		private System.Collections.Generic.Dictionary<int, SkillConfig> dict = new System.Collections.Generic.Dictionary<int, SkillConfig>();
	
		[MongoDB.Bson.Serialization.Attributes.BsonElement]
		[ProtoBuf.ProtoMember(1)]
		private System.Collections.Generic.List<SkillConfig> list = new System.Collections.Generic.List<SkillConfig>();
		
		public SkillConfigCategory()
		{
			Instance = this;
		}
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach(SkillConfig config in this.list)
			{
				// A duplicate Id makes Dictionary.Add throw, which stops loading of this table.
				this.dict.Add(config.Id, config);
			}
	
			this.list.Clear();
			this.EndInit();
		}

		public SkillConfig Get(int id)
		{
			this.dict.TryGetValue(id, out SkillConfig item);
	
			if (item == null)
			{
				throw new System.Exception($"配置找不到，配置表名: {nameof(SkillConfig)}，配置id: {id}");
			}
	
			return item;
		}
		
		public bool Contain(int id)
		{
			// The safe probe for an id that may be absent; Get throws instead.
			return dict.ContainsKey(id);
		}
		
		public System.Collections.Generic.Dictionary<int, SkillConfig> GetAll()
		{
			return this.dict;
		}
		
		public SkillConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			
			// Returns the first value the dictionary enumerates, null if the table is empty.
			System.Collections.Generic.Dictionary<int, SkillConfig>.ValueCollection.Enumerator enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
}
