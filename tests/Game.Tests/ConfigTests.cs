/*
 * Checks that the exported config data loads and matches its JSON sources, and that stat strings
 * parse the same under any culture. The first test opens the ABundle asset store and hands
 * LoadConfigHelper a loader that reads each category's bytes from it. It then finds the category
 * types by reflection and compares every JSON row, field by field through AssertSame, with the row
 * that category's Get returns for the same id. The second test swaps the current culture and
 * restores it afterwards.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using ABundle;
using DataConfig;
using HotfixScript;
using HUnityFrame;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// It has no game collection, so the collection orderer runs it before the booted game rewrites
    /// any config values.
    /// </summary>
    public class ConfigTests
    {
        /// <summary>
        /// Every category loads through LoadConfigHelper from the exported bytes (read the way GameView
        /// does, through ABundle at DirPack/Config/&lt;name&gt;), and every row of every assets/config JSON
        /// file reads back through Instance.Get(id) with the JSON's values.
        /// </summary>
        [Fact]
        public void AllCategoriesLoadWithTheJsonRows()
        {
            ABundleAsset bundle = new ABundleAsset();
            ABundleStateEnum state = ABundleStateEnum.Fail;
            // The callback must report Succeed by the time Initialize returns, or the assert below
            // fails before any config loads.
            bundle.Initialize(false, (s, msg, p) => state = s);
            Assert.Equal(ABundleStateEnum.Succeed, state);

            Assembly game = typeof(GameConfigCategory).Assembly;
            LoadConfigHelper.InitAllConfig(game, name =>
            {
                AssetObject asset = bundle.LoadAsset("DirPack/Config/" + name, typeof(TextAsset));
                Assert.True(asset != null, "no exported bytes for " + name);
                byte[] bytes = ((TextAsset)asset.asset).bytes;
                asset.UnLoad();
                return bytes;
            });

            // Only ProtoObject types whose names end in ConfigCategory are checked; a category
            // named any other way is skipped.
            Type[] categories = game.GetTypes().Where(t => t.Name.EndsWith("ConfigCategory") && typeof(ProtoObject).IsAssignableFrom(t)).ToArray();
            Assert.NotEmpty(categories);
            foreach (Type category in categories)
            {
                object instance = category.GetField("Instance").GetValue(null);
                Assert.True(instance != null, category.Name + ".Instance not set");
                MethodInfo get = category.GetMethod("Get");
                IDictionary all = (IDictionary)category.GetMethod("GetAll").Invoke(instance, null);

                string file = Path.Combine(bundle.rootPath, "config", category.Name + ".json");
                Assert.True(File.Exists(file), "no JSON for " + category.Name);
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                JsonElement list = doc.RootElement.GetProperty("list");
                // The JSON row count must equal GetAll's count, so an extra loaded row fails even
                // though the lookups below go by id.
                Assert.Equal(list.GetArrayLength(), all.Count);
                foreach (JsonElement row in list.EnumerateArray())
                {
                    int id = row.GetProperty("_id").GetInt32();
                    object config = get.Invoke(instance, new object[] { id });
                    // Every JSON field other than _id needs a property of the same name on the row
                    // type; GetProperty otherwise returns null and the next line throws.
                    foreach (JsonProperty field in row.EnumerateObject().Where(f => f.Name != "_id"))
                    {
                        object value = config.GetType().GetProperty(field.Name).GetValue(config);
                        AssertSame(field.Value, value, $"{category.Name} {id}.{field.Name}");
                    }
                }
            }

            // Still the exported loopback address, because GameFixture repoints this row only
            // after it boots, which happens later.
            Assert.Equal("http://127.0.0.1:18480", GameConfigCategory.Instance.Get(1000).pamas);
            Assert.Equal("UILoginView", UIConfigCategory.Instance.Get(10).className);
            // A missing id throws for GameConfigCategory but gives null for UIConfigCategory.
            Assert.Throws<Exception>(() => GameConfigCategory.Instance.Get(-1));
            Assert.Null(UIConfigCategory.Instance.Get(-1));
        }

        [Fact]
        public void StatStringsReadAlikeInEveryLocale()
        {
            // "1=20,1=0.05": a whole value and, with a dot, a ratio; a comma-decimal locale reads the dot the same.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // Both pairs name stat 1 and end up in one PropertyValue, with 20 as value and
                // 0.05 as valuePer.
                PropertyValue stat = ProxyConfigData.GetCalcProperty("1=20,1=0.05", true)[1];
                Assert.Equal((20, 0.05f), (stat.value, stat.valuePer));
            }
            finally
            {
                // Restores the culture so later tests don't run under de-DE.
                CultureInfo.CurrentCulture = culture;
            }
        }

        static void AssertSame(JsonElement json, object value, string where)
        {
            switch (json.ValueKind)
            {
                case JsonValueKind.String:
                    Assert.True(json.GetString() == (string)value, where);
                    break;
                case JsonValueKind.Number:
                    // The comparison goes through double within 1e-6, so int and float properties
                    // both match; 0.05f widens to about 0.0500000007, well inside the tolerance.
                    Assert.True(Math.Abs(json.GetDouble() - Convert.ToDouble(value)) < 1e-6, where);
                    break;
                case JsonValueKind.Array:
                    // protobuf writes no element for an empty array, so it reads back as null.
                    int[] expected = json.EnumerateArray().Select(e => e.GetInt32()).ToArray();
                    // The cast means any array property on a config row must be an int[].
                    Assert.True(expected.SequenceEqual((int[])value ?? new int[0]), where);
                    break;
                default:
                    Assert.Fail(where + ": unexpected JSON kind " + json.ValueKind);
                    break;
            }
        }
    }
}
