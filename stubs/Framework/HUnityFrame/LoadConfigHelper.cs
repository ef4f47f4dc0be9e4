// Stands in for HUnityFrame.LoadConfigHelper: loads every config category of an assembly from protobuf bytes.
using System;
using System.IO;
using System.Reflection;

namespace HUnityFrame
{
    public static class LoadConfigHelper
    {
        /// <summary>
        /// Every type deriving ProtoObject whose name ends with "ConfigCategory" is read from the bytes
        /// the callback returns for its class name. Deserializing runs the category's constructor (which
        /// sets its static Instance) and its AfterDeserialization (which fills the lookup).
        /// </summary>
        public static void InitAllConfig(Assembly assembly, Func<string, byte[]> loadBytes)
        {
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsAbstract || !type.Name.EndsWith("ConfigCategory") || !typeof(ProtoObject).IsAssignableFrom(type))
                {
                    continue;
                }
                byte[] bytes = loadBytes(type.Name);
                if (bytes == null)
                {
                    throw new Exception($"config bytes not found: {type.Name}");
                }
                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    ProtoBuf.Serializer.Deserialize(type, stream);
                }
            }
        }
    }
}
