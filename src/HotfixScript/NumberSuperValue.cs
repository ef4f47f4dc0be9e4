/*
 * Holds a non-negative large number as base-10000 digits in a 17-slot ushort array, plus
 * currUnitType, the power of 10000 of its top digit. Up to unit 16, slot i holds the digit for
 * 10000^i. Beyond that, the top digit stays in slot 16, each lower slot is one unit lower, and the
 * least significant digits are dropped. The operators align two operands' slots by unit before
 * carrying or borrowing, comparisons go by unit and then by slots from the top, and the ratio,
 * scaling and display helpers read only the top two slots.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

namespace HotfixScript
{
    /// <summary>
    /// 大数块实现
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NumberSuperValue
    {
        /// <summary>
        /// Zero or negative input leaves unit 0 with every slot 0; a value below 10000 goes
        /// straight into slot 0, larger ones are split into base-10000 slots.
        /// </summary>
        public NumberSuperValue(int number)
        {
            currUnitType = 0;
            values = new ushort[maxCalcCount];
            if (number > 0)
            {
                this.currUnitType = 0;
                if (number < ratio)
                {
                    values[currUnitType] = (ushort)(number);
                    return;
                }
                // Example: 123456789 first gives slot 0 = 6789 and slot 1 = 12345 at unit 1, then
                // slot 1 = 2345 and slot 2 = 1 at unit 2; a slot may briefly hold 10000 or more
                // until the next pass splits it.
                int n = number;
                while (n >= ratio)
                {
                    values[currUnitType] = (ushort)(n % ratio);
                    n /= ratio;
                    currUnitType++;
                    values[currUnitType] = (ushort)n;
                }
            }
        }

        /// <summary>
        /// Takes digits from most significant down: arrays[0] lands in slot unitType (slot 16 past
        /// it), each next entry one slot lower, and entries below slot 0 are ignored. Example:
        /// unitType 2 with {1, 2345, 6789} gives 123456789.
        /// </summary>
        public NumberSuperValue(int unitType, int[] arrays)
        {
            currUnitType = unitType;
            values = new ushort[maxCalcCount];
            if (arrays != null && arrays.Length != 0)
            {
                int loop = 0;
                int index = 0;
                loop = currUnitType;
                if (loop >= NumberSuperValue.maxCalcCount)
                {
                    loop = NumberSuperValue.maxCalcCount;
                }
                else
                {
                    loop = currUnitType + 1;
                }
                index = 0;
                int k = loop - 1;
                while (index < arrays.Length)
                {
                    if (k > -1)
                    {
                        values[k] = (ushort)arrays[index];
                    }
                    index++;
                    k--;
                }
            }
        }
        /// <summary>
        /// Reads the layout toArray writes: arrays[0] is the unit and arrays[i] is slot i - 1, so
        /// the two round-trip.
        /// </summary>
        public NumberSuperValue(int[] arrays)
        {
            this.currUnitType = 0;
            this.values = new ushort[NumberSuperValue.maxCalcCount];
            if (arrays == null || arrays.Length == 0)
            {
                return;
            }
            this.currUnitType = arrays[0];
            for (int i = 1; i < arrays.Length; i++)
            {
                this.values[i - 1] = (ushort)arrays[i];
            }
        }

        /// <summary>
        /// Combines the top two slots as top × 10000 + next, so 123456789 at unit 2 gives 12345;
        /// past unit 16 the pair is slots 16 and 15.
        /// </summary>
        public int GetMaxValueInt()
        {
            if (currUnitType == 0)
            {
                return values[0];
            }
            int u = 0;
            if (currUnitType >= NumberSuperValue.maxCalcCount)
            {
                u = 16;
            }
            else
            {
                u = currUnitType;
            }
            return values[u] * ratio + values[u - 1];
        }

        public int GetMaxValueIntOne()
        {
            if (currUnitType == 0)
            {
                return values[0];
            }
            int u = 0;
            if (currUnitType >= NumberSuperValue.maxCalcCount)
            {
                u = 16;
            }
            else
            {
                u = currUnitType;
            }
            return values[u];
        }

        /// <summary>
        /// Multiplies by 10000 per unit raised, moving the top digit to slot unitType (or slot 16
        /// past it) and zeroing the vacated slots; copying starts at the top so overlapping moves
        /// never overwrite unread digits. A target at or below the current unit changes nothing,
        /// and once the top digit sits in slot 16 only the unit grows. Example: 6172 at unit 0
        /// moved to unit 1 becomes slot 1 = 6172, i.e. 61720000.
        /// </summary>
        public void MoveCurrToTargetUnitType(int unitType)
        {
            if (unitType <= currUnitType)
            {
                return;
            }
            if (unitType < NumberSuperValue.maxCalcCount)
            {
                for (int i = 0; i < this.currUnitType + 1; i++)
                {
                    values[unitType - i] = values[this.currUnitType - i];
                    values[this.currUnitType - i] = 0;
                }
            }
            else if (this.currUnitType < 16)
            {
                for (int i = 0; i < this.currUnitType + 1; i++)
                {
                    values[16 - i] = values[this.currUnitType - i];
                    values[this.currUnitType - i] = 0;
                }
            }
            currUnitType = unitType;
        }

        public static NumberSuperValue operator +(NumberSuperValue a, NumberSuperValue b)
        {
            int diff = a.currUnitType - b.currUnitType;
            // With units 17 or more apart, the smaller value has no slot inside the larger one's
            // range, so a copy of the larger is returned.
            if (diff > 0 && diff >= NumberSuperValue.maxCalcCount
                || diff < 0 && -diff >= NumberSuperValue.maxCalcCount)
            {
                return diff > 0 ? a.Clone() : b.Clone();
            }
            // Past unit 16 the top digit sits in slot 16, so slots shift by how far each unit lies past 16.
            int shift = Math.Max(a.currUnitType, 16) - Math.Max(b.currUnitType, 16);
            NumberSuperValue n = new NumberSuperValue(0);
            n.currUnitType = a.currUnitType;
            if (n.currUnitType < b.currUnitType)
            {
                n.currUnitType = b.currUnitType;
            }
            for (int i = 0; i < NumberSuperValue.maxCalcCount; i++)
            {
                if (i > n.currUnitType)
                {
                    break;
                }
                // The operand with the lower unit is read shifted so its digits line up with the
                // other's slots; once the larger unit passes 16, the smaller operand's lowest
                // slots have no counterpart and are dropped.
                if (a.currUnitType < b.currUnitType)
                {
                    if (b.currUnitType < maxCalcCount)
                    {
                        n.values[i] += a.values[i];
                    }
                    else if (i - shift < NumberSuperValue.maxCalcCount)
                    {
                        n.values[i] += a.values[i - shift];
                    }
                    n.values[i] += b.values[i];
                }
                else if (a.currUnitType > b.currUnitType)
                {
                    if (a.currUnitType < maxCalcCount)
                    {
                        n.values[i] += b.values[i];
                    }
                    else if (i + shift < NumberSuperValue.maxCalcCount)
                    {
                        n.values[i] += b.values[i + shift];
                    }
                    n.values[i] += a.values[i];
                }
                else
                {
                    n.values[i] += a.values[i];
                    n.values[i] += b.values[i];
                }
                // A slot sum is at most 9999 + 9999 + 1 carried, which fits a ushort; a slot
                // reaching 10000 passes 1 up. Example: 9999 + 1 makes slot 0 = 10000, which
                // becomes 0 with slot 1 = 1 and unit 1. At slot 16 the overflow instead sets slot
                // 16 to 1, puts the remainder in slot 15 and raises the unit.
                for (int j = i; j < maxCalcCount; j++)
                {
                    if (n.values[j] < ratio)
                    {
                        break;
                    }
                    if (i == n.currUnitType || i == 16)
                    {
                        if (i == 16)
                        {
                            n.values[j - 1] = (ushort)(n.values[j] - ratio);
                            n.values[j] = 1;
                        }
                        else
                        {
                            n.values[j] = (ushort)(n.values[j] - ratio);
                            n.values[j + 1]++;
                        }
                        n.currUnitType++;
                    }
                    else
                    {
                        n.values[j + 1]++;
                        n.values[j] = (ushort)(n.values[j] - ratio);
                    }
                }
            }
            return n;
        }

        public static NumberSuperValue operator -(NumberSuperValue a, NumberSuperValue b)
        {
            // There are no negative values: a smaller minuend gives zero, and a subtrahend 17 or
            // more units lower changes no slot, so a copy of a comes back.
            if (a < b)
            {
                return new NumberSuperValue(0);
            }
            int diff = a.currUnitType - b.currUnitType;
            if (diff > 0 && diff >= NumberSuperValue.maxCalcCount
                || diff < 0 && -diff >= NumberSuperValue.maxCalcCount)
            {
                return a.Clone();
            }
            // Past unit 16 the top digit sits in slot 16, so slots shift by how far each unit lies past 16.
            int shift = Math.Max(a.currUnitType, 16) - Math.Max(b.currUnitType, 16);
            NumberSuperValue n = a.Clone();
            for (int i = 0; i < NumberSuperValue.maxCalcCount; i++)
            {
                // vb is b's digit at the same unit; past unit 16 it comes from b's slot i + shift.
                var va = (int)n.values[i];
                ushort vb = 0;
                if (a.currUnitType == b.currUnitType)
                {
                    vb = b.values[i];
                }
                else if (a.currUnitType < NumberSuperValue.maxCalcCount)
                {
                    vb = b.values[i];
                }
                else if (i + shift < NumberSuperValue.maxCalcCount)
                {
                    vb = b.values[i + shift];
                }
                // Borrow: the nearest non-zero slot above is decreased and 10000 is passed down
                // one slot at a time. Example: 10000 - 1 empties slot 1 and turns slot 0 into
                // 10000 - 1 = 9999, after which the zero top slot drops the unit to 0.
                if (va < vb)
                {
                    for (int j = i + 1; j < maxCalcCount;)
                    {
                        if (n.values[j] > 0)
                        {
                            n.values[j]--;
                            j--;
                            n.values[j] += ratio;
                            if (j == i)
                            {
                                va += ratio;
                                break;
                            }
                            j = i + 1;
                        }
                        else
                        {
                            j++;
                        }
                    }
                }
                n.values[i] = (ushort)(va - vb);
                // Stops at the top slot; a top slot that drops to 0 lowers the unit to the highest
                // non-zero slot.
                if (i == n.currUnitType || i == 16)
                {
                    if (n.values[i] == 0 && n.currUnitType > 0)
                    {
                        n.currUnitType--;
                        while (n.currUnitType > 0 && n.currUnitType < maxCalcCount && n.values[n.currUnitType] == 0)
                            n.currUnitType--;
                        break;
                    }
                    break;
                }
            }
            return n;
        }

        /// <summary>
        /// Repeated addition of a to a copy, b - 1 times, so the cost grows with b; b of 0 or less
        /// gives zero.
        /// </summary>
        public static NumberSuperValue operator *(NumberSuperValue a, int b)
        {
            NumberSuperValue n = b > 0 ? a.Clone() : new NumberSuperValue(0);
            for (int i = 1; i < b; i++)
            {
                n += a;
            }
            return n;
        }

        public static bool operator ==(NumberSuperValue a, NumberSuperValue b)
        {
            return EqulsValue(a, b);
        }

        public static bool operator !=(NumberSuperValue a, NumberSuperValue b)
        {
            return !EqulsValue(a, b);
        }

        public static bool operator >(NumberSuperValue a, NumberSuperValue b)
        {
            return GreaterValue(a, b);
        }

        /// <summary>
        /// &lt; holds whenever the values are neither equal nor a greater; &lt;= is simply not
        /// greater.
        /// </summary>
        public static bool operator <(NumberSuperValue a, NumberSuperValue b)
        {
            if (EqulsValue(a, b))
            {
                return false;
            }
            return !GreaterValue(a, b);
        }

        public static bool operator >=(NumberSuperValue a, NumberSuperValue b)
        {
            return EqulsValue(a, b) || GreaterValue(a, b);
        }

        public static bool operator <=(NumberSuperValue a, NumberSuperValue b)
        {
            return !GreaterValue(a, b);
        }

        /// <summary>
        /// Returns curr as a fraction of max from their top-two pairs, capped at 1 when curr has
        /// the higher unit. Example: 5000 % 20000 is 5000 / 20000 = 0.25; 50000 % 200000000 is
        /// 50000 / 20000 / 10000 = 0.00025. A curr two or more units below max gives the fixed
        /// 0.05.
        /// </summary>
        public static float operator %(NumberSuperValue curr, NumberSuperValue max)
        {
            if (curr.currUnitType > max.currUnitType)
            {
                return 1;
            }
            if (curr.currUnitType >= max.currUnitType - 1)
            {
                // Above unit 0 the top-two pair of a value one unit lower is 10000 times smaller.
                return (curr.GetMaxValueInt()) * 1f / (max.GetMaxValueInt()) / (curr.currUnitType > 0 && curr.currUnitType < max.currUnitType ? ratio : 1);
            }

            if (max.currUnitType == 0)
            {
                return (curr.values[0]) * 1f / (max.values[0]);
            }

            return 0.05f;
        }

        /// <summary>
        /// A right side with no slot array, such as Zero, counts as zero and equals only a unit-0
        /// value whose slot 0 is 0 or which also lacks an array; otherwise the units and all 17
        /// slots must match.
        /// </summary>
        private static bool EqulsValue(NumberSuperValue a, NumberSuperValue b)
        {
            if (b.values == null || b.values.Length == 0)
            {
                if (a.currUnitType == 0)
                {
                    if (a.values == null || a.values.Length == 0
                        || a.values[0] == 0)
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            if (a.currUnitType == b.currUnitType)
            {
                for (int i = 0; i < NumberSuperValue.maxCalcCount; i++)
                {
                    if (a.values[i] != b.values[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A higher unit wins outright, relying on the unit marking the top non-zero digit; equal
        /// units compare slots from 16 down, and all slots equal gives false.
        /// </summary>
        private static bool GreaterValue(NumberSuperValue a, NumberSuperValue b)
        {
            if (a.currUnitType > b.currUnitType)
            {
                return true;
            }
            if (a.currUnitType == b.currUnitType)
            {
                if (b.values == null || b.values.Length == 0)
                {
                    if (a.values == null || a.values.Length == 0
                        || a.values[0] == 0)
                    {
                        return false;
                    }
                    return true;
                }
                for (int i = 16; i > -1; i--)
                {
                    if (a.values[i] > b.values[i])
                    {
                        return true;
                    }
                    if (i == 0 || a.values[i] < b.values[i])
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 計算當前值的取與最大值的一比率
        /// </summary>
        public NumberSuperValue CalcMaxValueRatio(float r)
        {
            if (r <= 0)
            {
                return new NumberSuperValue(0);
            }
            if (r == 1)
            {
                return Clone();
            }
            // Scales the top-two pair by r as an int and places the result back at this value's
            // units, so precision below the top two slots is lost. Example: 123456789 with r 0.5
            // gives 12345 × 0.5 → 6172 at unit 0, moved to unit 1 as 61720000. An int result at
            // unit 1 already lines up with this unit, while unit 0 sits one unit lower and unit 2
            // one higher.
            NumberSuperValue n = new NumberSuperValue((int)(GetMaxValueInt() * r));
            if (n.currUnitType == 1)
            {
                n.MoveCurrToTargetUnitType(currUnitType);
            }
            else
            {
                n.MoveCurrToTargetUnitType(currUnitType - 1 + n.currUnitType);
            }
            return n;
        }

        /// <summary>
        /// Prints the top-two pair divided by 10000 plus the unit name: pair 12345 at unit 2 gives
        /// "1.23" with unitDesc[2]. A zero second slot prints without forced decimals, e.g. 20000
        /// as "2" with unitDesc[1]; at unit 0 the plain slot value is printed.
        /// </summary>
        public string ToNumberString()
        {
            float desN = 0;
            if (currUnitType > 0)
            {
                int n = currUnitType;
                if (n >= NumberSuperValue.maxCalcCount)
                {
                    n = 16;
                }
                desN = (values[n] * ratio + values[n - 1]) * floatRatio;
                if (values[n - 1] > 0)
                {
                    return desN.ToString("f2") + ParseUnitDesc(currUnitType);
                }
                return desN.ToString() + ParseUnitDesc(currUnitType);
            }
            else
            {
                if (values != null && values.Length > 0)
                {
                    desN = values[currUnitType];
                    return desN.ToString();
                }
            }
            return "0";
        }

        /// <summary>
        /// Names run out after index 17; a larger unit prefixes the name of unit - 17 to the last
        /// name, so unit 20 becomes unitDesc[3] + unitDesc[17].
        /// </summary>
        string ParseUnitDesc(int unitT)
        {
            if (unitT < NumberSuperValue.unitDesc.Length)
            {
                return NumberSuperValue.unitDesc[unitT];
            }
            return ParseUnitDesc(unitT - NumberSuperValue.unitDesc.Length + 1)
                + NumberSuperValue.unitDesc[NumberSuperValue.unitDesc.Length - 1];
        }

        /// <summary>
        /// Struct assignment copies only the array reference, so plain copies share slots; Clone
        /// allocates its own array, which - relies on before changing slots.
        /// </summary>
        public NumberSuperValue Clone()
        {
            NumberSuperValue n = new NumberSuperValue(0);
            n.currUnitType = currUnitType;
            n.values = new ushort[values.Length];
            Array.Copy(values, n.values, n.values.Length);
            return n;
        }

        /// <summary>
        /// Layout is [unit, slot 0 … slot 16], 18 ints, readable by the int[] constructor.
        /// </summary>
        public int[] toArray()
        {
            int[] arrays = new int[values.Length + 1];
            arrays[0] = (ushort)currUnitType;
            for (int i = 1; i < arrays.Length; i++)
            {
                arrays[i] = values[i - 1];
            }
            return arrays;
        }

        public override bool Equals(object obj)
        {
            // == reads the slot array of its left side, so a side without one goes on the right.
            return obj is NumberSuperValue n && (values == null ? n == this : this == n);
        }

        public override int GetHashCode()
        {
            // Equal values share the unit and the top slot; a value with no slot array is zero.
            return currUnitType * 31 + (values == null ? 0 : values[Math.Min(currUnitType, 16)]);
        }

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// 最大计算次数
        /// </summary>
        public const int maxCalcCount = 17;
        /// <summary>
        /// Unit of the top digit: the power of 10000 it stands for, whether it sits in that slot
        /// or, past 16, in slot 16.
        /// </summary>
        public int currUnitType;
        public ushort[] values;
        /// <summary>
        /// Default value with a null slot array; equality and comparison treat it as zero only on
        /// their right side.
        /// </summary>
        public static NumberSuperValue Zero = default(NumberSuperValue);
        public static string[] unitDesc = { "", "万", "亿", "兆", "京", "垓", "秭", "穰", "沟", "涧", "正", "载", "极", "恒河沙", "阿僧抵", "那由他", "不可思议", "无量大数" };
        public static ushort ratio = 10000;
        static float floatRatio = 0.0001f;
    }
}
