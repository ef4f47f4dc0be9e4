/*
 * Holds PlayerConfig rows keyed by Id. The list filled by deserialization is copied into a
 * dictionary and then cleared, and all reads come from that dictionary.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class PlayerConfigCategory: HUnityFrame.ProtoObject
	{
		public static PlayerConfigCategory Instance;
	
		[ProtoBuf.ProtoIgnore]
		[MongoDB.Bson.Serialization.Attributes.BsonIgnore]
		private System.Collections.Generic.Dictionary<int, PlayerConfig> dict = new System.Collections.Generic.Dictionary<int, PlayerConfig>();
	
		/// <summary>
		/// The persisted form: protobuf reads it as member 1, and BsonElement makes the BSON
		/// serializer include this private field.
		/// </summary>
		[MongoDB.Bson.Serialization.Attributes.BsonElement]
		[ProtoBuf.ProtoMember(1)]
		private System.Collections.Generic.List<PlayerConfig> list = new System.Collections.Generic.List<PlayerConfig>();
		
		public PlayerConfigCategory()
		{
			Instance = this;
		}
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach(PlayerConfig config in this.list)
			{
				// Add rejects a repeated Id with an exception, so the rows must have distinct Ids.
				this.dict.Add(config.Id, config);
			}
	
			this.list.Clear();
			this.EndInit();
		}

		public PlayerConfig Get(int id)
		{
			this.dict.TryGetValue(id, out PlayerConfig item);
	
			if (item == null)
			{
				throw new System.Exception($"配置找不到，配置表名: {nameof(PlayerConfig)}，配置id: {id}");
			}
	
			return item;
		}
		
		public bool Contain(int id)
		{
			return dict.ContainsKey(id);
		}
		
		/// <summary>
		/// Returns the live dictionary, so changes a caller makes affect later Get and Contain
		/// calls.
		/// </summary>
		public System.Collections.Generic.Dictionary<int, PlayerConfig> GetAll()
		{
			return this.dict;
		}
		
		public PlayerConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			
			System.Collections.Generic.Dictionary<int, PlayerConfig>.ValueCollection.Enumerator enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
}
