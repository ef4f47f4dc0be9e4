/*
 * Keeps FixedSummonerConfig rows keyed by Id. The serialized list is drained into a dictionary
 * after deserialization, and every later query reads the dictionary.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class FixedSummonerConfigCategory: HUnityFrame.ProtoObject
	{
		public static FixedSummonerConfigCategory Instance;
	
		/// <summary>
		/// Skipped by both serializers, so it is rebuilt from list on each load rather than stored.
		/// </summary>
		[ProtoBuf.ProtoIgnore]
		[MongoDB.Bson.Serialization.Attributes.BsonIgnore]
		private System.Collections.Generic.Dictionary<int, FixedSummonerConfig> dict = new System.Collections.Generic.Dictionary<int, FixedSummonerConfig>();
	
		[MongoDB.Bson.Serialization.Attributes.BsonElement]
		[ProtoBuf.ProtoMember(1)]
		private System.Collections.Generic.List<FixedSummonerConfig> list = new System.Collections.Generic.List<FixedSummonerConfig>();
		
		public FixedSummonerConfigCategory()
		{
			Instance = this;
		}
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach(FixedSummonerConfig config in this.list)
			{
				this.dict.Add(config.Id, config);
			}
	
			// Clearing leaves the rows only in dict, so serializing this object afterwards writes
			// an empty list.
			this.list.Clear();
			this.EndInit();
		}

		public FixedSummonerConfig Get(int id)
		{
			this.dict.TryGetValue(id, out FixedSummonerConfig item);
	
			// TryGetValue leaves item null for a missing id, so an absent id and a stored null
			// both throw here; call Contain first to test without an exception.
			if (item == null)
			{
				throw new System.Exception($"配置找不到，配置表名: {nameof(FixedSummonerConfig)}，配置id: {id}");
			}
	
			return item;
		}
		
		public bool Contain(int id)
		{
			return dict.ContainsKey(id);
		}
		
		public System.Collections.Generic.Dictionary<int, FixedSummonerConfig> GetAll()
		{
			return this.dict;
		}
		
		public FixedSummonerConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			
			System.Collections.Generic.Dictionary<int, FixedSummonerConfig>.ValueCollection.Enumerator enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
}
