/*
 * Serializes two int arrays and one int into the keyed header-plus-value-block byte record and
 * back. Keys 1 and 2 hold the arrays as a count followed by raw 4-byte values, and are omitted
 * when an array is null or empty. Key 3 holds the single int and is always written. ApplyBytes
 * rebuilds each array from its slice and reads the int straight from the value block at its
 * offset.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace HotfixScript.PropertyData
{
    public class UpLostLevelPro : PropertyBasics
    {
        public int[] numberMaxHp;
        public int[] numberAddLevelGold;
        public int levelId;
        public UpLostLevelPro()
        {
        }
        public UpLostLevelPro(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }
        public UpLostLevelPro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        public override void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> dir = new System.Collections.Generic.Dictionary<int, int[]>();
            // Each non-empty piece of the header becomes a {start, count} pair in dir; a repeated
            // key throws in Add.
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
            // Starts count from the byte after the header, so the buffer is rebased to index
            // before any slice or read.
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // The value block ends the record, so index moves past it for a reader that goes on.
            foreach (var position in dir.Values) index += position[1];
            if (dir.ContainsKey(1))
            {
                var bytes1 = BtConvent.ArraySubToCount(bytes, dir[1][0], dir[1][1]);
                int index1 = 0;
                var aCount = BtConvent.ReadInt(bytes1, ref index1);
                // Values are plain 4-byte ints, so the count may be at most the remaining bytes
                // over 4. A 12-byte slice has 8 bytes left and allows 2 values.
                if (aCount < 0 || aCount > (bytes1.Length - index1) / 4)
                {
                    throw new ArgumentOutOfRangeException("bytes");
                }
                numberMaxHp = new int[aCount];
                for (int i = 0; i < aCount; i++)
                {
                    numberMaxHp[i] = BtConvent.ReadInt(bytes1, ref index1);
                }
            }
            else
            {
                // An absent key 1 means the writer skipped a null or empty array; both read back
                // as empty.
                numberMaxHp = new int[0];
            }
            if (dir.ContainsKey(2))
            {
                var bytes2 = BtConvent.ArraySubToCount(bytes, dir[2][0], dir[2][1]);
                int index2 = 0;
                var aCount = BtConvent.ReadInt(bytes2, ref index2);
                if (aCount < 0 || aCount > (bytes2.Length - index2) / 4)
                {
                    throw new ArgumentOutOfRangeException("bytes");
                }
                numberAddLevelGold = new int[aCount];
                for (int i = 0; i < aCount; i++)
                {
                    numberAddLevelGold[i] = BtConvent.ReadInt(bytes2, ref index2);
                }
            }
            else
            {
                numberAddLevelGold = new int[0];
            }
            if (dir.ContainsKey(3))
            {
                // levelId is read from the rebased buffer itself rather than a slice, since a
                // single int needs no count. Without key 3 it keeps its current value.
                var aindex = dir[3][0];
                this.levelId = BtConvent.ReadInt(bytes, ref aindex);
            }

        }

        public override byte[] GetBytes()
        {
            Dictionary<int, byte[]> dir = new System.Collections.Generic.Dictionary<int, byte[]>();
            if (numberMaxHp != null && numberMaxHp.Length > 0)
            {
                List<byte> a = new System.Collections.Generic.List<byte>();
                a.AddRange(BitConverter.GetBytes(numberMaxHp.Length));
                for (int i = 0; i < numberMaxHp.Length; i++)
                {
                    a.AddRange(BitConverter.GetBytes(numberMaxHp[i]));
                }
                dir.Add(1, a.ToArray());
            }
            if (numberAddLevelGold != null && numberAddLevelGold.Length > 0)
            {
                List<byte> a = new System.Collections.Generic.List<byte>();
                a.AddRange(BitConverter.GetBytes(numberAddLevelGold.Length));
                for (int i = 0; i < numberAddLevelGold.Length; i++)
                {
                    a.AddRange(BitConverter.GetBytes(numberAddLevelGold[i]));
                }
                dir.Add(2, a.ToArray());
            }
            // levelId is written even when 0, so key 3 is always in the header.
            dir.Add(3, BitConverter.GetBytes(this.levelId));
            string valPosStr = "";
            var enumerator = dir.GetEnumerator();
            List<byte> valueBytes = new List<byte>();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                int vCount = item.Value.Length;
                // Entries are laid end to end. With numberMaxHp holding 2 values (12 bytes),
                // numberAddLevelGold empty and levelId, in that enumeration order, the header
                // reads "1,0,12;3,12,4;" and the value block is 16 bytes.
                valPosStr += item.Key + "," + (valueBytes.Count) + "," + (vCount) + ";";
                valueBytes.AddRange(item.Value);
            }
            var valPosBytes = BtConvent.GetStringBytes(valPosStr);
            List<byte> allByte = new System.Collections.Generic.List<byte>();
            // The 4-byte header length goes first so the reader knows where the header ends and
            // the value block starts.
            allByte.AddRange(BitConverter.GetBytes(valPosBytes.Length));
            allByte.AddRange(valPosBytes);
            allByte.AddRange(valueBytes);
            return allByte.ToArray();

        }
    }
}
