/*
 * Base for properties serialized as bytes; both defaults do nothing, with GetBytes returning null.
 */
namespace HotfixScript
{
    ///<summary>
    ///Logo  :  属性基础类
    ///</summary>
    public class PropertyBasics
    {
        public virtual void ApplyBytes(byte[] bytes, ref int index) { }
        public virtual byte[] GetBytes()
        {
            return null;
        }
    }
}
