/*
 * A flat amount paired with a fraction, added and subtracted member by member.
 */
namespace HotfixScript
{
    public struct PropertyValue
    {
        public int value;
        public float valuePer;
        public PropertyValue(int value,float valuePer)
        {
            this.value = value;
            this.valuePer = valuePer;
        }

        /// <summary>
        /// For example, (10, 0.5) + (4, 0.25) gives (14, 0.75); neither operator checks for int
        /// overflow.
        /// </summary>
        public static PropertyValue operator +(PropertyValue a,PropertyValue b)
        {
            return new PropertyValue(a.value + b.value, a.valuePer + b.valuePer);
        }

        public static PropertyValue operator -(PropertyValue a,PropertyValue b)
        {
            return new PropertyValue(a.value - b.value, a.valuePer - b.valuePer);
        }
    }
}
