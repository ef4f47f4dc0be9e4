/*
 * Defines a treasure record of three ints and a bag holding a count plus an array of those
 * records, each converting to and from the keyed header-plus-value-block byte layout. TreasurePro
 * always writes keys 1 to 3 as 4-byte ints. TreasureBag always writes key 1 as its count, and
 * writes key 2 only for a non-empty array: an element count followed by each TreasurePro's bytes
 * behind a 4-byte length. Reading a bag cuts each element's slice and hands it to the TreasurePro
 * byte constructor, which parses it from offset 0.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace HotfixScript.PropertyData
{
    public class TreasurePro
    {
        /// <summary>
        /// Shared cursor that each getter resets to 0, so every ReadInt starts at the front of its
        /// 4-byte array.
        /// </summary>
        private int _i;
        /// <summary>
        /// Stays null until set, so the getter yields 0; the other two backing arrays follow the
        /// same rule.
        /// </summary>
        private byte[] sourceConfigIdBytes;
        public int sourceConfigId
        {
            get
            {
                if (sourceConfigIdBytes == null) return 0;
                else
                {
                    _i = 0;
                    return BtConvent.ReadInt(sourceConfigIdBytes, ref _i);
                }
            }
            set
            {
                this.sourceConfigIdBytes = BitConverter.GetBytes(value);
            }
        }
        private byte[] configIdBytes;
        public int configId
        {
            get
            {
                if (configIdBytes == null) return 0;
                else
                {
                    _i = 0;
                    return BtConvent.ReadInt(configIdBytes, ref _i);
                }
            }
            set
            {
                this.configIdBytes = BitConverter.GetBytes(value);
            }
        }
        private byte[] levelBytes;
        public int level
        {
            get
            {
                if (levelBytes == null) return 0;
                else
                {
                    _i = 0;
                    return BtConvent.ReadInt(levelBytes, ref _i);
                }
            }
            set
            {
                this.levelBytes = BitConverter.GetBytes(value);
            }
        }
        public TreasurePro()
        {
        }
        public TreasurePro(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }
        public TreasurePro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        public void ApplyBytes(byte[] bytes, ref int index)
        {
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
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // The value block ends the record, so index moves past it for a reader that goes on.
            foreach (var position in dir.Values) index += position[1];
            // Keys present in the header are read at their start offsets. Missing keys leave the
            // property as it was, which is 0 on a fresh instance.
            if (dir.ContainsKey(1))
            {
                var aindex = dir[1][0];
                this.sourceConfigId = BtConvent.ReadInt(bytes, ref aindex);
            }
            if (dir.ContainsKey(2))
            {
                var aindex = dir[2][0];
                this.configId = BtConvent.ReadInt(bytes, ref aindex);
            }
            if (dir.ContainsKey(3))
            {
                var aindex = dir[3][0];
                this.level = BtConvent.ReadInt(bytes, ref aindex);
            }

        }

        public byte[] GetBytes()
        {
            Dictionary<int, byte[]> dir = new System.Collections.Generic.Dictionary<int, byte[]>();
            // All three values are written even when 0, giving a 12-byte value block with starts
            // 0, 4 and 8 in enumeration order.
            dir.Add(1, BitConverter.GetBytes(this.sourceConfigId));
            dir.Add(2, BitConverter.GetBytes(this.configId));
            dir.Add(3, BitConverter.GetBytes(this.level));
            string valPosStr = "";
            var enumerator = dir.GetEnumerator();
            List<byte> valueBytes = new List<byte>();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                int vCount = item.Value.Length;
                valPosStr += item.Key + "," + (valueBytes.Count) + "," + (vCount) + ";";
                valueBytes.AddRange(item.Value);
            }
            var valPosBytes = BtConvent.GetStringBytes(valPosStr);
            List<byte> allByte = new System.Collections.Generic.List<byte>();
            // The length-prefixed header goes first and the value block after, which is the order
            // ApplyBytes expects.
            allByte.AddRange(BitConverter.GetBytes(valPosBytes.Length));
            allByte.AddRange(valPosBytes);
            allByte.AddRange(valueBytes);
            return allByte.ToArray();

        }
    }

    public class TreasureBag : PropertyBasics
    {
        public int findCount;
        public TreasurePro[] treasures;

        public TreasureBag()
        {
        }
        public TreasureBag(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }
        public TreasureBag(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        public override void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> dir = new System.Collections.Generic.Dictionary<int, int[]>();
            // Header entries are "key,start,count;" text. A duplicate key throws in Add, and an
            // unparsable number reads as 0.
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
            // Starts in the header count from the first byte after it, so the reads below use the
            // buffer from index onward.
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // Adding every count moves index to the end of this record. This holds because the
            // writer places the entries back to back with no gaps.
            foreach (var position in dir.Values) index += position[1];
            // findCount is read as a 4-byte int at key 1's offset; without key 1 it keeps its
            // current value.
            if (dir.ContainsKey(1))
            {
                var aindex = dir[1][0];
                this.findCount = BtConvent.ReadInt(bytes, ref aindex);
            }
            if (dir.ContainsKey(2))
            {
                var bytes2 = BtConvent.ArraySubToCount(bytes, dir[2][0], dir[2][1]);
                int index2 = 0;
                var aCount = BtConvent.ReadInt(bytes2, ref index2); ;
                // Each element needs at least its 4-byte length prefix, so the count may not
                // exceed the remaining bytes divided by 4. With 3 elements of 32 bytes each, the
                // slice is 4 + 3×(4+32) = 112 bytes and the limit is 108/4 = 27.
                if (aCount < 0 || aCount > (bytes2.Length - index2) / 4)
                {
                    throw new ArgumentOutOfRangeException("bytes");
                }
                treasures = new TreasurePro[aCount];
                for (int i = 0; i < aCount; i++)
                {
                    var len = BtConvent.ReadInt(bytes2, ref index2);
                    int pIndex = 0;
                    // Each TreasurePro gets a copy of exactly len bytes and parses from 0. index2
                    // then moves by len, keeping the next length prefix aligned.
                    treasures[i] = new TreasurePro(BtConvent.ArraySubToCount(bytes2, index2, len), ref pIndex);
                    index2 += len;
                }
            }
            else
            {
                // No key 2 means the writer had a null or empty array, so both return as an empty
                // array.
                treasures = new TreasurePro[0];
            }

        }

        public override byte[] GetBytes()
        {
            Dictionary<int, byte[]> dir = new System.Collections.Generic.Dictionary<int, byte[]>();
            // findCount is always written, so even an empty bag has key 1 with 4 bytes.
            dir.Add(1, BitConverter.GetBytes(this.findCount));
            if (treasures != null && treasures.Length > 0)
            {
                List<byte> a = new System.Collections.Generic.List<byte>();
                a.AddRange(BitConverter.GetBytes(treasures.Length));
                for (int i = 0; i < treasures.Length; i++)
                {
                    var tepByte = treasures[i].GetBytes();
                    a.AddRange(BitConverter.GetBytes(tepByte.Length));
                    a.AddRange(tepByte);
                }
                dir.Add(2, a.ToArray());
            }
            string valPosStr = "";
            var enumerator = dir.GetEnumerator();
            List<byte> valueBytes = new List<byte>();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                int vCount = item.Value.Length;
                // For findCount and a 112-byte treasure slice enumerated in that order, the header
                // is "1,0,4;2,4,112;".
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
