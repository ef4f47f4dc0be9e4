/*
 * Holds four int properties of a buff as raw 4-byte arrays and converts them to and from a keyed
 * byte record. GetBytes writes all four under keys 1 to 4, each as 4 bytes, so a written record
 * has a 16-byte value block. ApplyBytes reads whichever keys the header lists and leaves the rest
 * untouched. BuffBag carries these records, each behind its own length prefix.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace HotfixScript.PropertyData
{
    public class BuffPro
    {
        /// <summary>
        /// Shared read cursor that every getter resets to 0 before ReadInt, so each getter reads
        /// its array from the first byte.
        /// </summary>
        private int _i;
        /// <summary>
        /// This and the other three backing arrays stay null until their setter runs, which makes
        /// the getter return 0. The setter stores the value's BitConverter bytes.
        /// </summary>
        private byte[] IdBytes;
        public int Id
        {
            get
            {
                if (IdBytes == null) return 0;
                else
                {
                    _i = 0;
                    return BtConvent.ReadInt(IdBytes, ref _i);
                }
            }
            set
            {
                this.IdBytes = BitConverter.GetBytes(value);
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
        private byte[] currLayerBytes;
        public int currLayer
        {
            get
            {
                if (currLayerBytes == null) return 0;
                else
                {
                    _i = 0;
                    return BtConvent.ReadInt(currLayerBytes, ref _i);
                }
            }
            set
            {
                this.currLayerBytes = BitConverter.GetBytes(value);
            }
        }
        private byte[] lifeMilliTimeBytes;
        public int lifeMilliTime
        {
            get
            {
                if (lifeMilliTimeBytes == null) return 0;
                else
                {
                    _i = 0;
                    return BtConvent.ReadInt(lifeMilliTimeBytes, ref _i);
                }
            }
            set
            {
                this.lifeMilliTimeBytes = BitConverter.GetBytes(value);
            }
        }
        public BuffPro()
        {
        }
        public BuffPro(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }
        public BuffPro(byte[] bytes, ref int index)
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
            // A key present in the header is read as a 4-byte int at its start offset within the
            // value block; only the start is used. An absent key keeps the property's current
            // value, which is 0 on a new instance.
            if (dir.ContainsKey(1))
            {
                var aindex = dir[1][0];
                this.Id = BtConvent.ReadInt(bytes, ref aindex);
            }
            if (dir.ContainsKey(2))
            {
                var aindex = dir[2][0];
                this.configId = BtConvent.ReadInt(bytes, ref aindex);
            }
            if (dir.ContainsKey(3))
            {
                var aindex = dir[3][0];
                this.currLayer = BtConvent.ReadInt(bytes, ref aindex);
            }
            if (dir.ContainsKey(4))
            {
                var aindex = dir[4][0];
                this.lifeMilliTime = BtConvent.ReadInt(bytes, ref aindex);
            }

        }

        public byte[] GetBytes()
        {
            Dictionary<int, byte[]> dir = new System.Collections.Generic.Dictionary<int, byte[]>();
            // Unset properties are written as 0, since their getters return 0 for a null array, so
            // every written record carries all four keys.
            dir.Add(1, BitConverter.GetBytes(this.Id));
            dir.Add(2, BitConverter.GetBytes(this.configId));
            dir.Add(3, BitConverter.GetBytes(this.currLayer));
            dir.Add(4, BitConverter.GetBytes(this.lifeMilliTime));
            string valPosStr = "";
            var enumerator = dir.GetEnumerator();
            List<byte> valueBytes = new List<byte>();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                int vCount = item.Value.Length;
                // Four 4-byte values get starts 0, 4, 8 and 12 in enumeration order, and each
                // count is 4.
                valPosStr += item.Key + "," + (valueBytes.Count) + "," + (vCount) + ";";
                valueBytes.AddRange(item.Value);
            }
            var valPosBytes = BtConvent.GetStringBytes(valPosStr);
            List<byte> allByte = new System.Collections.Generic.List<byte>();
            // The header length is written as a 4-byte int ahead of the header bytes. The value
            // block follows with no length of its own, and a reader finds its end by summing the
            // header counts.
            allByte.AddRange(BitConverter.GetBytes(valPosBytes.Length));
            allByte.AddRange(valPosBytes);
            allByte.AddRange(valueBytes);
            return allByte.ToArray();

        }
    }
}
