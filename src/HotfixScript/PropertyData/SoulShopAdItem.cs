/*
 * Converts a pair of int fields to and from the keyed header-plus-value-block byte record, under
 * keys 1 and 2, each a 4-byte int. Both are always written, so a written record's value block is 8
 * bytes.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace HotfixScript.PropertyData
{
    public class SoulShopAdItem
    {
        public int summonerId;
        public int starLevel;
        public SoulShopAdItem()
        {
        }
        public SoulShopAdItem(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }
        public SoulShopAdItem(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        public void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> dir = new System.Collections.Generic.Dictionary<int, int[]>();
            // The header text lists "key,start,count" entries split by ';'. A repeated key throws
            // in Add, and an entry with fewer than three comma parts throws on the indexing below.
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
            // Each field is read as an int from its start offset in the value block. A key missing
            // from the header leaves that field as it was.
            if (dir.ContainsKey(1))
            {
                var aindex = dir[1][0];
                this.summonerId = BtConvent.ReadInt(bytes, ref aindex);
            }
            if (dir.ContainsKey(2))
            {
                var aindex = dir[2][0];
                this.starLevel = BtConvent.ReadInt(bytes, ref aindex);
            }

        }

        public byte[] GetBytes()
        {
            Dictionary<int, byte[]> dir = new System.Collections.Generic.Dictionary<int, byte[]>();
            // Current values are written as they are, 0 included, so both keys are always present.
            dir.Add(1, BitConverter.GetBytes(this.summonerId));
            dir.Add(2, BitConverter.GetBytes(this.starLevel));
            string valPosStr = "";
            var enumerator = dir.GetEnumerator();
            List<byte> valueBytes = new List<byte>();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                int vCount = item.Value.Length;
                // Two 4-byte values get starts 0 and 4 in enumeration order, giving a header such
                // as "1,0,4;2,4,4;".
                valPosStr += item.Key + "," + (valueBytes.Count) + "," + (vCount) + ";";
                valueBytes.AddRange(item.Value);
            }
            var valPosBytes = BtConvent.GetStringBytes(valPosStr);
            List<byte> allByte = new System.Collections.Generic.List<byte>();
            // The 4-byte header length precedes the header so ApplyBytes can find where the value
            // block begins.
            allByte.AddRange(BitConverter.GetBytes(valPosBytes.Length));
            allByte.AddRange(valPosBytes);
            allByte.AddRange(valueBytes);
            return allByte.ToArray();

        }
    }
}
