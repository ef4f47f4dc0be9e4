/*
 * Keeps the BulletEffectConfig rows, the shot animations, in a dictionary keyed by Id. After
 * protobuf has filled list, AfterDeserialization copies the rows into dict and clears list, so
 * Get, Contain, GetAll and GetOne all read dict alone.
 */
namespace DataConfig
{
	/// <summary>
	/// Bullet effect table keyed by Id: the animation each hero shot plays.
	/// </summary>
	[ProtoBuf.ProtoContract()]
	public class BulletEffectConfigCategory: HUnityFrame.ProtoObject
	{
		public static BulletEffectConfigCategory Instance;
	
		[ProtoBuf.ProtoIgnore]
		[MongoDB.Bson.Serialization.Attributes.BsonIgnore]
		private System.Collections.Generic.Dictionary<int, BulletEffectConfig> dict = new System.Collections.Generic.Dictionary<int, BulletEffectConfig>();
	
		[MongoDB.Bson.Serialization.Attributes.BsonElement]
		[ProtoBuf.ProtoMember(1)]
		private System.Collections.Generic.List<BulletEffectConfig> list = new System.Collections.Generic.List<BulletEffectConfig>();
		
		public BulletEffectConfigCategory()
		{
			// Each construction overwrites Instance, so callers see the table constructed last.
			Instance = this;
		}
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach(BulletEffectConfig config in this.list)
			{
				this.dict.Add(config.Id, config);
			}
	
			this.list.Clear();
			this.EndInit();
		}

		public BulletEffectConfig Get(int id)
		{
			this.dict.TryGetValue(id, out BulletEffectConfig item);
	
			if (item == null)
			{
				throw new System.Exception($"配置找不到，配置表名: {nameof(BulletEffectConfig)}，配置id: {id}");
			}
	
			return item;
		}
		
		public bool Contain(int id)
		{
			return dict.ContainsKey(id);
		}
		
		public System.Collections.Generic.Dictionary<int, BulletEffectConfig> GetAll()
		{
			// Returns the live dictionary, not a copy, so a caller that adds or removes entries
			// changes the table for everyone.
			return this.dict;
		}
		
		public BulletEffectConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			
			System.Collections.Generic.Dictionary<int, BulletEffectConfig>.ValueCollection.Enumerator enumerator = this.dict.Values.GetEnumerator();
			// The first value in enumeration order; null when the table is empty.
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
}
