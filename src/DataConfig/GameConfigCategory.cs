/*
 * Indexes GameConfig rows by Id once protobuf or BSON has loaded them into list, then answers
 * every query from that index alone.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class GameConfigCategory: HUnityFrame.ProtoObject
	{
		public static GameConfigCategory Instance;
	
		[ProtoBuf.ProtoIgnore]
		[MongoDB.Bson.Serialization.Attributes.BsonIgnore]
		private System.Collections.Generic.Dictionary<int, GameConfig> dict = new System.Collections.Generic.Dictionary<int, GameConfig>();
	
		[MongoDB.Bson.Serialization.Attributes.BsonElement]
		[ProtoBuf.ProtoMember(1)]
		private System.Collections.Generic.List<GameConfig> list = new System.Collections.Generic.List<GameConfig>();
		
		public GameConfigCategory()
		{
			Instance = this;
		}
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach(GameConfig config in this.list)
			{
				this.dict.Add(config.Id, config);
			}
	
			this.list.Clear();
			this.EndInit();
		}

		/// <summary>
		/// Example: with rows 1 and 2 loaded, Get(2) returns row 2, and Get(3) throws an exception
		/// naming GameConfig and id 3.
		/// </summary>
		public GameConfig Get(int id)
		{
			this.dict.TryGetValue(id, out GameConfig item);
	
			if (item == null)
			{
				throw new System.Exception($"配置找不到，配置表名: {nameof(GameConfig)}，配置id: {id}");
			}
	
			return item;
		}
		
		public bool Contain(int id)
		{
			return dict.ContainsKey(id);
		}
		
		/// <summary>
		/// Hands out the live dictionary itself, so adding or removing entries through it changes
		/// what Get and Contain see.
		/// </summary>
		public System.Collections.Generic.Dictionary<int, GameConfig> GetAll()
		{
			return this.dict;
		}
		
		public GameConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			
			System.Collections.Generic.Dictionary<int, GameConfig>.ValueCollection.Enumerator enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
}
