/*
 * Packs an array of buff records into a keyed byte record and reads it back, using the same
 * header-plus-value-block layout as the other property bags. Its single key 1 holds the element
 * count followed by length-prefixed BuffPro records. When the array is null or empty, no header
 * entry and no value bytes are written, and reading that record yields an empty array.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace HotfixScript.PropertyData
{
    public class BuffBag : PropertyBasics
    {
        public BuffPro[] buffPros;
        public BuffBag()
        {
        }
        public BuffBag(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }
        public BuffBag(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        public override void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> dir = new System.Collections.Generic.Dictionary<int, int[]>();
            // Header entries are "key,start,count" pieces separated by ';'. A repeated key throws
            // in Add, and an unparsable number is taken as 0.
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
            // Offsets in the header are relative to the value block after the header, hence the
            // rebase.
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // The value block ends the record, so index moves past it for a reader that goes on.
            foreach (var position in dir.Values) index += position[1];
            if (dir.ContainsKey(1))
            {
                var bytes1 = BtConvent.ArraySubToCount(bytes, dir[1][0], dir[1][1]);
                int index1 = 0;
                var aCount = BtConvent.ReadInt(bytes1, ref index1); ;
                // Every element costs at least its 4-byte length prefix. So a 12-byte slice, with
                // 8 bytes left after the count, admits at most 2 elements, and larger counts throw
                // before allocation.
                if (aCount < 0 || aCount > (bytes1.Length - index1) / 4)
                {
                    throw new ArgumentOutOfRangeException("bytes");
                }
                buffPros = new BuffPro[aCount];
                for (int i = 0; i < aCount; i++)
                {
                    var len = BtConvent.ReadInt(bytes1, ref index1);
                    int pIndex = 0;
                    // Each BuffPro parses its own copy of exactly len bytes from offset 0, and
                    // index1 moves by len, so elements cannot overrun each other.
                    buffPros[i] = new BuffPro(BtConvent.ArraySubToCount(bytes1, index1, len), ref pIndex);
                    index1 += len;
                }
            }
            else
            {
                buffPros = new BuffPro[0];
            }

        }

        public override byte[] GetBytes()
        {
            Dictionary<int, byte[]> dir = new System.Collections.Generic.Dictionary<int, byte[]>();
            if (buffPros != null && buffPros.Length > 0)
            {
                List<byte> a = new System.Collections.Generic.List<byte>();
                a.AddRange(BitConverter.GetBytes(buffPros.Length));
                for (int i = 0; i < buffPros.Length; i++)
                {
                    var tepByte = buffPros[i].GetBytes();
                    a.AddRange(BitConverter.GetBytes(tepByte.Length));
                    a.AddRange(tepByte);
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
                // With only one possible entry the start is always 0, so a bag of buffs produces
                // the header "1,0,N;", where N is the full slice length.
                valPosStr += item.Key + "," + (valueBytes.Count) + "," + (vCount) + ";";
                valueBytes.AddRange(item.Value);
            }
            var valPosBytes = BtConvent.GetStringBytes(valPosStr);
            List<byte> allByte = new System.Collections.Generic.List<byte>();
            allByte.AddRange(BitConverter.GetBytes(valPosBytes.Length));
            allByte.AddRange(valPosBytes);
            allByte.AddRange(valueBytes);
            return allByte.ToArray();

        }
    }
}
