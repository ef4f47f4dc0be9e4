/*
 * Encodes and decodes five game records (settings, summoned units, formation data, summon counts,
 * player data) to and from one shared byte layout. Each GetBytes collects its fields into a
 * key-to-bytes map and appends the values into one value block. It then emits a 4-byte length, a
 * text header of "key,start,length;" entries, and the value block. ApplyBytes reads the header
 * back into a key-to-position map, slices off the value block, and reads back only the keys
 * present, then moves the caller's index past the record. Reader and writer must use the same
 * numeric key for each field.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript.PropertyData
{
    /// <summary>
    /// Settings record holding one optional string under key 1; it overrides the PropertyBasics
    /// encode and decode hooks.
    /// </summary>
    public class SettingPro : PropertyBasics
    {
        /// <summary>
        /// Scratch read offset for the property getters, reset to 0 before every read because the
        /// read helpers advance it by reference.
        /// </summary>
        int _i;

        /// <summary>
        /// 储存的时间.格式yyyyMMddHHmmss
        /// </summary>
        public string saveDate
        {
            // Returns "" until a value has been set or decoded, and otherwise decodes the whole
            // stored array as one string.
            get
            {
                if (saveDateBytes == null) return "";
                _i = 0;
                return BtConvent.ReadString(saveDateBytes, saveDateBytes.Length, ref _i);
            }
            set
            {
                // Stores the encoded bytes rather than the string, so GetBytes re-encodes through
                // the getter.
                saveDateBytes = BtConvent.GetStringBytes(value);
            }
        }
        byte[] saveDateBytes;

        public SettingPro() { }
        /// <summary>
        /// Decodes a buffer that holds exactly one record starting at offset 0.
        /// </summary>
        public SettingPro(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }
        /// <summary>
        /// Decodes a record that starts at index inside a larger buffer; afterwards index points
        /// past the record, so several records can be read back to back.
        /// </summary>
        public SettingPro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        /// <summary>
        /// Decoding has three stages: parse the header text into key -&gt; {start, count}, cut the
        /// buffer down to the value block, then read each known key from its start. Keys the header
        /// lacks leave the matching property unchanged.
        /// </summary>
        public override void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> valuePosition = new Dictionary<int, int[]>();
            // Splitting on ';' leaves an empty last item because the writer ends every entry with
            // ';', which is why empty items are skipped.
            string[] valPosStrs = BtConvent.ReadLengthString(bytes, ref index).Split(';');
            for (int i = 0; i < valPosStrs.Length; i++)
            {
                //如果第 i 个派对不为空（有效），那么进一步操作
                if (!string.IsNullOrEmpty(valPosStrs[i]))
                {
                    //从第 i 个派对切割成三个字段，代表 key、start、count。
                    string[] valPosSplit = valPosStrs[i].Split(',');
                    // A field that fails to parse becomes 0 rather than throwing. An entry with
                    // fewer than three comma fields throws on the missing index.
                    int key;
                    int.TryParse(valPosSplit[0], out key);
                    int start;
                    int.TryParse(valPosSplit[1], out start);
                    int count;
                    int.TryParse(valPosSplit[2], out count);
                    // A key that appears twice in the header makes Add throw, so every key may
                    // appear only once per record.
                    valuePosition.Add(key, new int[2] { start, count });
                }
            }


            // Starts in the header are offsets from the start of the value block, not from the
            // buffer, so the buffer is cut at index before any value is read.
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // The value block ends the record, so index moves past it for a reader that goes on.
            foreach (var position in valuePosition.Values) index += position[1];
            if (valuePosition.ContainsKey(1))
            {
                // The stored count bounds the string read, so the string is taken from exactly the
                // bytes GetBytes wrote for key 1.
                saveDate = BtConvent.ReadString(bytes, valuePosition[1][1], ref valuePosition[1][0]);
            }

        }


        /// <summary>
        /// Produces [4-byte header length][header text][value bytes]. An empty saveDate adds no
        /// entry, so decoding such a record leaves saveDate untouched.
        /// </summary>
        public override byte[] GetBytes()
        {

            Dictionary<int, byte[]> valBytes = new Dictionary<int, byte[]>();
            if (!string.IsNullOrEmpty(saveDate))
            {
                valBytes.Add(1, BtConvent.GetStringBytes(saveDate));
            }

            string valPosStr = "";//保存键，字节数组开始位，字节数组长度
            var valBytesIterator = valBytes.GetEnumerator();
            //创建同步列表
            List<byte> bytes = new List<byte>();
            byte[] valPosBytes;
            // Each entry's start is the value block's size before its bytes are appended, so
            // starts run cumulatively whatever order the map yields.
            while (valBytesIterator.MoveNext())
            {
                KeyValuePair<int, byte[]> keyVal = valBytesIterator.Current;
                int len = keyVal.Value.Length;
                valPosStr += keyVal.Key.ToString() + "," + bytes.Count + "," + len + ";";
                bytes.AddRange(keyVal.Value);
            }
            valPosBytes = BtConvent.GetStringBytes(valPosStr);


            List<byte> list = new List<byte>();
            // BitConverter writes the length in the machine's byte order, so the reader must use
            // that same order.
            list.AddRange(BitConverter.GetBytes(valPosBytes.Length));
            list.AddRange(valPosBytes);
            list.AddRange(bytes);
            return list.ToArray();
        }
    }
    /// <summary>
    /// Summoned-unit record with five int fields under keys 1, 2, 3, 4 and 9; unlike SettingPro it
    /// does not derive from PropertyBasics.
    /// </summary>
    public class SummonedPro
    {
        /// <summary>
        /// Shared scratch offset for all five getters, reset before each read.
        /// </summary>
        int _i;
        /// <summary>
        /// 召唤物的ID，必须是唯一的
        /// </summary>
        public int Id
        {
            get
            {
                // A property that was never set reads as 0, the same as a stored 0.
                if (IdBytes == null) return 0;
                _i = 0;
                return BtConvent.ReadInt(IdBytes, ref _i);
            }
            set
            {
                IdBytes = BitConverter.GetBytes(value);
            }
        }
        byte[] IdBytes;
        /// <summary>
        /// [游戏中无法被修改]  召唤物类型ID
        /// </summary>
        public int configId
        {
            get
            {
                if (configIdBytes == null) return 0;
                _i = 0;
                return BtConvent.ReadInt(configIdBytes, ref _i);
            }
            set
            {
                configIdBytes = BitConverter.GetBytes(value);
            }
        }
        byte[] configIdBytes;
        public int level
        {
            get
            {
                if (levelBytes == null) return 0;
                _i = 0;
                return BtConvent.ReadInt(levelBytes, ref _i);
            }
            set
            {
                levelBytes = BitConverter.GetBytes(value);
            }
        }
        byte[] levelBytes;
        public int starLevel
        {
            get
            {
                if (starLevelBytes == null) return 0;
                _i = 0;
                return BtConvent.ReadInt(starLevelBytes, ref _i);
            }
            set
            {
                starLevelBytes = BitConverter.GetBytes(value);
            }
        }
        byte[] starLevelBytes;
        public int quality
        {
            get
            {
                if (qualityBytes == null) return 0;
                _i = 0;
                return BtConvent.ReadInt(qualityBytes, ref _i);
            }
            set
            {
                qualityBytes = BitConverter.GetBytes(value);
            }
        }
        byte[] qualityBytes;

        public SummonedPro() { }
        public SummonedPro(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }
        public SummonedPro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        /// <summary>
        /// Same header-then-values decoding as the settings record, with four-byte int reads for
        /// every key.
        /// </summary>
        public void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> valuePosition = new Dictionary<int, int[]>();
            string[] valPosStrs = BtConvent.ReadLengthString(bytes, ref index).Split(';');
            for (int i = 0; i < valPosStrs.Length; i++)
            {
                //如果第 i 个派对不为空（有效），那么进一步操作
                if (!string.IsNullOrEmpty(valPosStrs[i]))
                {
                    //从第 i 个派对切割成三个字段，代表 key、start、count。
                    string[] valPosSplit = valPosStrs[i].Split(',');
                    int key;
                    int.TryParse(valPosSplit[0], out key);
                    int start;
                    int.TryParse(valPosSplit[1], out start);
                    int count;
                    int.TryParse(valPosSplit[2], out count);
                    valuePosition.Add(key, new int[2] { start, count });
                }
            }


            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // With all five ints present, the counts are 4 each, so index moves 20 bytes beyond
            // the header.
            foreach (var position in valuePosition.Values) index += position[1];
            if (valuePosition.ContainsKey(1))
            {
                // ReadInt advances the start stored in the map, which is harmless because each key
                // is read only once.
                Id = (BtConvent.ReadInt(bytes, ref valuePosition[1][0]));
            }
            if (valuePosition.ContainsKey(2))
            {
                configId = (BtConvent.ReadInt(bytes, ref valuePosition[2][0]));
            }
            if (valuePosition.ContainsKey(3))
            {
                level = (BtConvent.ReadInt(bytes, ref valuePosition[3][0]));
            }
            if (valuePosition.ContainsKey(4))
            {
                starLevel = (BtConvent.ReadInt(bytes, ref valuePosition[4][0]));
            }
            // The key for quality is 9, not 5. Keys 5 to 8 are unused here, and both sides must
            // keep 9.
            if (valuePosition.ContainsKey(9))
            {
                quality = (BtConvent.ReadInt(bytes, ref valuePosition[9][0]));
            }
        }

        /// <summary>
        /// Every field is always written, including zeros, so a decoded copy always sets all five
        /// properties.
        /// </summary>
        public byte[] GetBytes()
        {
            Dictionary<int, byte[]> valBytes = new Dictionary<int, byte[]>();
            valBytes.Add(1, BitConverter.GetBytes(Id));
            valBytes.Add(2, BitConverter.GetBytes(configId));
            valBytes.Add(3, BitConverter.GetBytes(level));
            valBytes.Add(4, BitConverter.GetBytes(starLevel));
            valBytes.Add(9, BitConverter.GetBytes(quality));

            string valPosStr = "";//保存键，字节数组开始位，字节数组长度
            var valBytesIterator = valBytes.GetEnumerator();
            //创建同步列表
            List<byte> bytes = new List<byte>();
            byte[] valPosBytes;
            while (valBytesIterator.MoveNext())
            {
                KeyValuePair<int, byte[]> keyVal = valBytesIterator.Current;
                int len = keyVal.Value.Length;
                // With keys added 1,2,3,4,9 this builds "1,0,4;2,4,4;3,8,4;4,12,4;9,16,4;" and a
                // 20-byte value block.
                valPosStr += keyVal.Key.ToString() + "," + bytes.Count + "," + len + ";";
                bytes.AddRange(keyVal.Value);
            }
            valPosBytes = BtConvent.GetStringBytes(valPosStr);


            List<byte> list = new List<byte>();
            list.AddRange(BitConverter.GetBytes(valPosBytes.Length));
            list.AddRange(valPosBytes);
            list.AddRange(bytes);
            return list.ToArray();
        }
    }

    /// <summary>
    /// Formation record of plain fields: three ints, two int arrays under keys 4 and 5, and two
    /// ratio ints under keys 6 and 7.
    /// </summary>
    public class FormationDataPro
    {
        /// <summary>
        /// 召唤物ID，指向此对象的ID
        /// </summary>
        public int summonerId;
        /// <summary>
        /// 类型ID
        /// </summary>
        public int configId;
        /// <summary>
        /// 当前自身等级
        /// </summary>
        public int level;
        /// <summary>
        /// 升级消耗的各道具数量
        /// </summary>
        public int[] upLevelCostNumber;
        /// <summary>
        /// 升级和攻击 所使用的道具数量
        /// </summary>
        public int[] attackNumber;
        /// <summary>
        /// 升级消耗系数
        /// </summary>
        public int uplevelRatio;
        /// <summary>
        /// 攻击系数
        /// </summary>
        public int attackRatio;


        public FormationDataPro() { }
        public FormationDataPro(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }
        public FormationDataPro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        /// <summary>
        /// Scalars missing from the header keep their current value. A missing array key instead
        /// resets that array to empty, so after decoding the arrays are never null.
        /// </summary>
        public void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> valuePosition = new Dictionary<int, int[]>();
            string[] valPosStrs = BtConvent.ReadLengthString(bytes, ref index).Split(';');
            for (int i = 0; i < valPosStrs.Length; i++)
            {
                //如果第 i 个派对不为空（有效），那么进一步操作
                if (!string.IsNullOrEmpty(valPosStrs[i]))
                {
                    //从第 i 个派对切割成三个字段，代表 key、start、count。
                    string[] valPosSplit = valPosStrs[i].Split(',');
                    int key;
                    int.TryParse(valPosSplit[0], out key);
                    int start;
                    int.TryParse(valPosSplit[1], out start);
                    int count;
                    int.TryParse(valPosSplit[2], out count);
                    valuePosition.Add(key, new int[2] { start, count });
                }
            }


            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // Index advances by the sum of every entry's count, including both array entries.
            foreach (var position in valuePosition.Values) index += position[1];
            if (valuePosition.ContainsKey(1))
            {
                summonerId = BtConvent.ReadInt(bytes, ref valuePosition[1][0]);
            }
            if (valuePosition.ContainsKey(2))
            {
                configId = BtConvent.ReadInt(bytes, ref valuePosition[2][0]);
            }
            if (valuePosition.ContainsKey(3))
            {
                level = BtConvent.ReadInt(bytes, ref valuePosition[3][0]);
            }
            if (valuePosition.ContainsKey(4))
            {
                // An array value is a 4-byte element count followed by that many ints. It is
                // copied out on its own so reads start at offset 0. For example, 12 bytes reading
                // 2, 7, 9 decode to {7, 9}.
                byte[] temp = BtConvent.ArraySubToCount(bytes, valuePosition[4][0], valuePosition[4][1]);
                int offset = 0;
                // The leading count decides the array size. The stored byte length is only used to
                // cut the slice, so the two must agree (4 + 4 × count).
                int length = BtConvent.ReadInt(temp, ref offset);
                upLevelCostNumber = new int[length];
                for (int i = 0; i < length; i++)
                {
                    upLevelCostNumber[i] = BtConvent.ReadInt(temp, ref offset);
                }
            }
            else
            {
                upLevelCostNumber = new int[0];
            }
            if (valuePosition.ContainsKey(5))
            {
                byte[] temp = BtConvent.ArraySubToCount(bytes, valuePosition[5][0], valuePosition[5][1]);
                int offset = 0;
                int length = BtConvent.ReadInt(temp, ref offset);
                attackNumber = new int[length];
                for (int i = 0; i < length; i++)
                {
                    attackNumber[i] = BtConvent.ReadInt(temp, ref offset);
                }
            }
            else
            {
                attackNumber = new int[0];
            }


            // Keys 6 and 7 are read after the arrays, but order does not matter because each key
            // is read from its own start.
            if (valuePosition.ContainsKey(6))
            {
                uplevelRatio = BtConvent.ReadInt(bytes, ref valuePosition[6][0]);
            }
            if (valuePosition.ContainsKey(7))
            {
                attackRatio = BtConvent.ReadInt(bytes, ref valuePosition[7][0]);
            }
        }

        /// <summary>
        /// Keys 1, 2, 3, 6 and 7 are always written. Keys 4 and 5 are written only for non-empty
        /// arrays, so null and empty arrays both decode to empty.
        /// </summary>
        public byte[] GetBytes()
        {
            Dictionary<int, byte[]> valBytes = new Dictionary<int, byte[]>();
            valBytes.Add(1, BitConverter.GetBytes(summonerId));
            valBytes.Add(2, BitConverter.GetBytes(configId));
            valBytes.Add(3, BitConverter.GetBytes(level));

            if (upLevelCostNumber != null && upLevelCostNumber.Length > 0)
            {
                List<byte> listbyte = new List<byte>();
                // Writes the element count first so the reader can size the array, then each
                // element as 4 bytes.
                listbyte.AddRange(BitConverter.GetBytes(upLevelCostNumber.Length));
                for (int i = 0; i < upLevelCostNumber.Length; i++)
                {
                    listbyte.AddRange(BitConverter.GetBytes(upLevelCostNumber[i]));
                }
                valBytes.Add(4, listbyte.ToArray());
            }
            if (attackNumber != null && attackNumber.Length > 0)
            {
                List<byte> listbyte = new List<byte>();
                listbyte.AddRange(BitConverter.GetBytes(attackNumber.Length));
                for (int i = 0; i < attackNumber.Length; i++)
                {
                    listbyte.AddRange(BitConverter.GetBytes(attackNumber[i]));
                }
                valBytes.Add(5, listbyte.ToArray());
            }

            // Added after the optional arrays, so their starts shift when arrays are present. For
            // example, with no arrays key 6 starts at 12, and with a two-element key 4 it starts
            // at 24.
            valBytes.Add(6, BitConverter.GetBytes(uplevelRatio));
            valBytes.Add(7, BitConverter.GetBytes(attackRatio));

            string valPosStr = "";//保存键，字节数组开始位，字节数组长度
            var valBytesIterator = valBytes.GetEnumerator();
            //创建同步列表
            List<byte> bytes = new List<byte>();
            byte[] valPosBytes;
            while (valBytesIterator.MoveNext())
            {
                KeyValuePair<int, byte[]> keyVal = valBytesIterator.Current;
                int len = keyVal.Value.Length;
                valPosStr += keyVal.Key.ToString() + "," + bytes.Count + "," + len + ";";
                bytes.AddRange(keyVal.Value);
            }
            valPosBytes = BtConvent.GetStringBytes(valPosStr);


            List<byte> list = new List<byte>();
            list.AddRange(BitConverter.GetBytes(valPosBytes.Length));
            list.AddRange(valPosBytes);
            list.AddRange(bytes);
            return list.ToArray();
        }
    }
    /// <summary>
    /// Summon-count record: two ints and one ulong time under keys 1 to 3, all plain public fields.
    /// </summary>
    public class ZhaohuanPro
    {
        /// <summary>
        /// 召唤物类型ID
        /// </summary>
        public int id;
        /// <summary>
        /// 数量
        /// </summary>
        public int count;
        /// <summary>
        /// 上次操作时间
        /// </summary>
        public ulong upOptTime;

        public ZhaohuanPro() { }
        public ZhaohuanPro(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }
        public ZhaohuanPro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        public void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> valuePosition = new Dictionary<int, int[]>();
            string[] valPosStrs = BtConvent.ReadLengthString(bytes, ref index).Split(';');
            for (int i = 0; i < valPosStrs.Length; i++)
            {
                //如果第 i 个派对不为空（有效），那么进一步操作
                if (!string.IsNullOrEmpty(valPosStrs[i]))
                {
                    //从第 i 个派对切割成三个字段，代表 key、start、count。
                    string[] valPosSplit = valPosStrs[i].Split(',');
                    int key;
                    int.TryParse(valPosSplit[0], out key);
                    int start;
                    int.TryParse(valPosSplit[1], out start);
                    int count;
                    int.TryParse(valPosSplit[2], out count);
                    valuePosition.Add(key, new int[2] { start, count });
                }
            }


            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // Counts are 4, 4 and 8, so a full record moves index 16 bytes beyond the header.
            foreach (var position in valuePosition.Values) index += position[1];
            if (valuePosition.ContainsKey(1))
            {
                id = BtConvent.ReadInt(bytes, ref valuePosition[1][0]);
            }
            if (valuePosition.ContainsKey(2))
            {
                count = BtConvent.ReadInt(bytes, ref valuePosition[2][0]);
            }
            if (valuePosition.ContainsKey(3))
            {
                // Key 3 is an 8-byte unsigned value and must be read with the ulong reader; an int
                // read would take only half of it.
                upOptTime = BtConvent.ReadULong(bytes, ref valuePosition[3][0]);
            }
        }

        /// <summary>
        /// Always writes all three keys, giving header "1,0,4;2,4,4;3,8,8;" and a 16-byte value
        /// block.
        /// </summary>
        public byte[] GetBytes()
        {
            Dictionary<int, byte[]> valBytes = new Dictionary<int, byte[]>();
            valBytes.Add(1, BitConverter.GetBytes(id));
            valBytes.Add(2, BitConverter.GetBytes(count));
            valBytes.Add(3, BitConverter.GetBytes(upOptTime));

            string valPosStr = "";//保存键，字节数组开始位，字节数组长度
            var valBytesIterator = valBytes.GetEnumerator();
            //创建同步列表
            List<byte> bytes = new List<byte>();
            byte[] valPosBytes;
            while (valBytesIterator.MoveNext())
            {
                KeyValuePair<int, byte[]> keyVal = valBytesIterator.Current;
                int len = keyVal.Value.Length;
                valPosStr += keyVal.Key.ToString() + "," + bytes.Count + "," + len + ";";
                bytes.AddRange(keyVal.Value);
            }
            valPosBytes = BtConvent.GetStringBytes(valPosStr);


            List<byte> list = new List<byte>();
            list.AddRange(BitConverter.GetBytes(valPosBytes.Length));
            list.AddRange(valPosBytes);
            list.AddRange(bytes);
            return list.ToArray();
        }
    }

    /// <summary>
    /// Player record with three strings, seven numeric fields and an int array under keys 1 to 11;
    /// like SettingPro it overrides the PropertyBasics hooks.
    /// </summary>
    public class PlayerPro : PropertyBasics
    {
        /// <summary>
        /// One scratch offset shared by every getter in the class; each getter resets it before
        /// reading.
        /// </summary>
        int _i;
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId
        {
            get
            {
                // String getters return "" when nothing is stored, which GetBytes treats as
                // absent.
                if (userIdBytes == null) return "";
                _i = 0;
                return BtConvent.ReadString(userIdBytes, userIdBytes.Length, ref _i);
            }
            set
            {
                userIdBytes = BtConvent.GetStringBytes(value);
            }
        }
        byte[] userIdBytes;
        /// <summary>
        /// 设备ID
        /// </summary>
        public string deviceId
        {
            get
            {
                if (deviceIdBytes == null) return "";
                _i = 0;
                return BtConvent.ReadString(deviceIdBytes, deviceIdBytes.Length, ref _i);
            }
            set
            {
                deviceIdBytes = BtConvent.GetStringBytes(value);
            }
        }
        byte[] deviceIdBytes;
        public string nick
        {
            get
            {
                if (nickBytes == null) return "";
                _i = 0;
                return BtConvent.ReadString(nickBytes, nickBytes.Length, ref _i);
            }
            set
            {
                nickBytes = BtConvent.GetStringBytes(value);
            }
        }
        byte[] nickBytes;
        /// <summary>
        /// 主控制对象ID
        /// </summary>
        public int baseObjectId
        {
            get
            {
                if (baseObjectIdBytes == null) return 0;
                _i = 0;
                return BtConvent.ReadInt(baseObjectIdBytes, ref _i);
            }
            set
            {
                baseObjectIdBytes = BitConverter.GetBytes(value);
            }
        }
        byte[] baseObjectIdBytes;
        /// <summary>
        /// 最后一次选择的英雄
        /// </summary>
        public int heroId
        {
            get
            {
                if (heroIdBytes == null) return 0;
                _i = 0;
                return BtConvent.ReadInt(heroIdBytes, ref _i);
            }
            set
            {
                heroIdBytes = BitConverter.GetBytes(value);
            }
        }
        byte[] heroIdBytes;
        /// <summary>
        /// 灵魂元素
        /// </summary>
        public int soul
        {
            get
            {
                if (soulBytes == null) return 0;
                _i = 0;
                return BtConvent.ReadInt(soulBytes, ref _i);
            }
            set
            {
                soulBytes = BitConverter.GetBytes(value);
            }
        }
        byte[] soulBytes;
        /// <summary>
        /// 当前召唤物ID
        /// </summary>
        public int playerTempSummonerId
        {
            get
            {
                if (playerTempSummonerIdBytes == null) return 0;
                _i = 0;
                return BtConvent.ReadInt(playerTempSummonerIdBytes, ref _i);
            }
            set
            {
                playerTempSummonerIdBytes = BitConverter.GetBytes(value);
            }
        }
        byte[] playerTempSummonerIdBytes;
        /// <summary>
        /// 游戏时间
        /// </summary>
        public ulong gameTime
        {
            get
            {
                if (gameTimeBytes == null) return 0;
                _i = 0;
                // gameTime is the only 8-byte numeric field and uses the ulong reader to match
                // BitConverter's 8-byte output.
                return BtConvent.ReadULong(gameTimeBytes, ref _i);
            }
            set
            {
                gameTimeBytes = BitConverter.GetBytes(value);
            }
        }
        byte[] gameTimeBytes;
        /// <summary>
        /// 总时间（毫秒）
        /// </summary>
        public int totalSeco
        {
            get
            {
                if (totalSecoBytes == null) return 0;
                _i = 0;
                return BtConvent.ReadInt(totalSecoBytes, ref _i);
            }
            set
            {
                totalSecoBytes = BitConverter.GetBytes(value);
            }
        }
        byte[] totalSecoBytes;
        /// <summary>
        /// 金币
        /// </summary>
        public int money
        {
            get
            {
                if (moneyBytes == null) return 0;
                _i = 0;
                return BtConvent.ReadInt(moneyBytes, ref _i);
            }
            set
            {
                moneyBytes = BitConverter.GetBytes(value);
            }
        }
        byte[] moneyBytes;
        /// <summary>
        /// 指导事件标记
        /// </summary>
        public int[] guideLogValues;

        public PlayerPro() { }
        public PlayerPro(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }
        public PlayerPro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        /// <summary>
        /// Follows the shared decoding steps. Strings use their stored count as read length,
        /// numbers read from their start, and the array under key 11 uses the count-prefixed form.
        /// </summary>
        public override void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> valuePosition = new Dictionary<int, int[]>();
            string[] valPosStrs = BtConvent.ReadLengthString(bytes, ref index).Split(';');
            for (int i = 0; i < valPosStrs.Length; i++)
            {
                //如果第 i 个派对不为空（有效），那么进一步操作
                if (!string.IsNullOrEmpty(valPosStrs[i]))
                {
                    //从第 i 个派对切割成三个字段，代表 key、start、count。
                    string[] valPosSplit = valPosStrs[i].Split(',');
                    int key;
                    int.TryParse(valPosSplit[0], out key);
                    int start;
                    int.TryParse(valPosSplit[1], out start);
                    int count;
                    int.TryParse(valPosSplit[2], out count);
                    valuePosition.Add(key, new int[2] { start, count });
                }
            }


            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // With no strings and no guide array, keys 4 to 10 take 4+4+4+4+8+4+4 = 32 bytes,
            // which is how far index moves past the header.
            foreach (var position in valuePosition.Values) index += position[1];
            if (valuePosition.ContainsKey(1))
            {
                // The string length comes from the header count, so each string ends exactly where
                // the writer's bytes for that key end.
                userId = BtConvent.ReadString(bytes, valuePosition[1][1], ref valuePosition[1][0]);
            }
            if (valuePosition.ContainsKey(2))
            {
                deviceId = BtConvent.ReadString(bytes, valuePosition[2][1], ref valuePosition[2][0]);
            }
            if (valuePosition.ContainsKey(3))
            {
                nick = BtConvent.ReadString(bytes, valuePosition[3][1], ref valuePosition[3][0]);
            }
            if (valuePosition.ContainsKey(4))
            {
                baseObjectId = BtConvent.ReadInt(bytes, ref valuePosition[4][0]);
            }
            if (valuePosition.ContainsKey(5))
            {
                heroId = BtConvent.ReadInt(bytes, ref valuePosition[5][0]);
            }
            if (valuePosition.ContainsKey(6))
            {
                soul = BtConvent.ReadInt(bytes, ref valuePosition[6][0]);
            }
            if (valuePosition.ContainsKey(7))
            {
                playerTempSummonerId = BtConvent.ReadInt(bytes, ref valuePosition[7][0]);
            }
            if (valuePosition.ContainsKey(8))
            {
                gameTime = BtConvent.ReadULong(bytes, ref valuePosition[8][0]);
            }
            if (valuePosition.ContainsKey(9))
            {
                totalSeco = BtConvent.ReadInt(bytes, ref valuePosition[9][0]);
            }
            if (valuePosition.ContainsKey(10))
            {
                money = BtConvent.ReadInt(bytes, ref valuePosition[10][0]);
            }
            if (valuePosition.ContainsKey(11))
            {
                // Same count-prefixed layout as the formation arrays: the first int gives the
                // number of ints that follow.
                byte[] tempBytes = BtConvent.ArraySubToCount(bytes, valuePosition[11][0], valuePosition[11][1]);
                int offset = 0;
                int length = BtConvent.ReadInt(tempBytes, ref offset);

                guideLogValues = new int[length];
                for (int i = 0; i < length; i++)
                {
                    guideLogValues[i] = BtConvent.ReadInt(tempBytes, ref offset);
                }
            }
            else
            {
                // Resets to an empty array when key 11 is absent, so guideLogValues is never null
                // after decoding.
                guideLogValues = new int[0];
            }

        }

        /// <summary>
        /// Keys 1 to 3 are omitted for empty strings, keys 4 to 10 are always present, and key 11
        /// appears only for a non-empty array.
        /// </summary>
        public override byte[] GetBytes()
        {
            Dictionary<int, byte[]> valBytes = new Dictionary<int, byte[]>();

            // An empty string is not written, so decoding it into an existing object keeps that
            // object's earlier value.
            if (!string.IsNullOrEmpty(userId))
                valBytes.Add(1, BtConvent.GetStringBytes(userId));
            if (!string.IsNullOrEmpty(deviceId))
                valBytes.Add(2, BtConvent.GetStringBytes(deviceId));
            if (!string.IsNullOrEmpty(nick))
                valBytes.Add(3, BtConvent.GetStringBytes(nick));
            valBytes.Add(4, BitConverter.GetBytes(baseObjectId));
            valBytes.Add(5, BitConverter.GetBytes(heroId));
            valBytes.Add(6, BitConverter.GetBytes(soul));
            valBytes.Add(7, BitConverter.GetBytes(playerTempSummonerId));
            // Key 8 takes 8 bytes, so with no strings key 9 starts at 24 and key 10 at 28.
            valBytes.Add(8, BitConverter.GetBytes(gameTime));
            valBytes.Add(9, BitConverter.GetBytes(totalSeco));
            valBytes.Add(10, BitConverter.GetBytes(money));
            // Both null and an empty array are omitted, and both decode back as an empty array.
            if (guideLogValues != null && guideLogValues.Length > 0)
            {
                List<byte> listbyte = new List<byte>();
                listbyte.AddRange(BitConverter.GetBytes(guideLogValues.Length));
                for (int i = 0; i < guideLogValues.Length; i++)
                {
                    listbyte.AddRange(BitConverter.GetBytes(guideLogValues[i]));
                }
                valBytes.Add(11, listbyte.ToArray());
            }


            string valPosStr = "";//保存键，字节数组开始位，字节数组长度
            var valBytesIterator = valBytes.GetEnumerator();
            //创建同步列表
            List<byte> bytes = new List<byte>();
            byte[] valPosBytes;
            while (valBytesIterator.MoveNext())
            {
                KeyValuePair<int, byte[]> keyVal = valBytesIterator.Current;
                int len = keyVal.Value.Length;
                // The recorded start is the value block's length so far, which is the relative
                // offset ApplyBytes reads from after it cuts off the header.
                valPosStr += keyVal.Key.ToString() + "," + bytes.Count + "," + len + ";";
                bytes.AddRange(keyVal.Value);
            }
            valPosBytes = BtConvent.GetStringBytes(valPosStr);


            List<byte> list = new List<byte>();
            list.AddRange(BitConverter.GetBytes(valPosBytes.Length));
            list.AddRange(valPosBytes);
            list.AddRange(bytes);
            return list.ToArray();
        }
    }
}
