/*
 * Helpers that pack values into byte arrays and read them back at a running offset. Each Write
 * method stores at index and returns the index just past what it wrote. Each Read method takes the
 * index by ref and advances it by the bytes it consumed, so reads must follow the same order and
 * widths the writes used. Multi-byte numbers go through BitConverter and so use the machine's byte
 * order. The class also holds small conversion, time and array helpers.
 */
using System;
using System.Text;

namespace HotfixScript
{
    public static class BtConvent
	{
        /// <summary>
        /// Keeps only the low byte of each char, so characters above 255 lose their high bits; use
        /// GetStringBytes for UTF-8 bytes.
        /// </summary>
        public static byte[] GetCharString(string str)
        {
            byte[] bytes = new byte[str.Length];
            for (int i = 0; i < str.Length; i++)
            {
                bytes[i] = (byte)str[i];
            }
            return bytes;
        }

        public static int WriteChar(byte[] buf, int index, char num)
        {
            buf[index++] = (byte)num;
            return index;
        }

        /// <summary>
        /// Writes one byte per char with no length prefix, so a reader must know the length, as
        /// ReadCharToString does. It does not match ReadLengthString, which expects a 4-byte length
        /// and UTF-8.
        /// </summary>
        public static int WriteString(byte[] buf, int index, string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                buf[index++] = (byte)str[i];
            }
            return index;
        }

        public static int WriteInt(byte[] buf, int index, int num)
        {
            byte[] bf = BitConverter.GetBytes(num);
            for (int i = 0; i < bf.Length; i++)
            {
                buf[index++] = bf[i];
            }
            return index;
        }

        public static int WriteULong(byte[] buf, int index, ulong num)
        {
            byte[] bf = BitConverter.GetBytes(num);
            for (int i = 0; i < bf.Length; i++)
            {
                buf[index++] = bf[i];
            }
            return index;
        }

        /// <summary>
        /// Writes exactly two bytes, the width ReadShort reads back.
        /// </summary>
        public static int WriteUshort(byte[] buf, int index, ushort num)
        {
            byte[] bf = BitConverter.GetBytes(num);
            buf[index++] = bf[0];
            buf[index++] = bf[1];
            return index;
        }

        public static int WriteFloat(byte[] buf, int index, float num)
        {
            byte[] bf = BitConverter.GetBytes(num);
            for (int i = 0; i < bf.Length; i++)
            {
                buf[index++] = bf[i];
            }
            return index;
        }

        public static int WriteSByte(byte[] buf, int index, sbyte num)
        {
            buf[index++] = (byte)num;
            return index;
        }

        /// <summary>
        /// Bytes 128 to 255 become -128 to -1; for example, 200 gives 200 - 256 = -56.
        /// </summary>
        public static sbyte ReadSByte(byte[] buf, ref int index)
        {
            sbyte num;
            if (buf[index] > 127)
                num = (sbyte)(buf[index++] - 256);
            else
                num = (sbyte)buf[index++];
            return num;
        }

        public static byte ReadByte(byte[] buf,ref int index)
        {
            return buf[index++];
        }

        public static char ReadChar(byte[] buf, ref int index)
        {
            return Convert.ToChar(buf[index++]);
        }

        public static int ReadInt(byte[] buf, ref int index)
        {
            int num = BitConverter.ToInt32(buf, index);
            index += 4;
            return num;
        }

        public static ulong ReadULong(byte[] buf, ref int index)
        {
            ulong num = BitConverter.ToUInt64(buf, index);
            index += 8;
            return num;
        }

        public static ushort ReadShort(byte[] buf, ref int index)
        {
            ushort num = BitConverter.ToUInt16(buf, index);
            index += 2;
            return num;
        }

        /// <summary>
        /// The value read is truncated to two decimals by ToRoundFloat, so a float written with
        /// WriteFloat may not read back unchanged.
        /// </summary>
        public static float ReadFloat(byte[] buf,ref int index)
        {
            float num = BitConverter.ToSingle(buf, index);
            index += 4;
            return ToRoundFloat(num);
        }

