/*
 * Holds HelpDescConfig rows. The serialized list is moved into an Id-keyed dictionary after
 * deserialization, then emptied, so the dictionary is the only copy.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class HelpDescConfigCategory: HUnityFrame.ProtoObject
	{
		public static HelpDescConfigCategory Instance;
	
		[ProtoBuf.ProtoIgnore]
		[MongoDB.Bson.Serialization.Attributes.BsonIgnore]
		private System.Collections.Generic.Dictionary<int, HelpDescConfig> dict = new System.Collections.Generic.Dictionary<int, HelpDescConfig>();
	
		/// <summary>
		/// The only persisted member; BsonElement makes the BSON serializer include this private
		/// field.
		/// </summary>
		[MongoDB.Bson.Serialization.Attributes.BsonElement]
		[ProtoBuf.ProtoMember(1)]
		private System.Collections.Generic.List<HelpDescConfig> list = new System.Collections.Generic.List<HelpDescConfig>();
		
		public HelpDescConfigCategory()
		{
			Instance = this;
		}
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach(HelpDescConfig config in this.list)
			{
				this.dict.Add(config.Id, config);
			}
	
			this.list.Clear();
			this.EndInit();
		}

		public HelpDescConfig Get(int id)
		{
			this.dict.TryGetValue(id, out HelpDescConfig item);
	
			// A null item means the id is absent or mapped to null, and the caller gets an
			// exception instead of a null return.
			if (item == null)
			{
				throw new System.Exception($"配置找不到，配置表名: {nameof(HelpDescConfig)}，配置id: {id}");
			}
	
			return item;
		}
		
		public bool Contain(int id)
		{
			return dict.ContainsKey(id);
		}
		
		public System.Collections.Generic.Dictionary<int, HelpDescConfig> GetAll()
		{
			return this.dict;
		}
		
		/// <summary>
		/// This check is skipped when Count is positive, so the single MoveNext below always lands
		/// on an element.
		/// </summary>
		public HelpDescConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			
			System.Collections.Generic.Dictionary<int, HelpDescConfig>.ValueCollection.Enumerator enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
}
