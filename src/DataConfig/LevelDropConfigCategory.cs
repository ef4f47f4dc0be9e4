/*
 * Serves LevelDropConfig rows by Id after loading them from a serialized list. The list only
 * carries the rows and is cleared once they are copied into the dictionary.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class LevelDropConfigCategory: HUnityFrame.ProtoObject
	{
		public static LevelDropConfigCategory Instance;
	
		/// <summary>
		/// Both protobuf and BSON ignore this field, so it stays empty until AfterDeserialization
		/// fills it.
		/// </summary>
		[ProtoBuf.ProtoIgnore]
		[MongoDB.Bson.Serialization.Attributes.BsonIgnore]
		private System.Collections.Generic.Dictionary<int, LevelDropConfig> dict = new System.Collections.Generic.Dictionary<int, LevelDropConfig>();
	
		[MongoDB.Bson.Serialization.Attributes.BsonElement]
		[ProtoBuf.ProtoMember(1)]
		private System.Collections.Generic.List<LevelDropConfig> list = new System.Collections.Generic.List<LevelDropConfig>();
		
		public LevelDropConfigCategory()
		{
			Instance = this;
		}
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach(LevelDropConfig config in this.list)
			{
				this.dict.Add(config.Id, config);
			}
	
			this.list.Clear();
			this.EndInit();
		}

		public LevelDropConfig Get(int id)
		{
			// TryGetValue sets item to null when the key is missing, and the check below turns
			// that into an exception carrying the table name and id.
			this.dict.TryGetValue(id, out LevelDropConfig item);
	
			if (item == null)
			{
				throw new System.Exception($"配置找不到，配置表名: {nameof(LevelDropConfig)}，配置id: {id}");
			}
	
			return item;
		}
		
		public bool Contain(int id)
		{
			return dict.ContainsKey(id);
		}
		
		/// <summary>
		/// No copy is made, so callers share this dictionary.
		/// </summary>
		public System.Collections.Generic.Dictionary<int, LevelDropConfig> GetAll()
		{
			return this.dict;
		}
		
		public LevelDropConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			
			System.Collections.Generic.Dictionary<int, LevelDropConfig>.ValueCollection.Enumerator enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
}