        /// <summary>
        /// The layout is a 4-byte int length followed by that many UTF-8 bytes. An empty buffer or
        /// a zero length gives an empty string, and with a zero length the index still moves past
        /// the length field.
        /// </summary>
        public static string ReadLengthString(byte[] buf,ref int index)
        {
            if (buf.Length == 0)
                return "";
            int len = ReadInt(buf,ref index);
            if (len == 0)
                return "";
            string s = Encoding.UTF8.GetString(buf, index, len);
            index += len;
            return s;
        }

        public static string ReadString(byte[] buf, int len,ref int index)
        {
            string s = Encoding.UTF8.GetString(buf, index, len);
            index += len;
            return s;
        }

        /// <summary>
        /// Turns each byte into the char with the same code, the reverse of GetCharString for chars
        /// below 256.
        /// </summary>
        public static string ReadCharToString(byte[] buf, int len, ref int index)
        {
            string s = "";
            for (int i = 0; i < len; i++)
            {
                s += ((char)buf[index++]).ToString();
            }
            return s;
        }

        public static byte[] ReadBytes(byte[] buf,int len,ref int index)
        {
            byte[] retBuf = new byte[len];
            for (int i = 0; i < len; i++)
            {
                retBuf[i] = buf[index++];
            }
            return retBuf;
        }

        public static byte[] GetStringBytes(string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }

        public static byte[] ArraySubToCount(byte[] bytes, int start, int count)
        {
            byte[] retBytes = new byte[count];
            for (int i = 0; i < count; i++)
            {
                retBytes[i] = bytes[start + i];
            }
            return retBytes;
        }
        //从start开始向end之前,含start
        public static byte[] ArraySubStartToEnd(byte[] bytes, int start, int end)
        {
            // Copies the half-open range from start up to end; end equal to start gives an empty
            // array.
            byte[] retBytes = new byte[end - start];
            int cnt = 0;
            for (int i = start; i < end; i++)
            {
                retBytes[cnt++] = bytes[i];
            }
            return retBytes;
        }

        /// <summary>
        /// The parsed number is taken as ticks of 100 nanoseconds, since TimeSpan(long) counts
        /// ticks. It is added to the Unix epoch converted from UTC to local time. A non-numeric
        /// string makes long.Parse throw.
        /// </summary>
        public static DateTime TimeCanvetToDateTime(string timeStamp)
        {
            DateTime dtStart = TimeZoneInfo.ConvertTimeFromUtc(new DateTime(1970, 1, 1), TimeZoneInfo.Local);
            long lTime = long.Parse(timeStamp );
            TimeSpan toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow);
        }

        public static string DateTimeCompare(string a,string b)
        {
            DateTime aa = TimeCanvetToDateTime(a);
            DateTime bb = TimeCanvetToDateTime(b);
            if (aa > bb)
                return ">";
            else if (aa == bb)
                return "=";
            else
                return "<";
        }

        public static int ToInt(object o)
        {
            return Convert.ToInt32(o);
        }

        public static string ToString(object o)
        {
            return o.ToString();
        }

        public static float ToFloat(object o)
        {
            return ToRoundFloat(Convert.ToSingle(o, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Truncates toward zero at two decimals: 1.239 becomes 123.9, then 123, then about 1.23;
        /// -1.239 becomes about -1.23.
        /// </summary>
        public static float ToRoundFloat(float ret)
        {
            ret *= 100;
            ret = (int)ret * 0.01f;
            return ret;
        }

        /// <summary>
        /// Returns a new array one element longer with t last, or a one-element array when ts is
        /// null. The argument array is not changed, so callers must keep the returned one.
        /// </summary>
        public static T[] AddToArray<T>(this T[] ts,T t)
        {
            T[] tsNew = ts;
            if (tsNew == null)
            {
                ts = new T[1];
            }
            else
            {
                ts = new T[ts.Length + 1];
                for (int i = 0; i < tsNew.Length; i++)
                {
                    ts[i] = tsNew[i];
                }
            }
            ts[ts.Length - 1] = t;
            return ts;
        }
    }
}
