/*
 * Holds a set of properties keyed by ushort id. They are stored first as raw byte blocks read from
 * one buffer, then as PropertyBasics objects built on first request. GetAllBytes writes the built
 * objects back over their blocks and packs every block into one buffer, in the same layout the
 * load step reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace HotfixScript
{
    public class DateBase
    {
        //存储所有数据源字典
        Dictionary<ushort, byte[]> allDataByteDic = new Dictionary<ushort, byte[]>();
        //属性字典
        Dictionary<ushort, PropertyBasics> propertyDic = new Dictionary<ushort, PropertyBasics>();

        public void InitProperty(ref int index,byte[] bytes)
        {
            SetPropertyBytesToDic(ref index, bytes, allDataByteDic);
        }

        /// <summary>
        /// Same load, but index is a copy, so the caller does not learn where the block ended.
        /// </summary>
        public void InitProperty(int index, byte[] bytes)
        {
            SetPropertyBytesToDic(ref index, bytes, allDataByteDic);
        }

        /// <summary>
        /// The first call for an id fixes its type, and a later call with a different T on that id
        /// fails at the cast. An id with no stored bytes still gets a fresh default T, which is
        /// cached too.
        /// </summary>
        public T GetProperty<T>(ushort id) where T : PropertyBasics,new()
        {
            PropertyBasics data;
            //如果没有这个对象就新创建一个.
            if (propertyDic.TryGetValue(id, out data) == false)
            {
                data = new T();
                byte[] bytes;
                if(allDataByteDic.TryGetValue(id,out bytes))
                {
                    int index = 0;
                    data.ApplyBytes(bytes, ref index);
                }
                //返回的时候存储此对象.
                propertyDic.Add(id, data);
            }
            return (T)data;
        }

        public byte[] GetAllBytes()
        {
            foreach (var item in propertyDic)
            {
                allDataByteDic[item.Key] = item.Value.GetBytes();
            }
            return GetAllBytes(allDataByteDic);
        }




        #region 解析部分.
        /// <summary>
        /// The layout is a ushort count, then for each property a ushort id, an int length and that
        /// many bytes; a repeated id keeps the later block. Objects already built for an id are not
        /// rebuilt, and GetAllBytes later writes them over the new block.
        /// </summary>
        void SetPropertyBytesToDic(ref int index, byte[] bytes,Dictionary<ushort, byte[]> _allDataByteDic)
        {
            ushort propertyCount = BtConvent.ReadShort(bytes, ref index);
            for (int i = 0; i < propertyCount; i++)
            {
                ushort id = BtConvent.ReadShort(bytes, ref index);
                int length = BtConvent.ReadInt(bytes, ref index);
                _allDataByteDic[id] = BtConvent.ArraySubToCount(bytes, index, length);
                index += length;
            }
        }

        byte[] GetAllBytes(Dictionary<ushort, byte[]> _allDataByteDic)
        {
            int propertyCount = _allDataByteDic.Count;
            List<byte> bytes = new List<byte>();
            bytes.AddRange(BitConverter.GetBytes((ushort)propertyCount));
            foreach (var item in _allDataByteDic)
            {
                bytes.AddRange(BitConverter.GetBytes(item.Key));
                bytes.AddRange(BitConverter.GetBytes(item.Value.Length));
                bytes.AddRange(item.Value);
            }
            return bytes.ToArray();
        }
        #endregion
    }
}
