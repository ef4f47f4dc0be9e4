/*
 * Converts a bag of item, equipment and skill records into a keyed byte record and back. GetBytes
 * packs each non-empty array under a numeric key (1 items, 2 equips, 3 skills) into one value
 * block, and puts a text header of "key,start,count;" entries in front of it. ApplyBytes parses
 * that header, cuts each keyed slice out and rebuilds the array element by element through the
 * element type's byte constructor. The byte[] constructor starts at offset 0; the other continues
 * from a caller's index.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace HotfixScript.PropertyData
{
    public class BattleBag : PropertyBasics
    {
        public ItemPro[] items;
        public EquipPro[] equips;
        public SkillPro[] skills;
        public BattleBag()
        {
        }
        public BattleBag(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }
        public BattleBag(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }

        private int _i;
        public override void ApplyBytes(byte[] bytes, ref int index)
        {
            // Maps each header key to its {start, count} within the value block. A repeated key
            // makes Add throw ArgumentException. A number that fails to parse becomes 0, because
            // TryParse sets its out value to 0 and the result is ignored.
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
            // Header starts count from the first byte after the header, because the writer records
            // valueBytes.Count. So the buffer is rebased to that point before any slice is taken.
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // The value block ends the record, so index moves past it for a reader that goes on.
            foreach (var position in dir.Values) index += position[1];
            if (dir.ContainsKey(1))
            {
                var bytes1 = BtConvent.ArraySubToCount(bytes, dir[1][0], dir[1][1]);
                int index1 = 0;
                var aCount = BtConvent.ReadInt(bytes1, ref index1); ;
                // Each element needs at least its 4-byte length, so a count above the remaining
                // bytes divided by 4 cannot fit and is rejected before allocation. For example, a
                // 20-byte slice leaves 16 bytes after the count, allowing at most 4 elements.
                if (aCount < 0 || aCount > (bytes1.Length - index1) / 4)
                {
                    throw new ArgumentOutOfRangeException("bytes");
                }
                items = new ItemPro[aCount];
                for (int i = 0; i < aCount; i++)
                {
                    var len = BtConvent.ReadInt(bytes1, ref index1);
                    int pIndex = 0;
                    // The element gets exactly len bytes and its own index starting at 0, so it
                    // never reads into the next element. index1 then moves by len itself rather
                    // than by what the element consumed.
                    items[i] = new ItemPro(BtConvent.ArraySubToCount(bytes1, index1, len), ref pIndex);
                    index1 += len;
                }
            }
            else
            {
                // A missing key means the writer had a null or empty array, so both come back as
                // an empty array.
                items = new ItemPro[0];
            }
            if (dir.ContainsKey(2))
            {
                var bytes2 = BtConvent.ArraySubToCount(bytes, dir[2][0], dir[2][1]);
                int index2 = 0;
                var aCount = BtConvent.ReadInt(bytes2, ref index2); ;
                if (aCount < 0 || aCount > (bytes2.Length - index2) / 4)
                {
                    throw new ArgumentOutOfRangeException("bytes");
                }
                equips = new EquipPro[aCount];
                for (int i = 0; i < aCount; i++)
                {
                    var len = BtConvent.ReadInt(bytes2, ref index2);
                    int pIndex = 0;
                    equips[i] = new EquipPro(BtConvent.ArraySubToCount(bytes2, index2, len), ref pIndex);
                    index2 += len;
                }
            }
            else
            {
                equips = new EquipPro[0];
            }
            if (dir.ContainsKey(3))
            {
                var bytes3 = BtConvent.ArraySubToCount(bytes, dir[3][0], dir[3][1]);
                int index3 = 0;
                var aCount = BtConvent.ReadInt(bytes3, ref index3); ;
                if (aCount < 0 || aCount > (bytes3.Length - index3) / 4)
                {
                    throw new ArgumentOutOfRangeException("bytes");
                }
                skills = new SkillPro[aCount];
                for (int i = 0; i < aCount; i++)
                {
                    var len = BtConvent.ReadInt(bytes3, ref index3);
                    int pIndex = 0;
                    skills[i] = new SkillPro(BtConvent.ArraySubToCount(bytes3, index3, len), ref pIndex);
                    index3 += len;
                }
            }
            else
            {
                skills = new SkillPro[0];
            }

        }

        public override byte[] GetBytes()
        {
            Dictionary<int, byte[]> dir = new System.Collections.Generic.Dictionary<int, byte[]>();
            // A null or empty array writes no entry at all, which ApplyBytes maps back to an empty
            // array. Each element is its GetBytes output preceded by its 4-byte length, and
            // BitConverter uses the machine's byte order.
            if (items != null && items.Length > 0)
            {
                List<byte> a = new System.Collections.Generic.List<byte>();
                a.AddRange(BitConverter.GetBytes(items.Length));
                for (int i = 0; i < items.Length; i++)
                {
                    var tepByte = items[i].GetBytes();
                    a.AddRange(BitConverter.GetBytes(tepByte.Length));
                    a.AddRange(tepByte);
                }
                dir.Add(1, a.ToArray());
            }
            if (equips != null && equips.Length > 0)
            {
                List<byte> a = new System.Collections.Generic.List<byte>();
                a.AddRange(BitConverter.GetBytes(equips.Length));
                for (int i = 0; i < equips.Length; i++)
                {
                    var tepByte = equips[i].GetBytes();
                    a.AddRange(BitConverter.GetBytes(tepByte.Length));
                    a.AddRange(tepByte);
                }
                dir.Add(2, a.ToArray());
            }
            if (skills != null && skills.Length > 0)
            {
                List<byte> a = new System.Collections.Generic.List<byte>();
                a.AddRange(BitConverter.GetBytes(skills.Length));
                for (int i = 0; i < skills.Length; i++)
                {
                    var tepByte = skills[i].GetBytes();
                    a.AddRange(BitConverter.GetBytes(tepByte.Length));
                    a.AddRange(tepByte);
                }
                dir.Add(3, a.ToArray());
            }
            string valPosStr = "";
            var enumerator = dir.GetEnumerator();
            List<byte> valueBytes = new List<byte>();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                int vCount = item.Value.Length;
                // Each start is the size of the value block before this entry, so entries sit back
                // to back. With a 24-byte items slice, no equips and an 8-byte skills slice,
                // enumerated in that order, the header reads "1,0,24;3,24,8;".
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
