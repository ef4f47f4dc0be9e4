/*
 * Loads ImageAnimaConfig rows as a list through protobuf or BSON, moves them into a dictionary
 * keyed by Id, and serves all reads from that dictionary. The static Instance gives callers the
 * most recently constructed table.
 */
namespace DataConfig
{
	[ProtoBuf.ProtoContract()]
	public class ImageAnimaConfigCategory: HUnityFrame.ProtoObject
	{
		public static ImageAnimaConfigCategory Instance;
	
		[ProtoBuf.ProtoIgnore]
		[MongoDB.Bson.Serialization.Attributes.BsonIgnore]
		private System.Collections.Generic.Dictionary<int, ImageAnimaConfig> dict = new System.Collections.Generic.Dictionary<int, ImageAnimaConfig>();
	
		[MongoDB.Bson.Serialization.Attributes.BsonElement]
		[ProtoBuf.ProtoMember(1)]
		private System.Collections.Generic.List<ImageAnimaConfig> list = new System.Collections.Generic.List<ImageAnimaConfig>();
		
		public ImageAnimaConfigCategory()
		{
			Instance = this;
		}
	
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			// Each row's Id becomes its key, and Dictionary.Add throws ArgumentException on a
			// second row with the same Id, so the load fails there.
			foreach(ImageAnimaConfig config in this.list)
			{
				this.dict.Add(config.Id, config);
			}
	
			this.list.Clear();
			this.EndInit();
		}

		public ImageAnimaConfig Get(int id)
		{
			this.dict.TryGetValue(id, out ImageAnimaConfig item);
	
			if (item == null)
			{
				throw new System.Exception($"配置找不到，配置表名: {nameof(ImageAnimaConfig)}，配置id: {id}");
			}
	
			return item;
		}
		
		/// <summary>
		/// Returns false instead of throwing for a missing id, unlike Get.
		/// </summary>
		public bool Contain(int id)
		{
			return dict.ContainsKey(id);
		}
		
		public System.Collections.Generic.Dictionary<int, ImageAnimaConfig> GetAll()
		{
			return this.dict;
		}
		
		public ImageAnimaConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			
			System.Collections.Generic.Dictionary<int, ImageAnimaConfig>.ValueCollection.Enumerator enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
}
