namespace DataConfig
{
	/// <summary>
	/// View table keyed by view id (UIConfigDefine): prefab, layer and flags of each view.
	/// </summary>
	[ProtoBuf.ProtoContract()]
	public class UIConfigCategory: HUnityFrame.ProtoObject
	{
		public static UIConfigCategory Instance;
	
		[ProtoBuf.ProtoIgnore]
		[MongoDB.Bson.Serialization.Attributes.BsonIgnore]
		private System.Collections.Generic.Dictionary<int, UIConfig> dict = new System.Collections.Generic.Dictionary<int, UIConfig>();
	
		[MongoDB.Bson.Serialization.Attributes.BsonElement]
		[ProtoBuf.ProtoMember(1)]
		private System.Collections.Generic.List<UIConfig> list = new System.Collections.Generic.List<UIConfig>();
		
		/// <summary>
		/// The last instance constructed becomes the static Instance.
		/// </summary>
		public UIConfigCategory()
		{
			Instance = this;
		}
	
		/// <summary>
		/// Dictionary.Add rejects duplicate Ids with an exception, so a table with repeated ids
		/// cannot load.
		/// </summary>
		[ProtoBuf.ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach(UIConfig config in this.list)
			{
				this.dict.Add(config.Id, config);
			}
	
			// Clearing the list frees the loaded rows. From here on, only the dictionary holds
			// them.
			this.list.Clear();
			this.EndInit();
		}

		/// <summary>
		/// Returns null for an unknown id: GameView.LoadUIProperty leaves such a view's property
		/// untouched.
		/// </summary>
		public UIConfig Get(int id)
		{
			this.dict.TryGetValue(id, out UIConfig item);
			return item;
		}
		
		public bool Contain(int id)
		{
			return dict.ContainsKey(id);
		}
		
		/// <summary>
		/// Returns the shared dictionary. Mutating it changes every lookup.
		/// </summary>
		public System.Collections.Generic.Dictionary<int, UIConfig> GetAll()
		{
			return this.dict;
		}
		
		/// <summary>
		/// Returns null when empty. Otherwise it returns the first entry in dictionary enumeration
		/// order.
		/// </summary>
		public UIConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			
			System.Collections.Generic.Dictionary<int, UIConfig>.ValueCollection.Enumerator enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
}
