/*
 * Holds every BuffConfig row loaded from the serialized table and answers lookups by Id. Protobuf
 * fills list, then AfterDeserialization moves each row into dict and empties list, so every lookup
 * goes through dict; the most recently constructed instance becomes Instance.
 */
namespace DataConfig
{
	/// <summary>
	/// Buff table keyed by Id, rebuilt from the serialized list after each load.
	/// </summary>
	[ProtoBuf.ProtoContract()]
	public class BuffConfigCategory: HUnityFrame.ProtoObject
	{
		public static BuffConfigCategory Instance;
	
		[ProtoBuf.ProtoIgnore]
		[MongoDB.Bson.Serialization.Attributes.BsonIgnore]
		private System.Collections.Generic.Dictionary<int, BuffConfig> dict = new System.Collections.Generic.Dictionary<int, BuffConfig>();
	
		[MongoDB.Bson.Serialization.Attributes.BsonElement]
		[ProtoBuf.ProtoMember(1)]
		private System.Collections.Generic.List<BuffConfig> list = new System.Collections.Generic.List<BuffConfig>();
		
		public BuffConfigCategory()
		{
			Instance = this;
		}
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach(BuffConfig config in this.list)
			{
				// Dictionary.Add throws on a repeated Id, so two rows sharing an Id make loading
				// fail instead of one silently replacing the other.
				this.dict.Add(config.Id, config);
			}
	
			this.list.Clear();
			this.EndInit();
		}

		public BuffConfig Get(int id)
		{
			this.dict.TryGetValue(id, out BuffConfig item);
	
			if (item == null)
			{
				// Unlike Contain, an unknown id is an error here; call Contain first when the id
				// may be absent.
				throw new System.Exception($"配置找不到，配置表名: {nameof(BuffConfig)}，配置id: {id}");
			}
	
			return item;
		}
		
		public bool Contain(int id)
		{
			return dict.ContainsKey(id);
		}
		
		public System.Collections.Generic.Dictionary<int, BuffConfig> GetAll()
		{
			return this.dict;
		}
		
		public BuffConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			
			System.Collections.Generic.Dictionary<int, BuffConfig>.ValueCollection.Enumerator enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
}
