/*
 * Indexes NumberUnitConfig rows by Id. Protobuf or BSON fills list, AfterDeserialization moves
 * each row into dict and empties list, and every public query reads dict.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class NumberUnitConfigCategory: HUnityFrame.ProtoObject
	{
		public static NumberUnitConfigCategory Instance;
	
		[ProtoBuf.ProtoIgnore]
		[MongoDB.Bson.Serialization.Attributes.BsonIgnore]
		private System.Collections.Generic.Dictionary<int, NumberUnitConfig> dict = new System.Collections.Generic.Dictionary<int, NumberUnitConfig>();
	
		[MongoDB.Bson.Serialization.Attributes.BsonElement]
		[ProtoBuf.ProtoMember(1)]
		private System.Collections.Generic.List<NumberUnitConfig> list = new System.Collections.Generic.List<NumberUnitConfig>();
		
		public NumberUnitConfigCategory()
		{
			// Publishes this instance through the static field during construction, before any
			// rows are loaded, so Instance can be reached while the table is still empty.
			Instance = this;
		}
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach(NumberUnitConfig config in this.list)
			{
				this.dict.Add(config.Id, config);
			}
	
			this.list.Clear();
			this.EndInit();
		}

		public NumberUnitConfig Get(int id)
		{
			// Example: Get(3) with no key 3 leaves item null and throws, while Contain(3) would
			// return false.
			this.dict.TryGetValue(id, out NumberUnitConfig item);
	
			if (item == null)
			{
				throw new System.Exception($"配置找不到，配置表名: {nameof(NumberUnitConfig)}，配置id: {id}");
			}
	
			return item;
		}
		
		public bool Contain(int id)
		{
			return dict.ContainsKey(id);
		}
		
		public System.Collections.Generic.Dictionary<int, NumberUnitConfig> GetAll()
		{
			return this.dict;
		}
		
		public NumberUnitConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			
			// A Count above zero guarantees that MoveNext succeeds, so Current is a real row.
			System.Collections.Generic.Dictionary<int, NumberUnitConfig>.ValueCollection.Enumerator enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
}
