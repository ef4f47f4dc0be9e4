/*
 * Reads and writes the soul-shop ad record in a keyed layout: a length-prefixed header string of
 * "key,start,count;" entries, then one value block those entries index into. Key 1 holds the slot
 * count followed by one length-prefixed item per slot, and key 2 holds nextRefshTime as a
 * four-byte int. ApplyBytes parses the header first and then reads only the keys it knows.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace HotfixScript.PropertyData
{
    /// <summary>
    /// Soul-shop ad data: the shop slots (a slot may be null) and the next refresh time in
    /// play-seconds.
    /// </summary>
    public class SoulShopAdPro : PropertyBasics
    {
        public SoulShopAdItem[] soulItems;
        public int nextRefshTime;

        public SoulShopAdPro()
        {
        }
        public SoulShopAdPro(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }
        public SoulShopAdPro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        public override void ApplyBytes(byte[] bytes, ref int index)
        {
            // Header entries map a key to {start, count}. Each non-empty entry needs three
            // comma-separated fields, a field that fails to parse reads as 0, and a repeated key
            // makes Add throw.
            Dictionary<int, int[]> dir = new System.Collections.Generic.Dictionary<int, int[]>();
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
            // From here on, bytes is only the value block, so every start in the header is an
            // offset from its first byte.
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // The value block ends the record, so index moves past it for a reader that goes on.
            foreach (var position in dir.Values) index += position[1];
            if (dir.ContainsKey(1))
            {
                var bytes1 = BtConvent.ArraySubToCount(bytes, dir[1][0], dir[1][1]);
                int index1 = 0;
                var aCount = BtConvent.ReadInt(bytes1, ref index1);
                // Each slot needs at least its four-byte length, so a count above the remaining
                // bytes divided by 4 is rejected before the array is allocated.
                if (aCount < 0 || aCount > (bytes1.Length - index1) / 4)
                {
                    throw new ArgumentOutOfRangeException("bytes");
                }
                soulItems = new SoulShopAdItem[aCount];
                for (int i = 0; i < aCount; i++)
                {
                    var len = BtConvent.ReadInt(bytes1, ref index1);
                    int pIndex = 0;
                    // A length of 0 marks an empty slot.
                    if (len > 0)
                    {
                        // Each item parses from its own sub-array starting at 0. index1 then moves
                        // by the stored length, whatever the item consumed.
                        soulItems[i] = new SoulShopAdItem(BtConvent.ArraySubToCount(bytes1, index1, len), ref pIndex);
                    }
                    index1 += len;
                }
            }
            else
            {
                // A record without key 1 gives an empty array, not null, so a null array written
                // by GetBytes reads back empty.
                soulItems = new SoulShopAdItem[0];
            }
            if (dir.ContainsKey(2))
            {
                var aindex = dir[2][0];
                this.nextRefshTime = BtConvent.ReadInt(bytes, ref aindex);
            }

        }

        public override byte[] GetBytes()
        {
            Dictionary<int, byte[]> dir = new System.Collections.Generic.Dictionary<int, byte[]>();
            // Key 1 is left out for a null or empty array. A null slot is written as length 0 with
            // no body, which ApplyBytes reads back as null.
            if (soulItems != null && soulItems.Length > 0)
            {
                List<byte> a = new System.Collections.Generic.List<byte>();
                a.AddRange(BitConverter.GetBytes(soulItems.Length));
                for (int i = 0; i < soulItems.Length; i++)
                {
                    var tepByte = soulItems[i] == null ? new byte[0] : soulItems[i].GetBytes();
                    a.AddRange(BitConverter.GetBytes(tepByte.Length));
                    a.AddRange(tepByte);
                }
                dir.Add(1, a.ToArray());
            }
            dir.Add(2, BitConverter.GetBytes(this.nextRefshTime));
            string valPosStr = "";
            var enumerator = dir.GetEnumerator();
            List<byte> valueBytes = new List<byte>();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                int vCount = item.Value.Length;
                // Start is the value block's size before this value is appended, so offsets match
                // the emit order. For example, a 30-byte key 1 emitted first gives
                // "1,0,30;2,30,4;".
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
