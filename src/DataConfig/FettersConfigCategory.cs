/*
 * Loads FettersConfig rows from protobuf or BSON as a list, then re-indexes them by Id into a
 * dictionary once deserialization finishes. Every query reads only that dictionary, so none of
 * them sees data until AfterDeserialization has run.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class FettersConfigCategory: HUnityFrame.ProtoObject
	{
		/// <summary>
		/// Overwritten by every constructor call, so it points at the most recently built table.
		/// </summary>
		public static FettersConfigCategory Instance;
	
		[ProtoBuf.ProtoIgnore]
		[MongoDB.Bson.Serialization.Attributes.BsonIgnore]
		private System.Collections.Generic.Dictionary<int, FettersConfig> dict = new System.Collections.Generic.Dictionary<int, FettersConfig>();
	
		[MongoDB.Bson.Serialization.Attributes.BsonElement]
		[ProtoBuf.ProtoMember(1)]
		private System.Collections.Generic.List<FettersConfig> list = new System.Collections.Generic.List<FettersConfig>();
		
		public FettersConfigCategory()
		{
			Instance = this;
		}
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach(FettersConfig config in this.list)
			{
				// Add throws on a repeated Id, so one duplicate row aborts the whole load.
				this.dict.Add(config.Id, config);
			}
	
			this.list.Clear();
			this.EndInit();
		}

		public FettersConfig Get(int id)
		{
			this.dict.TryGetValue(id, out FettersConfig item);
	
			if (item == null)
			{
				throw new System.Exception($"配置找不到，配置表名: {nameof(FettersConfig)}，配置id: {id}");
			}
	
			return item;
		}
		
		public bool Contain(int id)
		{
			return dict.ContainsKey(id);
		}
		
		public System.Collections.Generic.Dictionary<int, FettersConfig> GetAll()
		{
			return this.dict;
		}
		
		public FettersConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			
			System.Collections.Generic.Dictionary<int, FettersConfig>.ValueCollection.Enumerator enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
}
