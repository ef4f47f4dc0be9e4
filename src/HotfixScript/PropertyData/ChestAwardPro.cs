/*
 * Serializes a single int array under key 1 of the keyed header-plus-value-block record and reads
 * it back. Unlike the bags of records, elements here are raw 4-byte ints with no per-element
 * length, so the slice is simply a count followed by that many ints.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace HotfixScript.PropertyData
{
    public class ChestAwardPro : PropertyBasics
    {
        public int[] cds;

        public ChestAwardPro()
        {
        }
        public ChestAwardPro(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }
        public ChestAwardPro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        public override void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> dir = new System.Collections.Generic.Dictionary<int, int[]>();
            // An unparsable header number becomes 0, and a repeated key throws in Add.
            string[] valPosStrs = BtConvent.ReadLengthString(bytes, ref index).Split(new char[] { ';' });
            for (int i = 0; i < valPosStrs.Length; i++)
            {
                if (!string.IsNullOrEmpty(valPosStrs[i]))
                {
                    var valPosSplit = valPosStrs[i].Split(new char[] { ',' });
                    int key;
                    int.TryParse(valPosSplit[0], out key);
                    int start;
                    int.TryParse(valPosSplit[1], out start);
                    int count;
                    int.TryParse(valPosSplit[2], out count);
                    dir.Add(key, new int[] { start, count });
                }
            }
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // The value block ends the record, so index moves past it for a reader that goes on.
            foreach (var position in dir.Values) index += position[1];
            if (dir.ContainsKey(1))
            {
                // Only this slice of dir[1][1] bytes is read, starting with the 4-byte element
                // count.
                var bytes1 = BtConvent.ArraySubToCount(bytes, dir[1][0], dir[1][1]);
                int index1 = 0;
                var aCount = BtConvent.ReadInt(bytes1, ref index1);
                // Each int takes exactly 4 bytes, so the count is capped by the bytes left after
                // it divided by 4. A 16-byte slice leaves 12 bytes and allows up to 3 values.
                if (aCount < 0 || aCount > (bytes1.Length - index1) / 4)
                {
                    throw new ArgumentOutOfRangeException("bytes");
                }
                cds = new int[aCount];
                for (int i = 0; i < aCount; i++)
                {
                    cds[i] = BtConvent.ReadInt(bytes1, ref index1);
                }
            }
            else
            {
                // Key 1 is missing when the writer had a null or empty array, so both come back as
                // an empty array.
                cds = new int[0];
            }

        }

        public override byte[] GetBytes()
        {
            Dictionary<int, byte[]> dir = new System.Collections.Generic.Dictionary<int, byte[]>();
            if (cds != null && cds.Length > 0)
            {
                List<byte> a = new System.Collections.Generic.List<byte>();
                a.AddRange(BitConverter.GetBytes(cds.Length));
                for (int i = 0; i < cds.Length; i++)
                {
                    a.AddRange(BitConverter.GetBytes(cds[i]));
                }
                dir.Add(1, a.ToArray());
            }
            string valPosStr = "";
            var enumerator = dir.GetEnumerator();
            List<byte> valueBytes = new List<byte>();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                int vCount = item.Value.Length;
                // With the one key the header is "1,0,N;", where N is 4 plus 4 per value; for
                // example, N is 12 for two values.
                valPosStr += item.Key + "," + (valueBytes.Count) + "," + (vCount) + ";";
                valueBytes.AddRange(item.Value);
            }
            var valPosBytes = BtConvent.GetStringBytes(valPosStr);
            List<byte> allByte = new System.Collections.Generic.List<byte>();
            allByte.AddRange(BitConverter.GetBytes(valPosBytes.Length));
            // Header bytes come after their 4-byte length and before the value block, which is the
            // order ApplyBytes reads them in.
            allByte.AddRange(valPosBytes);
            allByte.AddRange(valueBytes);
            return allByte.ToArray();

        }
    }
}
