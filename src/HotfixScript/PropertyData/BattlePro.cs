/*
 * Turns battle, item, equipment and skill state into self-describing byte records and rebuilds
 * objects from them. Each class keeps its scalar values as byte arrays and decodes them again on
 * every get. GetBytes writes a four-byte length, a text index of "key,offset,length;" entries, and
 * then the value block the index points into. ApplyBytes reads that index, then takes each known
 * key from the value block, so keys may come in any order and unknown keys are skipped. The
 * constructors that take ref index let several records be read one after another from one buffer,
 * and BattlePro nests FormationDataPro and SummonedPro records this way.
 */
using AI;
using LitJson;
using ProtoBuf;
using UnityEngine;
using Random = UnityEngine.Random;

namespace HotfixScript.PropertyData
{
    /// <summary>
    /// Record with 21 numbered keys: int, ulong, bool and string scalars, int arrays, and arrays of
    /// nested records. It overrides the PropertyBasics read and write pair, so the key numbers used
    /// in ApplyBytes and GetBytes must stay the same on both sides.
    /// </summary>
    public class BattlePro : PropertyBasics
    {
        /// <summary>
        /// Scratch cursor shared by every getter in this instance. Each getter sets it to 0 before
        /// decoding, so a read always starts at the first stored byte, and its value between calls
        /// means nothing.
        /// </summary>
        private int _i;
        /// <summary>
        /// Backing store for playerFormationId. A null value means the property was never set and
        /// was absent from the last parsed record, and the getter then reports 0. The setter stores
        /// the four bytes that BitConverter produces.
        /// </summary>
        private byte[] playerFormationIdBytes;    
        public int playerFormationId
        {
            get
            {
                // The null case returns the default without calling BtConvent, so a freshly
                // constructed object reads as all zeros.
                if (playerFormationIdBytes == null)
                {
                    return 0;
                }
                else
                {
                    // Resets the shared cursor first. Without this, ReadInt would start wherever
                    // the last getter left _i.
                    this._i = 0;
                    return (BtConvent.ReadInt(playerFormationIdBytes, ref this._i));
                }
            }
            set
            {
                playerFormationIdBytes = System.BitConverter.GetBytes(value);
            }
        }
        private byte[] levelIdBytes;    
        public int levelId
        {
            get
            {
                if (levelIdBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(levelIdBytes, ref this._i));
                }
            }
            set
            {
                levelIdBytes = System.BitConverter.GetBytes(value);
            }
        }
        /// <summary>
        /// Plain array field with no byte backing. It is null until ApplyBytes runs. After
        /// ApplyBytes it is never null, because a missing key 3 gives an empty array.
        /// </summary>
        public int[] numberGold;
        private byte[] playerLevelBytes;    
        public int playerLevel
        {
            get
            {
                if (playerLevelBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(playerLevelBytes, ref this._i));
                }
            }
            set
            {
                playerLevelBytes = System.BitConverter.GetBytes(value);
            }
        }
        /// <summary>
        /// Like the other int arrays, this one is written only when it has elements, so an empty
        /// array and a null array both come back as empty after a round trip.
        /// </summary>
        public int[] attackNumber;
        public int[] upLevelCostNumber;
        public int[] numberHp;
        public int[] numberMaxHp;
        public int[] numberAddLevelGold;
        private byte[] monsterIdBytes;    
        public int monsterId
        {
            get
            {
                if (monsterIdBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(monsterIdBytes, ref this._i));
                }
            }
            set
            {
                monsterIdBytes = System.BitConverter.GetBytes(value);
            }
        }
        /// <summary>
        /// Each element is encoded by its own GetBytes and stored with a length prefix under key
        /// 11. A null element would throw when GetBytes reaches it.
        /// </summary>
        public FormationDataPro[] formations;
        /// <summary>
        /// Nested records stored under key 12, with the same length-prefixed layout as formations.
        /// </summary>
        public SummonedPro[] summoneds;

        public int[] threeDrops;
        private byte[] offlineTimeStrBytes;    
        /// <summary>
        /// Kept as BtConvent.GetStringBytes output. The getter decodes the whole stored array, so
        /// the string needs no separate length.
        /// </summary>
        public string offlineTimeStr
        {
            get
            {
                if (offlineTimeStrBytes == null)
                {
                    // An unset string reads as an empty string, not null. GetBytes then leaves out
                    // key 14, because it skips empty strings.
                    return "";
                }
                else
                {
                    this._i = 0;
                    // Passes the full array length, so every stored byte belongs to this one
                    // string.
                    return BtConvent.ReadString(offlineTimeStrBytes, offlineTimeStrBytes.Length, ref this._i);
                }
            }
            set
            {
                offlineTimeStrBytes = BtConvent.GetStringBytes(value);
            }
        }
        public int[] summoerTotalSecoHurt;

        private byte[] levelLifeTimeBytes;    
        /// <summary>
        /// Unsigned 64-bit value, so its backing array and its value-block entry are 8 bytes, not
        /// 4.
        /// </summary>
        public ulong levelLifeTime
        {
            get
            {
                if (levelLifeTimeBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    // ReadULong reads from offset 0 of the 8-byte backing array.
                    return (BtConvent.ReadULong(levelLifeTimeBytes, ref this._i));
                }
            }
            set
            {
                levelLifeTimeBytes = System.BitConverter.GetBytes(value);
            }
        }
        private byte[] levelConfigIdBytes;    
        public int levelConfigId
        {
            get
            {
                if (levelConfigIdBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(levelConfigIdBytes, ref this._i));
                }
            }
            set
            {
                levelConfigIdBytes = System.BitConverter.GetBytes(value);
            }
        }
        private byte[] bossClampIndexBytes;    
        public int bossClampIndex
        {
            get
            {
                if (bossClampIndexBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(bossClampIndexBytes, ref this._i));
                }
            }
            set
            {
                bossClampIndexBytes = System.BitConverter.GetBytes(value);
            }
        }
        private byte[] isBossLevelBytes;    
        /// <summary>
        /// BitConverter turns a bool into a single byte. The getter treats any nonzero byte as
        /// true.
        /// </summary>
        public bool isBossLevel
        {
            get
            {
                if (isBossLevelBytes == null)
                {
                    return false;
                }
                else
                {
                    this._i = 0;
                    // ToBoolean takes the index by value, so _i is not advanced here. Only the
                    // byte at position 0 is read.
                    return (System.BitConverter.ToBoolean(isBossLevelBytes,this._i));
                }
            }
            set
            {
                isBossLevelBytes = System.BitConverter.GetBytes(value);
            }
        }
        private byte[] threeEndSeedBytes;    
        public int threeEndSeed
        {
            get
            {
                if (threeEndSeedBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(threeEndSeedBytes, ref this._i));
                }
            }
            set
            {
                threeEndSeedBytes = System.BitConverter.GetBytes(value);
            }
        }
        private byte[] levelBossNumBytes;    
        public int levelBossNum
        {
            get
            {
                if (levelBossNumBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(levelBossNumBytes, ref this._i));
                }
            }
            set
            {
                levelBossNumBytes = System.BitConverter.GetBytes(value);
            }
        }

        /// <summary>
        /// Leaves every scalar reading as its default and every array as null until ApplyBytes is
        /// called.
        /// </summary>
        public BattlePro() { }

        /// <summary>
        /// Parses from the start of the buffer. The local index is thrown away, so bytes after this
        /// record are ignored.
        /// </summary>
        public BattlePro(byte[] bytes)
        {
            var index = 0;
            ApplyBytes(bytes,ref index);
        }

        /// <summary>
        /// Starts at the caller's index and leaves it just past this record, so the caller can read
        /// the next record from the same buffer.
        /// </summary>
        public BattlePro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes,ref index);
        }

        /// <summary>
        /// First builds a map from key to {offset, length} out of the text index, then reads each
        /// known key from the value block. Keys 1 to 21 are checked one by one, and missing keys
        /// are handled per type.
        /// </summary>
        public override void ApplyBytes(byte[] bytes, ref int index)
        {
            // Offsets in this map count from the first byte of the value block, not from the start
            // of the incoming buffer, matching how GetBytes records them.
            var keyValue = new System.Collections.Generic.Dictionary<int, int[]>();
            // Reads the index text through ref index, leaving index where GetBytes placed the
            // value block: directly after the text.
            var str = BtConvent.ReadLengthString(bytes, ref index);
            // GetBytes ends every entry with ';', so the split always yields a trailing empty
            // element. The IsNullOrEmpty check drops it.
            var arr = str.Split(';');
            for (var i = 0; i < arr.Length; i++)
            {
                if (!string.IsNullOrEmpty(arr[i]))
                {
                    var datas = arr[i].Split(',');
                    // The TryParse results are ignored, so a field that does not parse becomes 0.
                    // An entry with fewer than three comma fields throws IndexOutOfRangeException.
                    // A repeated key makes Dictionary.Add throw ArgumentException.
                    int.TryParse(datas[0], out var key);
                    int.TryParse(datas[1], out var offset);
                    int.TryParse(datas[2], out var length);
                    keyValue.Add(key, new int[] { offset, length });
                }
            }

            // From here on the local bytes holds only the value block, so map offsets can be used
            // directly. The caller's array is untouched, because the parameter is not passed by
            // ref.
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // The value block ends the record, so index moves past it for a reader that goes on.
            foreach (var position in keyValue.Values) index += position[1];
            // Scalar keys that are missing leave the property unchanged. On a reused object it
            // keeps its earlier value, and on a fresh one it reads as 0.
            if (keyValue.ContainsKey(1))
            {
                // Passes the map's offset slot by ref, so ReadInt advances keyValue[1][0] itself.
                // Each entry is read only once, so the changed offset is never used again.
                this.playerFormationId = BtConvent.ReadInt(bytes, ref keyValue[1][0]);
            }
            if (keyValue.ContainsKey(2))
            {
                this.levelId = BtConvent.ReadInt(bytes, ref keyValue[2][0]);
            }
            if (keyValue.ContainsKey(3))
            {
                // Array entries are cut out by their own length. Inside the slice, a 4-byte count
                // comes first and then that many 4-byte ints. For example, numberGold {5, 7} is 12
                // bytes: 2, 5, 7.
                var _bytes = BtConvent.ArraySubToCount(bytes, keyValue[3][0], keyValue[3][1]);
                var _offset=0;
                // The count comes from the data and is not checked against the slice length. A
                // count larger than the slice holds would make ReadInt run past the end.
                var _count = BtConvent.ReadInt(_bytes, ref _offset);
                numberGold = new int[_count];
                for (var i = 0; i < _count; i++)
                {
                    numberGold[i] = BtConvent.ReadInt(_bytes, ref _offset);
                }
            }
            else
            {
                // A missing key gives an empty array rather than null, and it replaces whatever
                // the field held before.
                this.numberGold=new int[0];
            }
            if (keyValue.ContainsKey(4))
            {
                this.playerLevel = BtConvent.ReadInt(bytes, ref keyValue[4][0]);
            }
            if (keyValue.ContainsKey(5))
            {
                var _bytes = BtConvent.ArraySubToCount(bytes, keyValue[5][0], keyValue[5][1]);
                var _offset=0;
                var _count = BtConvent.ReadInt(_bytes, ref _offset);
                // Same count-then-values layout as key 3, for key 5.
                attackNumber = new int[_count];
                for (var i = 0; i < _count; i++)
                {
                    attackNumber[i] = BtConvent.ReadInt(_bytes, ref _offset);
                }
            }
            else
            {
                this.attackNumber=new int[0];
            }
            if (keyValue.ContainsKey(6))
            {
                var _bytes = BtConvent.ArraySubToCount(bytes, keyValue[6][0], keyValue[6][1]);
                var _offset=0;
                var _count = BtConvent.ReadInt(_bytes, ref _offset);
                upLevelCostNumber = new int[_count];
                for (var i = 0; i < _count; i++)
                {
                    upLevelCostNumber[i] = BtConvent.ReadInt(_bytes, ref _offset);
                }
            }
            else
            {
                this.upLevelCostNumber=new int[0];
            }
            if (keyValue.ContainsKey(7))
            {
                var _bytes = BtConvent.ArraySubToCount(bytes, keyValue[7][0], keyValue[7][1]);
                var _offset=0;
                var _count = BtConvent.ReadInt(_bytes, ref _offset);
                // Key 7 uses the same layout. Its element count is independent of the other
                // arrays, so nothing here ties numberHp to numberMaxHp in length.
                numberHp = new int[_count];
                for (var i = 0; i < _count; i++)
                {
                    numberHp[i] = BtConvent.ReadInt(_bytes, ref _offset);
                }
            }
            else
            {
                this.numberHp=new int[0];
            }
            if (keyValue.ContainsKey(8))
            {
                var _bytes = BtConvent.ArraySubToCount(bytes, keyValue[8][0], keyValue[8][1]);
                var _offset=0;
                var _count = BtConvent.ReadInt(_bytes, ref _offset);
                numberMaxHp = new int[_count];
                for (var i = 0; i < _count; i++)
                {
                    numberMaxHp[i] = BtConvent.ReadInt(_bytes, ref _offset);
                }
            }
            else
            {
                this.numberMaxHp=new int[0];
            }
            if (keyValue.ContainsKey(9))
            {
                var _bytes = BtConvent.ArraySubToCount(bytes, keyValue[9][0], keyValue[9][1]);
                var _offset=0;
                var _count = BtConvent.ReadInt(_bytes, ref _offset);
                numberAddLevelGold = new int[_count];
                for (var i = 0; i < _count; i++)
                {
                    numberAddLevelGold[i] = BtConvent.ReadInt(_bytes, ref _offset);
                }
            }
            else
            {
                this.numberAddLevelGold=new int[0];
            }
            if (keyValue.ContainsKey(10))
            {
                this.monsterId = BtConvent.ReadInt(bytes, ref keyValue[10][0]);
            }
            if (keyValue.ContainsKey(11))
            {
                // Nested records: a 4-byte element count, then for each element a 4-byte byte
                // length followed by that element's own complete record.
                var _bytes = BtConvent.ArraySubToCount(bytes, keyValue[11][0], keyValue[11][1]);
                var _offset=0;
                var _count = BtConvent.ReadInt(_bytes, ref _offset);
                formations = new FormationDataPro[_count];
                for (var i = 0; i < _count; i++)
                {
                    // The element length lets the slice below hold exactly one FormationDataPro
                    // record, whatever its internal layout.
                    var _length = BtConvent.ReadInt(_bytes, ref _offset);
                    var _i=0;
                    // Each element is parsed from its own slice with a fresh cursor at 0. The
                    // index that the constructor moves is local and is discarded.
                    formations[i] = new FormationDataPro(BtConvent.ArraySubToCount(_bytes, _offset, _length), ref _i);
                    // Steps forward by the declared length, not by how far the constructor read,
                    // so the next element's length prefix is found even if a record has unread
                    // bytes.
                    _offset += _length;
                }
            }
            else
            {
                this.formations=new FormationDataPro[0];
            }
            if (keyValue.ContainsKey(12))
            {
                var _bytes = BtConvent.ArraySubToCount(bytes, keyValue[12][0], keyValue[12][1]);
                var _offset=0;
                var _count = BtConvent.ReadInt(_bytes, ref _offset);
                summoneds = new SummonedPro[_count];
                for (var i = 0; i < _count; i++)
                {
                    var _length = BtConvent.ReadInt(_bytes, ref _offset);
                    var _i=0;
                    // SummonedPro elements are read the same way as formations: length prefix, a
                    // private slice, and a cursor starting at 0.
                    summoneds[i] = new SummonedPro(BtConvent.ArraySubToCount(_bytes, _offset, _length), ref _i);
                    _offset += _length;
                }
            }
            else
            {
                this.summoneds=new SummonedPro[0];
            }
            if (keyValue.ContainsKey(13))
            {
                var _bytes = BtConvent.ArraySubToCount(bytes, keyValue[13][0], keyValue[13][1]);
                var _offset=0;
                var _count = BtConvent.ReadInt(_bytes, ref _offset);
                threeDrops = new int[_count];
                for (var i = 0; i < _count; i++)
                {
                    threeDrops[i] = BtConvent.ReadInt(_bytes, ref _offset);
                }
            }
            else
            {
                this.threeDrops=new int[0];
            }
            if (keyValue.ContainsKey(14))
            {
                // Gives ReadString the entry length and the offset slot. Because GetBytes omits
                // empty strings, a missing key 14 leaves offlineTimeStr as it was.
                this.offlineTimeStr = BtConvent.ReadString(bytes, keyValue[14][1], ref keyValue[14][0]);
            }
            if (keyValue.ContainsKey(15))
            {
                var _bytes = BtConvent.ArraySubToCount(bytes, keyValue[15][0], keyValue[15][1]);
                var _offset=0;
                var _count = BtConvent.ReadInt(_bytes, ref _offset);
                summoerTotalSecoHurt = new int[_count];
                for (var i = 0; i < _count; i++)
                {
                    summoerTotalSecoHurt[i] = BtConvent.ReadInt(_bytes, ref _offset);
                }
            }
            else
            {
                this.summoerTotalSecoHurt=new int[0];
            }
            if (keyValue.ContainsKey(16))
            {
                // Reads 8 bytes for the ulong, which matches the entry length GetBytes records for
                // key 16.
                this.levelLifeTime = BtConvent.ReadULong(bytes, ref keyValue[16][0]);
            }
            if (keyValue.ContainsKey(17))
            {
                this.levelConfigId = BtConvent.ReadInt(bytes, ref keyValue[17][0]);
            }
            if (keyValue.ContainsKey(18))
            {
                this.bossClampIndex = BtConvent.ReadInt(bytes, ref keyValue[18][0]);
            }
            if (keyValue.ContainsKey(19))
            {
                // Reads one byte at the entry offset. It does not use ref, so the stored offset
                // stays the same, which is harmless because key 19 is read only once.
                this.isBossLevel = System.BitConverter.ToBoolean(bytes, keyValue[19][0]);
            }
            if (keyValue.ContainsKey(20))
            {
                this.threeEndSeed = BtConvent.ReadInt(bytes, ref keyValue[20][0]);
            }
            if (keyValue.ContainsKey(21))
            {
                this.levelBossNum = BtConvent.ReadInt(bytes, ref keyValue[21][0]);
            }
        }
        /// <summary>
        /// Builds one byte array per key, then joins them: a 4-byte index length, the index text
        /// bytes, and the value block. Offsets in the index are written explicitly, so the reader
        /// does not depend on the order the dictionary yields entries.
        /// </summary>
        public override byte[] GetBytes()
        {
            var keyValue = new System.Collections.Generic.Dictionary<int, byte[]>();
            // Scalars are always written, even when zero or unset. After a round trip, every
            // scalar property has a non-null backing array.
            keyValue.Add(1, System.BitConverter.GetBytes(this.playerFormationId));
            keyValue.Add(2, System.BitConverter.GetBytes(this.levelId));
            // Arrays are written only when they are non-null and have elements. The reader turns a
            // missing key into an empty array, so null and empty come back the same.
            if (numberGold != null && numberGold.Length > 0)
            {
                var _alist = new System.Collections.Generic.List<byte>();
                // Count prefix first, so the entry is 4 + 4n bytes for n elements. An array of
                // three ints takes 16 bytes.
                _alist.AddRange(System.BitConverter.GetBytes(this.numberGold.Length));
                for (var i = 0; i < this.numberGold.Length; i++)
                {
                    _alist.AddRange(System.BitConverter.GetBytes(this.numberGold[i]));
                }
                keyValue.Add(3, _alist.ToArray());
            }
            keyValue.Add(4, System.BitConverter.GetBytes(this.playerLevel));
            if (attackNumber != null && attackNumber.Length > 0)
            {
                var _alist = new System.Collections.Generic.List<byte>();
                _alist.AddRange(System.BitConverter.GetBytes(this.attackNumber.Length));
                for (var i = 0; i < this.attackNumber.Length; i++)
                {
                    _alist.AddRange(System.BitConverter.GetBytes(this.attackNumber[i]));
                }
                keyValue.Add(5, _alist.ToArray());
            }
            if (upLevelCostNumber != null && upLevelCostNumber.Length > 0)
            {
                var _alist = new System.Collections.Generic.List<byte>();
                _alist.AddRange(System.BitConverter.GetBytes(this.upLevelCostNumber.Length));
                for (var i = 0; i < this.upLevelCostNumber.Length; i++)
                {
                    _alist.AddRange(System.BitConverter.GetBytes(this.upLevelCostNumber[i]));
                }
                keyValue.Add(6, _alist.ToArray());
            }
            if (numberHp != null && numberHp.Length > 0)
            {
                var _alist = new System.Collections.Generic.List<byte>();
                _alist.AddRange(System.BitConverter.GetBytes(this.numberHp.Length));
                for (var i = 0; i < this.numberHp.Length; i++)
                {
                    _alist.AddRange(System.BitConverter.GetBytes(this.numberHp[i]));
                }
                keyValue.Add(7, _alist.ToArray());
            }
            if (numberMaxHp != null && numberMaxHp.Length > 0)
            {
                var _alist = new System.Collections.Generic.List<byte>();
                _alist.AddRange(System.BitConverter.GetBytes(this.numberMaxHp.Length));
                for (var i = 0; i < this.numberMaxHp.Length; i++)
                {
                    _alist.AddRange(System.BitConverter.GetBytes(this.numberMaxHp[i]));
                }
                keyValue.Add(8, _alist.ToArray());
            }
            if (numberAddLevelGold != null && numberAddLevelGold.Length > 0)
            {
                var _alist = new System.Collections.Generic.List<byte>();
                _alist.AddRange(System.BitConverter.GetBytes(this.numberAddLevelGold.Length));
                for (var i = 0; i < this.numberAddLevelGold.Length; i++)
                {
                    _alist.AddRange(System.BitConverter.GetBytes(this.numberAddLevelGold[i]));
                }
                keyValue.Add(9, _alist.ToArray());
            }
            keyValue.Add(10, System.BitConverter.GetBytes(this.monsterId));
            if (formations != null && formations.Length > 0)
            {
                var _alist = new System.Collections.Generic.List<byte>();
                // Element count first, then for each element its byte length and its record. The
                // nested layout is opened by the loop in ApplyBytes under key 11.
                _alist.AddRange(System.BitConverter.GetBytes(this.formations.Length));
                for (var i = 0; i < this.formations.Length; i++)
                {
                    var _bytes =this.formations[i].GetBytes();
                    // The length prefix is what lets the reader slice out one element without
                    // understanding its contents.
                    _alist.AddRange(System.BitConverter.GetBytes(_bytes.Length));
                    _alist.AddRange(_bytes);
                }
                keyValue.Add(11, _alist.ToArray());
            }
            if (summoneds != null && summoneds.Length > 0)
            {
                var _alist = new System.Collections.Generic.List<byte>();
                _alist.AddRange(System.BitConverter.GetBytes(this.summoneds.Length));
                for (var i = 0; i < this.summoneds.Length; i++)
                {
                    var _bytes =this.summoneds[i].GetBytes();
                    _alist.AddRange(System.BitConverter.GetBytes(_bytes.Length));
                    _alist.AddRange(_bytes);
                }
                keyValue.Add(12, _alist.ToArray());
            }
            if (threeDrops != null && threeDrops.Length > 0)
            {
                var _alist = new System.Collections.Generic.List<byte>();
                _alist.AddRange(System.BitConverter.GetBytes(this.threeDrops.Length));
                for (var i = 0; i < this.threeDrops.Length; i++)
                {
                    _alist.AddRange(System.BitConverter.GetBytes(this.threeDrops[i]));
                }
                keyValue.Add(13, _alist.ToArray());
            }
            // Null and empty strings both leave out key 14, and the reader then keeps the previous
            // value.
            if (!string.IsNullOrEmpty(this.offlineTimeStr))
            {
                keyValue.Add(14, BtConvent.GetStringBytes(this.offlineTimeStr));
            }
            if (summoerTotalSecoHurt != null && summoerTotalSecoHurt.Length > 0)
            {
                var _alist = new System.Collections.Generic.List<byte>();
                _alist.AddRange(System.BitConverter.GetBytes(this.summoerTotalSecoHurt.Length));
                for (var i = 0; i < this.summoerTotalSecoHurt.Length; i++)
                {
                    _alist.AddRange(System.BitConverter.GetBytes(this.summoerTotalSecoHurt[i]));
                }
                keyValue.Add(15, _alist.ToArray());
            }
            // The remaining scalars are always added. levelLifeTime gives 8 bytes and isBossLevel
            // gives 1.
            keyValue.Add(16, System.BitConverter.GetBytes(this.levelLifeTime));
            keyValue.Add(17, System.BitConverter.GetBytes(this.levelConfigId));
            keyValue.Add(18, System.BitConverter.GetBytes(this.bossClampIndex));
            keyValue.Add(19, System.BitConverter.GetBytes(this.isBossLevel));
            keyValue.Add(20, System.BitConverter.GetBytes(this.threeEndSeed));
            keyValue.Add(21, System.BitConverter.GetBytes(this.levelBossNum));
            // Collects one "key,offset,length;" entry per value, in the order the dictionary
            // yields them.
            string str = "";
            var _Enumerator = keyValue.GetEnumerator();
            var _list = new System.Collections.Generic.List<byte>();
            while (_Enumerator.MoveNext())
            {
                var _cur = _Enumerator.Current;
                var _length = _cur.Value.Length;
                // The offset is the size of the value block before this value is appended, which
                // is where the value starts. With every array empty and no string, the entries are
                // 1,0,4 2,4,4 4,8,4 10,12,4 16,16,8 17,24,4 18,28,4 19,32,1 20,33,4 21,37,4, a
                // 41-byte block.
                str += _cur.Key + "," + _list.Count + "," + _length + ";";
                _list.AddRange(_cur.Value);
            }
            // The index text is turned into bytes by the same helper used for offlineTimeStr.
            var indexBytes =BtConvent.GetStringBytes(str);

            var _listF = new System.Collections.Generic.List<byte>();
            // The prefix holds the byte length of the encoded index, not its character count.
            // ApplyBytes reads it back through ReadLengthString.
            _listF.AddRange(System.BitConverter.GetBytes(indexBytes.Length));
            _listF.AddRange(indexBytes);
            // The value block comes last and has no length of its own. The reader works out its
            // size from the index entries.
            _listF.AddRange(_list);
            return _listF.ToArray();
        }
    }

    /// <summary>
    /// Standalone record with four int keys (Id, type, configId, count). It uses the same
    /// index-plus-value-block format as BattlePro but has no base class, so ApplyBytes and GetBytes
    /// are plain methods.
    /// </summary>
    public class ItemPro
    {
        /// <summary>
        /// Shared decoding cursor that each getter resets to 0 before reading.
        /// </summary>
        private int _i;
        /// <summary>
        /// Null until Id is set or key 1 is parsed, and the getter then reports 0.
        /// </summary>
        private byte[] IdBytes;    
        public int Id
        {
            get
            {
                if (IdBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(IdBytes, ref this._i));
                }
            }
            set
            {
                IdBytes = System.BitConverter.GetBytes(value);
            }
        }
        private byte[] typeBytes;    
        public int type
        {
            get
            {
                if (typeBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(typeBytes, ref this._i));
                }
            }
            set
            {
                typeBytes = System.BitConverter.GetBytes(value);
            }
        }
        private byte[] configIdBytes;    
        public int configId
        {
            get
            {
                if (configIdBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(configIdBytes, ref this._i));
                }
            }
            set
            {
                configIdBytes = System.BitConverter.GetBytes(value);
            }
        }
        private byte[] countBytes;    
        public int count
        {
            get
            {
                if (countBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(countBytes, ref this._i));
                }
            }
            set
            {
                countBytes = System.BitConverter.GetBytes(value);
            }
        }

        public ItemPro() { }
        /// <summary>
        /// Parses one record from the start of the buffer and ignores any bytes after it.
        /// </summary>
        public ItemPro(byte[] bytes)
        {
            var index = 0;
            this.ApplyBytes(bytes,ref index);
        }
        /// <summary>
        /// Leaves index after this record, so a list of ItemPro records can be read in sequence.
        /// </summary>
        public ItemPro(byte[] bytes, ref int index)
        {
            this.ApplyBytes(bytes,ref index);
        }
        /// <summary>
        /// Parses the "key,offset,length;" index, then reads each of keys 1 to 4 that is present.
        /// Missing keys keep the current values.
        /// </summary>
        public void ApplyBytes(byte[] bytes, ref int index)
        {
            var keyValue = new System.Collections.Generic.Dictionary<int, int[]>();
            var str = BtConvent.ReadLengthString(bytes, ref index);
            var arr = str.Split(';');
            for (int i = 0; i < arr.Length; i++)
            {
                if (!string.IsNullOrEmpty(arr[i]))
                {
                    var datas = arr[i].Split(',');
                    int.TryParse(datas[0], out var key);
                    int.TryParse(datas[1], out var offset);
                    int.TryParse(datas[2], out var length);
                    // A repeated key in the index makes Dictionary.Add throw, and an entry that
                    // does not parse gets key 0, which no branch below reads.
                    keyValue.Add(key, new int[] { offset, length });
                }
            }

            // Offsets are taken against the value block that starts right after the index text.
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // Adding every entry length moves index to the end of the value block, because
            // GetBytes packs the values one after another from offset 0.
            foreach (var position in keyValue.Values) index += position[1];
            if (keyValue.ContainsKey(1))
            {
                // ReadInt moves the stored offset forward by ref. That does no harm, because each
                // key is read only once.
                this.Id = BtConvent.ReadInt(bytes, ref keyValue[1][0]);
            }
            if (keyValue.ContainsKey(2))
            {
                this.type = BtConvent.ReadInt(bytes, ref keyValue[2][0]);
            }
            if (keyValue.ContainsKey(3))
            {
                this.configId = BtConvent.ReadInt(bytes, ref keyValue[3][0]);
            }
            if (keyValue.ContainsKey(4))
            {
                this.count = BtConvent.ReadInt(bytes, ref keyValue[4][0]);
            }
        }
        /// <summary>
        /// Writes all four ints whatever their values, so the record is always 16 value bytes. The
        /// index reads "1,0,4;2,4,4;3,8,4;4,12,4;" and the first four bytes hold that text's
        /// encoded length.
        /// </summary>
        public byte[] GetBytes()
        {
            var keyValue = new System.Collections.Generic.Dictionary<int, byte[]>();
            keyValue.Add(1, System.BitConverter.GetBytes(this.Id));
            keyValue.Add(2, System.BitConverter.GetBytes(this.type));
            keyValue.Add(3, System.BitConverter.GetBytes(this.configId));
            keyValue.Add(4, System.BitConverter.GetBytes(this.count));
            string str = "";
            var _Enumerator = keyValue.GetEnumerator();
            var _list = new System.Collections.Generic.List<byte>();
            while (_Enumerator.MoveNext())
            {
                var _cur = _Enumerator.Current;
                var _length = _cur.Value.Length;
                // Each offset is the block size before this value is added. Id starts at 0 and
                // count starts at 12.
                str += _cur.Key + "," + _list.Count + "," + _length + ";";
                _list.AddRange(_cur.Value);
            }
            var indexBytes =BtConvent.GetStringBytes(str);

            var _listF = new System.Collections.Generic.List<byte>();
            _listF.AddRange(System.BitConverter.GetBytes(indexBytes.Length));
            _listF.AddRange(indexBytes);
            _listF.AddRange(_list);
            return _listF.ToArray();
        }
    }
    /// <summary>
    /// Standalone record with four int keys (Id, configId, starLevel, level) in the same
    /// index-plus-value-block format. It has no base class.
    /// </summary>
    public class EquipPro
    {
        /// <summary>
        /// Cursor reset to 0 by every getter before it decodes.
        /// </summary>
        private int _i;
        private byte[] IdBytes;    
        public int Id
        {
            get
            {
                if (IdBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(IdBytes, ref this._i));
                }
            }
            set
            {
                IdBytes = System.BitConverter.GetBytes(value);
            }
        }
        /// <summary>
        /// Unset or not present in the parsed record, this reads as 0.
        /// </summary>
        private byte[] configIdBytes;    
        public int configId
        {
            get
            {
                if (configIdBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(configIdBytes, ref this._i));
                }
            }
            set
            {
                configIdBytes = System.BitConverter.GetBytes(value);
            }
        }
        private byte[] starLevelBytes;    
        public int starLevel
        {
            get
            {
                if (starLevelBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(starLevelBytes, ref this._i));
                }
            }
            set
            {
                starLevelBytes = System.BitConverter.GetBytes(value);
            }
        }
        private byte[] levelBytes;    
        public int level
        {
            get
            {
                if (levelBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(levelBytes, ref this._i));
                }
            }
            set
            {
                levelBytes = System.BitConverter.GetBytes(value);
            }
        }

        public EquipPro() { }
        public EquipPro(byte[] bytes)
        {
            var index = 0;
            this.ApplyBytes(bytes,ref index);
        }
        /// <summary>
        /// Reads from the caller's index and moves it past the whole record, including the value
        /// block.
        /// </summary>
        public EquipPro(byte[] bytes, ref int index)
        {
            this.ApplyBytes(bytes,ref index);
        }
        /// <summary>
        /// Same parse as the other records: index text into a key map, then keys 1 to 4 from the
        /// value block. Keys that are not there leave the properties unchanged.
        /// </summary>
        public void ApplyBytes(byte[] bytes, ref int index)
        {
            var keyValue = new System.Collections.Generic.Dictionary<int, int[]>();
            var str = BtConvent.ReadLengthString(bytes, ref index);
            var arr = str.Split(';');
            for (int i = 0; i < arr.Length; i++)
            {
                if (!string.IsNullOrEmpty(arr[i]))
                {
                    var datas = arr[i].Split(',');
                    int.TryParse(datas[0], out var key);
                    int.TryParse(datas[1], out var offset);
                    int.TryParse(datas[2], out var length);
                    keyValue.Add(key, new int[] { offset, length });
                }
            }

            // The rest of the buffer from index is taken as the value block that the index offsets
            // count from.
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // This index advance assumes the entry lengths add up to the block size, which holds
            // for output from GetBytes.
            foreach (var position in keyValue.Values) index += position[1];
            if (keyValue.ContainsKey(1))
            {
                this.Id = BtConvent.ReadInt(bytes, ref keyValue[1][0]);
            }
            if (keyValue.ContainsKey(2))
            {
                this.configId = BtConvent.ReadInt(bytes, ref keyValue[2][0]);
            }
            if (keyValue.ContainsKey(3))
            {
                this.starLevel = BtConvent.ReadInt(bytes, ref keyValue[3][0]);
            }
            if (keyValue.ContainsKey(4))
            {
                this.level = BtConvent.ReadInt(bytes, ref keyValue[4][0]);
            }
        }
        /// <summary>
        /// All four values are 4-byte ints, written at offsets 0, 4, 8 and 12 of a 16-byte block.
        /// </summary>
        public byte[] GetBytes()
        {
            var keyValue = new System.Collections.Generic.Dictionary<int, byte[]>();
            keyValue.Add(1, System.BitConverter.GetBytes(this.Id));
            keyValue.Add(2, System.BitConverter.GetBytes(this.configId));
            keyValue.Add(3, System.BitConverter.GetBytes(this.starLevel));
            keyValue.Add(4, System.BitConverter.GetBytes(this.level));
            string str = "";
            var _Enumerator = keyValue.GetEnumerator();
            var _list = new System.Collections.Generic.List<byte>();
            while (_Enumerator.MoveNext())
            {
                var _cur = _Enumerator.Current;
                var _length = _cur.Value.Length;
                str += _cur.Key + "," + _list.Count + "," + _length + ";";
                _list.AddRange(_cur.Value);
            }
            var indexBytes =BtConvent.GetStringBytes(str);

            var _listF = new System.Collections.Generic.List<byte>();
            // Four-byte length of the encoded index text, so the reader knows where the value
            // block starts.
            _listF.AddRange(System.BitConverter.GetBytes(indexBytes.Length));
            _listF.AddRange(indexBytes);
            _listF.AddRange(_list);
            return _listF.ToArray();
        }
    }
    /// <summary>
    /// Standalone record with Id and configId as ints and cdTime as an 8-byte ulong, in the same
    /// index-plus-value-block format.
    /// </summary>
    public class SkillPro
    {
        /// <summary>
        /// Decoding cursor shared by the three getters and reset to 0 on each read.
        /// </summary>
        private int _i;
        private byte[] IdBytes;    
        public int Id
        {
            get
            {
                if (IdBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(IdBytes, ref this._i));
                }
            }
            set
            {
                IdBytes = System.BitConverter.GetBytes(value);
            }
        }
        private byte[] configIdBytes;    
        public int configId
        {
            get
            {
                if (configIdBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadInt(configIdBytes, ref this._i));
                }
            }
            set
            {
                configIdBytes = System.BitConverter.GetBytes(value);
            }
        }
        /// <summary>
        /// Backing for a 64-bit unsigned value. BitConverter stores 8 bytes, and ReadULong reads
        /// them back from offset 0.
        /// </summary>
        private byte[] cdTimeBytes;    
        public ulong cdTime
        {
            get
            {
                if (cdTimeBytes == null)
                {
                    return 0;
                }
                else
                {
                    this._i = 0;
                    return (BtConvent.ReadULong(cdTimeBytes, ref this._i));
                }
            }
            set
            {
                cdTimeBytes = System.BitConverter.GetBytes(value);
            }
        }

        public SkillPro() { }
        public SkillPro(byte[] bytes)
        {
            var index = 0;
            this.ApplyBytes(bytes,ref index);
        }
        /// <summary>
        /// Leaves index after this record's value block, so several records can share one buffer.
        /// </summary>
        public SkillPro(byte[] bytes, ref int index)
        {
            this.ApplyBytes(bytes,ref index);
        }
        /// <summary>
        /// Builds the key-to-{offset, length} map from the index text, then reads keys 1 to 3 from
        /// the value block. A malformed entry throws, as in the other records.
        /// </summary>
        public void ApplyBytes(byte[] bytes, ref int index)
        {
            var keyValue = new System.Collections.Generic.Dictionary<int, int[]>();
            var str = BtConvent.ReadLengthString(bytes, ref index);
            var arr = str.Split(';');
            for (int i = 0; i < arr.Length; i++)
            {
                if (!string.IsNullOrEmpty(arr[i]))
                {
                    var datas = arr[i].Split(',');
                    int.TryParse(datas[0], out var key);
                    int.TryParse(datas[1], out var offset);
                    int.TryParse(datas[2], out var length);
                    keyValue.Add(key, new int[] { offset, length });
                }
            }

            // The value block starts where the index text ends, and all offsets below count from
            // it.
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // The three entry lengths add up to 16 for records written by GetBytes, so index moves
            // 16 bytes past the index text.
            foreach (var position in keyValue.Values) index += position[1];
            if (keyValue.ContainsKey(1))
            {
                this.Id = BtConvent.ReadInt(bytes, ref keyValue[1][0]);
            }
            if (keyValue.ContainsKey(2))
            {
                this.configId = BtConvent.ReadInt(bytes, ref keyValue[2][0]);
            }
            if (keyValue.ContainsKey(3))
            {
                // Reads 8 bytes at key 3's offset, which is 8 in records made by GetBytes.
                this.cdTime = BtConvent.ReadULong(bytes, ref keyValue[3][0]);
            }
        }
        /// <summary>
        /// Writes the two ints and the ulong. The index is "1,0,4;2,4,4;3,8,8;" and the value block
        /// is 16 bytes, with cdTime starting at offset 8.
        /// </summary>
        public byte[] GetBytes()
        {
            var keyValue = new System.Collections.Generic.Dictionary<int, byte[]>();
            keyValue.Add(1, System.BitConverter.GetBytes(this.Id));
            keyValue.Add(2, System.BitConverter.GetBytes(this.configId));
            keyValue.Add(3, System.BitConverter.GetBytes(this.cdTime));
            string str = "";
            var _Enumerator = keyValue.GetEnumerator();
            var _list = new System.Collections.Generic.List<byte>();
            while (_Enumerator.MoveNext())
            {
                var _cur = _Enumerator.Current;
                var _length = _cur.Value.Length;
                // The running block size makes each offset: 0 for Id, 4 for configId, 8 for
                // cdTime.
                str += _cur.Key + "," + _list.Count + "," + _length + ";";
                _list.AddRange(_cur.Value);
            }
            var indexBytes =BtConvent.GetStringBytes(str);

            var _listF = new System.Collections.Generic.List<byte>();
            _listF.AddRange(System.BitConverter.GetBytes(indexBytes.Length));
            _listF.AddRange(indexBytes);
            _listF.AddRange(_list);
            return _listF.ToArray();
        }
    }
}
