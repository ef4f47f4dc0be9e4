/*
 * Serializes a record of two counters and an optional date to bytes and back. GetBytes writes an
 * int length, then a "key,start,count;" position string, then the value bytes. Each start is an
 * offset into the value block. ApplyBytes reads the position string, slices off the value block,
 * and reads each known key from its offset. Keys that are missing leave their fields unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace HotfixScript.PropertyData
{
    /// <summary>
    /// Daily ad-exchange data: two use counters and the date of the first use.
    /// </summary>
    public class DuihuanAdPro : PropertyBasics
    {
        public int duihuanNum1;
        public int duihuanNum2;
        public string dateTime;

        public DuihuanAdPro()
        {
        }
        /// <summary>
        /// Starts reading at offset 0 of the array.
        /// </summary>
        public DuihuanAdPro(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }
        /// <summary>
        /// Advances the caller's index past this record, so several records can be read back to
        /// back from one array.
        /// </summary>
        public DuihuanAdPro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        public override void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> dir = new System.Collections.Generic.Dictionary<int, int[]>();
            // Each non-empty entry is "key,start,count". For example, "1,0,4;2,4,4;" places
            // counter 1 in value bytes 0 to 3 and counter 2 in bytes 4 to 7.
            string[] valPosStrs = BtConvent.ReadLengthString(bytes, ref index).Split(new char[] { ';' });
            for (int i = 0; i < valPosStrs.Length; i++)
            {
                if (!string.IsNullOrEmpty(valPosStrs[i]))
                {
                    var valPosSplit = valPosStrs[i].Split(new char[] { ',' });
                    int key;
                    // A part that does not parse becomes 0. A repeated key throws at dir.Add.
                    int.TryParse(valPosSplit[0], out key);
                    int start;
                    int.TryParse(valPosSplit[1], out start);
                    int count;
                    int.TryParse(valPosSplit[2], out count);
                    dir.Add(key, new int[] { start, count });
                }
            }
            // After this slice, offset 0 is the first value byte, which matches how GetBytes
            // counts starts.
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // The value block ends the record, so index moves past it for a reader that goes on.
            foreach (var position in dir.Values) index += position[1];
            if (dir.ContainsKey(1))
            {
                var aindex = dir[1][0];
                this.duihuanNum1 = BtConvent.ReadInt(bytes, ref aindex);
            }
            if (dir.ContainsKey(2))
            {
                var aindex = dir[2][0];
                this.duihuanNum2 = BtConvent.ReadInt(bytes, ref aindex);
            }
            if (dir.ContainsKey(3))
            {
                // The string length comes from the entry's count; only the local array element
                // advances, not index.
                this.dateTime = BtConvent.ReadString(bytes, dir[3][1], ref dir[3][0]);
            }

        }

        public override byte[] GetBytes()
        {
            Dictionary<int, byte[]> dir = new System.Collections.Generic.Dictionary<int, byte[]>();
            // Each counter is stored as four bytes in the machine's byte order.
            dir.Add(1, BitConverter.GetBytes(this.duihuanNum1));
            dir.Add(2, BitConverter.GetBytes(this.duihuanNum2));
            // An empty date is not written and reads back as null.
            if (!string.IsNullOrEmpty(dateTime))
            {
                dir.Add(3, BtConvent.GetStringBytes(dateTime));
            }
            string valPosStr = "";
            var enumerator = dir.GetEnumerator();
            List<byte> valueBytes = new List<byte>();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                int vCount = item.Value.Length;
                // The start is the number of value bytes already written, so it is relative to the
                // value block; with no date, two 4-byte counters take starts 0 and 4.
                valPosStr += item.Key + "," + (valueBytes.Count) + "," + (vCount) + ";";
                valueBytes.AddRange(item.Value);
            }
            var valPosBytes = BtConvent.GetStringBytes(valPosStr);
            List<byte> allByte = new System.Collections.Generic.List<byte>();
            // Length prefix of the position string, so a reader knows where the value block
            // begins.
            allByte.AddRange(BitConverter.GetBytes(valPosBytes.Length));
            allByte.AddRange(valPosBytes);
            allByte.AddRange(valueBytes);
            return allByte.ToArray();

        }
    }
}
