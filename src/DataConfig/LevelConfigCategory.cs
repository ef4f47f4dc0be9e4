/*
 * Builds an Id-keyed lookup over LevelConfig rows. Deserialization fills list,
 * AfterDeserialization copies each row into dict and clears list, and every query reads dict only.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class LevelConfigCategory: HUnityFrame.ProtoObject
	{
		public static LevelConfigCategory Instance;
	
		[ProtoBuf.ProtoIgnore]
		[MongoDB.Bson.Serialization.Attributes.BsonIgnore]
		private System.Collections.Generic.Dictionary<int, LevelConfig> dict = new System.Collections.Generic.Dictionary<int, LevelConfig>();
	
		[MongoDB.Bson.Serialization.Attributes.BsonElement]
		[ProtoBuf.ProtoMember(1)]
		private System.Collections.Generic.List<LevelConfig> list = new System.Collections.Generic.List<LevelConfig>();
		
		public LevelConfigCategory()
		{
			// Each constructor call replaces the static reference, so Instance names whichever
			// table was built last.
			Instance = this;
		}
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach(LevelConfig config in this.list)
			{
				this.dict.Add(config.Id, config);
			}
	
			// The list is emptied after the copy, so a second AfterDeserialization call adds
			// nothing and hits no duplicate keys.
			this.list.Clear();
			this.EndInit();
		}

		public LevelConfig Get(int id)
		{
			this.dict.TryGetValue(id, out LevelConfig item);
	
			if (item == null)
			{
				throw new System.Exception($"配置找不到，配置表名: {nameof(LevelConfig)}，配置id: {id}");
			}
	
			return item;
		}
		
		public bool Contain(int id)
		{
			return dict.ContainsKey(id);
		}
		
		public System.Collections.Generic.Dictionary<int, LevelConfig> GetAll()
		{
			return this.dict;
		}
		
		/// <summary>
		/// Returns null rather than throwing when no rows are loaded.
		/// </summary>
		public LevelConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			
			System.Collections.Generic.Dictionary<int, LevelConfig>.ValueCollection.Enumerator enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
}
