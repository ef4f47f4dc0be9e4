// Stands in for the author's config table exporter: assets/config/<Category>.json -> protobuf bytes at assets/DirPack/Config/<Category>.
using System;
using System.IO;
using System.Reflection;
using MongoDB.Bson.Serialization;

namespace ConfigExport
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string assets = Path.GetFullPath(args.Length > 0 ? args[0] : "assets");
            string outDir = Path.Combine(assets, "DirPack", "Config");
            Directory.CreateDirectory(outDir);
            Assembly game = typeof(DataConfig.GameConfigCategory).Assembly;
            int count = 0;
            foreach (string file in Directory.GetFiles(Path.Combine(assets, "config"), "*.json"))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                Type type = game.GetType("DataConfig." + name);
                if (type == null)
                {
                    Console.Error.WriteLine($"ConfigExport: no category class DataConfig.{name} for {file}");
                    return 1;
                }
                // BSON fills the private list (its [BsonElement]) and, unlike protobuf, does not run
                // AfterDeserialization, so the rows are still in the list when it is written out.
                object category = BsonSerializer.Deserialize(File.ReadAllText(file), type);
                using (MemoryStream stream = new MemoryStream())
                {
                    ProtoBuf.Meta.RuntimeTypeModel.Default.Serialize(stream, category);
                    WriteIfChanged(Path.Combine(outDir, name), stream.ToArray());
                }
                count++;
            }
            Console.WriteLine($"ConfigExport: {count} tables -> {outDir}");
            return 0;
        }

        static void WriteIfChanged(string path, byte[] bytes)
        {
            if (File.Exists(path) && File.ReadAllBytes(path).AsSpan().SequenceEqual(bytes))
            {
                return;
            }
            File.WriteAllBytes(path, bytes);
        }
    }
}
