// Stands in for HUnityFrame.ProtoObject: the base class of every config row and category.
namespace HUnityFrame
{
    public class ProtoObject
    {
        /// <summary>Called by each row's and category's AfterDeserialization once loading is done; this base has nothing left to finish.</summary>
        public void EndInit()
        {
        }
    }

    /// <summary>Marks a config row.</summary>
    public interface IConfig
    {
    }
}

namespace HUnityFrame.Runtime
{
    // The configs and ExCommon import this namespace; they use nothing from it.
    internal static class RuntimeNamespace
    {
    }
}
