/*
 * Serves SacrificeSummonerConfig rows by Id. Deserialization fills list, and the
 * after-deserialization callback builds dict from it. From then on every lookup goes through dict.
 * Constructing the category also overwrites the static Instance, so code reading Instance sees the
 * last category created.
 */
using System;
using System.Collections.Generic;
using HUnityFrame;
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
namespace DataConfig
{
	[ProtoContract]
	public class SacrificeSummonerConfigCategory : HUnityFrame.ProtoObject
	{
		public static SacrificeSummonerConfigCategory Instance;

		[ProtoIgnore]
		[BsonIgnore]
		private Dictionary<int, SacrificeSummonerConfig> dict = new Dictionary<int, SacrificeSummonerConfig>();
		[BsonElement]
		[ProtoMember(1)]
		private List<SacrificeSummonerConfig> list = new List<SacrificeSummonerConfig>();
		public SacrificeSummonerConfigCategory()
		{
			Instance = this;
		}

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach (SacrificeSummonerConfig config in list)
			{
				this.dict.Add(config.Id, config);
			}
			this.list.Clear();
			this.EndInit();
		}

		public SacrificeSummonerConfig Get(int id)
		{
			this.dict.TryGetValue(id, out SacrificeSummonerConfig item);

			if (item == null)
			{
				throw new Exception($"配置找不到，配置表名: {nameof(SacrificeSummonerConfig)}，配置id: {id}");
			}

			return item;
		}
		
		public bool Contain(int id)
		{
			return this.dict.ContainsKey(id);
		}

		public Dictionary<int, SacrificeSummonerConfig> GetAll()
		{
			return this.dict;
		}

		public SacrificeSummonerConfig GetOne()
		{
			// Returns null for an empty table. Otherwise it returns whichever value the dictionary
			// enumerates first, which is not tied to the smallest Id.
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}

			var enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}

	[ProtoContract]
	public class SacrificeSummonerConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
	{
		[ProtoMember(1, IsRequired  = true)]
		public int Id { get; set; }
		/// <summary>
		/// With IsRequired, a costNum of 0 is still written to the data rather than left out.
		/// </summary>
		[ProtoMember(2, IsRequired  = true)]
		public int costNum { get; set; }
		[ProtoMember(3, IsRequired  = true)]
		public int[] summonedIds { get; set; }
			[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
