/*
 * Stores unsigned 16-, 32- and 64-bit integers so that the plain number is never the only copy in
 * memory: each instance keeps the number XOR-masked with a per-instance random key, plus an
 * unmasked duplicate. Every read through Value unmasks the stored number and compares it with the
 * duplicate, calling FieldCheatDetector.FieldCheatDetected when they differ, then returns the
 * unmasked number. The arithmetic, equality, ordering, hashing and ToString members read through
 * Value, so each use runs that check. Results of arithmetic are built as new instances, which draw
 * fresh keys from a static Random shared by all instances of that struct type.
 */
using System;

namespace ZALNENOR.AntiCheat
{
    /// <summary>
    /// Protected UInt16 value. Safer equivalent for UInt16.
    /// Use instead of: UInt16
    /// </summary>
    public struct ProtectedUInt16 : IDisposable
    {
        /// <summary>
        /// One generator per struct type, shared by every instance, supplies the masking keys; two
        /// instances holding the same number usually store different masked bits.
        /// </summary>
        private static System.Random random = new System.Random();

        /// <summary>
        /// Holds value XOR randomSecret. For example, value 1000 (0x03E8) with key 0x1234 is stored
        /// as 0x11DC, and 0x11DC XOR 0x1234 gives 1000 back.
        /// </summary>
        private ushort securedValue;
        /// <summary>
        /// Per-instance key, drawn once in the constructor and kept by the setter; it is zero on a
        /// default or disposed instance.
        /// </summary>
        private ushort randomSecret;
        /// <summary>
        /// Unmasked copy of the last number written; the getter treats any disagreement with the
        /// unmasked securedValue as tampering.
        /// </summary>
        private ushort fakeValue;

        /// <summary>
        /// Writes the key first because securedValue is derived from it; all three fields must be
        /// set together or the next read reports a mismatch. Note that a parameterless new
        /// ProtectedUInt16() gives the all-zero struct rather than running this constructor, which
        /// still reads as 0 without a report.
        /// </summary>
        public ProtectedUInt16(ushort value = 0)
        {
            // Next has an exclusive upper bound, so the key is in 0..32766 and its top bit is
            // always clear; a key of 0 leaves securedValue equal to the number.
            randomSecret = (ushort)random.Next(0, short.MaxValue);
            securedValue = (ushort)(value ^ randomSecret);
            fakeValue = value;
        }

        /// <summary>
        /// Target of the arithmetic operators, since ushort arithmetic is promoted to int. The cast
        /// wraps out-of-range results in an unchecked context: 60000 + 10000 = 70000 becomes 4464,
        /// and 3 - 5 = -2 becomes 65534.
        /// </summary>
        private ProtectedUInt16(int value = 0) : this ((ushort)value)
        {
        }

        /// <summary>
        /// The only path for reading or writing the number; every operator below goes through this
        /// getter, so a single expression can run several checks.
        /// </summary>
        public ushort Value
        {
            get
            {
                // XOR with the same key undoes the masking applied in the constructor or setter.
                ushort readValue = (ushort)(securedValue ^ randomSecret);

                // Mismatch means securedValue, randomSecret or fakeValue was changed without the
                // others; the detector is called but the unmasked number is still returned.
                if (fakeValue != readValue)
                {
                    FieldCheatDetector.FieldCheatDetected();
                }
                return readValue;
            }
            set
            {
                // Keeps the existing key rather than drawing a new one, and updates both copies so
                // the next read matches.
                securedValue = (ushort)(value ^ randomSecret);
                fakeValue = value;
            }
        }

        /// <summary>
        /// Clears the mask, the key and the decoy, so Value afterwards reads 0 without a report.
        /// </summary>
        public void Dispose()
        {
            // Because this is a struct, only the instance Dispose is called on is cleared; copies
            // made earlier keep their own key and number.
            securedValue = 0;
            randomSecret = 0;
            fakeValue = 0;
        }

        /// <summary>
        /// Goes through Value, so formatting also performs the tamper check.
        /// </summary>
        public override string ToString()
        {
            return Value.ToString();
        }

        /// <summary>
        /// Both operands are checked through Value; the int sum is wrapped back to 16 bits by the
        /// private int constructor and gets a new random key.
        /// </summary>
        public static ProtectedUInt16 operator +(ProtectedUInt16 v1, ProtectedUInt16 v2)
        {
            return new ProtectedUInt16(v1.Value + v2.Value);
        }

        public static ProtectedUInt16 operator +(ushort v1, ProtectedUInt16 v2)
        {
            return new ProtectedUInt16(v1 + v2.Value);
        }

        public static ProtectedUInt16 operator +(ProtectedUInt16 v1, ushort v2)
        {
            return new ProtectedUInt16(v1.Value + v2);
        }

        /// <summary>
        /// Underflow wraps rather than throwing in an unchecked context: 5 - 7 yields 65534.
        /// </summary>
        public static ProtectedUInt16 operator -(ProtectedUInt16 v1, ProtectedUInt16 v2)
        {
            return new ProtectedUInt16(v1.Value - v2.Value);
        }

        /// <summary>
        /// A negative Int16 left operand gives a negative int difference that is then wrapped, for
        /// example -1 - 1 = -2 becomes 65534.
        /// </summary>
        public static ProtectedUInt16 operator -(Int16 v1, ProtectedUInt16 v2)
        {
            return new ProtectedUInt16(v1 - v2.Value);
        }

        public static ProtectedUInt16 operator -(ProtectedUInt16 v1, Int16 v2)
        {
            return new ProtectedUInt16(v1.Value - v2);
        }

        /// <summary>
        /// The int product can exceed 16 bits and is truncated by the constructor cast: 300 * 300 =
        /// 90000 becomes 24464.
        /// </summary>
        public static ProtectedUInt16 operator *(ProtectedUInt16 v1, ProtectedUInt16 v2)
        {
            return new ProtectedUInt16(v1.Value * v2.Value);
        }

        public static ProtectedUInt16 operator *(Int16 v1, ProtectedUInt16 v2)
        {
            return new ProtectedUInt16(v1 * v2.Value);
        }

        public static ProtectedUInt16 operator *(ProtectedUInt16 v1, Int16 v2)
        {
            return new ProtectedUInt16(v1.Value * v2);
        }

        /// <summary>
        /// Integer division truncates toward zero, and a divisor of 0 throws DivideByZeroException
        /// before any instance is built.
        /// </summary>
        public static ProtectedUInt16 operator /(ProtectedUInt16 v1, ProtectedUInt16 v2)
        {
            return new ProtectedUInt16(v1.Value / v2.Value);
        }

        /// <summary>
        /// A negative Int16 numerator makes the int quotient negative before wrapping: -10 / 3 = -3
        /// becomes 65533.
        /// </summary>
        public static ProtectedUInt16 operator /(Int16 v1, ProtectedUInt16 v2)
        {
            return new ProtectedUInt16(v1 / v2.Value);
        }

        public static ProtectedUInt16 operator /(ProtectedUInt16 v1, Int16 v2)
        {
            return new ProtectedUInt16(v1.Value / v2);
        }

        /// <summary>
        /// Compares unmasked numbers, so instances with different keys and masked bits still
        /// compare equal when they hold the same number.
        /// </summary>
        public static bool operator ==(ProtectedUInt16 v1, ProtectedUInt16 v2)
        {
            return v1.Value == v2.Value;
        }

        public static bool operator !=(ProtectedUInt16 v1, ProtectedUInt16 v2)
        {
            return v1.Value != v2.Value;
        }

        /// <summary>
        /// The short and ushort operands are both widened to int, so a negative Int16 never equals
        /// any stored number.
        /// </summary>
        public static bool operator ==(Int16 v1, ProtectedUInt16 v2)
        {
            return v1 == v2.Value;
        }

        public static bool operator !=(Int16 v1, ProtectedUInt16 v2)
        {
            return v1 != v2.Value;
        }

        public static bool operator ==(ProtectedUInt16 v1, Int16 v2)
        {
            return v1.Value == v2;
        }

        public static bool operator !=(ProtectedUInt16 v1, Int16 v2)
        {
            return v1.Value != v2;
        }

        /// <summary>
        /// Matches another ProtectedUInt16 by number; anything else, including null, falls to
        /// ushort.Equals, which is true only for a boxed ushort of the same number, so a boxed int
        /// 5 compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ProtectedUInt16)
            {
                return Value == ((ProtectedUInt16)obj).Value;
            }
            return Value.Equals(obj);
        }

        /// <summary>
        /// The ushort converts implicitly to int, so equal numbers hash alike regardless of key,
        /// consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Value;
        }


        /// <summary>
        /// Ordering uses the unmasked numbers from both sides, each read being checked for
        /// tampering.
        /// </summary>
        public static bool operator <(ProtectedUInt16 v1, ProtectedUInt16 v2)
        {
            return v1.Value < v2.Value;
        }

        public static bool operator <=(ProtectedUInt16 v1, ProtectedUInt16 v2)
        {
            return v1.Value <= v2.Value;
        }

        public static bool operator >(ProtectedUInt16 v1, ProtectedUInt16 v2)
        {
            return v1.Value > v2.Value;
        }

        public static bool operator >=(ProtectedUInt16 v1, ProtectedUInt16 v2)
        {
            return v1.Value >= v2.Value;
        }

        /// <summary>
        /// Plain UInt16 operands compare directly against the checked Value without being wrapped
        /// in a new instance.
        /// </summary>
        public static bool operator <(UInt16 v1, ProtectedUInt16 v2)
        {
            return v1 < v2.Value;
        }

        public static bool operator <=(UInt16 v1, ProtectedUInt16 v2)
        {
            return v1 <= v2.Value;
        }

        public static bool operator >(UInt16 v1, ProtectedUInt16 v2)
        {
            return v1 > v2.Value;
        }

        public static bool operator >=(UInt16 v1, ProtectedUInt16 v2)
        {
            return v1 >= v2.Value;
        }

        public static bool operator <(ProtectedUInt16 v1, UInt16 v2)
        {
            return v1.Value < v2;
        }

        public static bool operator <=(ProtectedUInt16 v1, UInt16 v2)
        {
            return v1.Value <= v2;
        }

        public static bool operator >(ProtectedUInt16 v1, UInt16 v2)
        {
            return v1.Value > v2;
        }

        public static bool operator >=(ProtectedUInt16 v1, UInt16 v2)
        {
            return v1.Value >= v2;
        }
    }

    /// <summary>
    /// Protected UInt32 value. Safer equivalent for UInt32.
    /// Use instead of: UInt32
    /// </summary>
    public struct ProtectedUInt32 : IDisposable
    {
        /// <summary>
        /// Separate from the 16- and 64-bit generators; only ProtectedUInt32 instances draw from
        /// it.
        /// </summary>
        private static System.Random random = new System.Random();

        private uint securedValue;
        private uint randomSecret;
        private uint fakeValue;

        /// <summary>
        /// Same ordering as the 16-bit constructor: key, masked number, then unmasked copy.
        /// </summary>
        public ProtectedUInt32(uint value = 0)
        {
            // The key falls in 0..2147483646, so bit 31 of the key is always clear.
            randomSecret = (uint)random.Next(0, int.MaxValue);
            securedValue = (value ^ randomSecret);
            fakeValue = value;
        }

        /// <summary>
        /// Same unmask-compare-return sequence as the 16-bit Value; uint XOR needs no cast back.
        /// </summary>
        public uint Value
        {
            get
            {
                uint readValue = securedValue ^ randomSecret;

                if (fakeValue != readValue)
                {
                    FieldCheatDetector.FieldCheatDetected();
                }
                return readValue;
            }
            set
            {
                // Reuses the current key; on a disposed or default instance that key is 0, so
                // securedValue equals the number.
                securedValue = (value ^ randomSecret);
                fakeValue = value;
            }
        }

        /// <summary>
        /// Zeroing all three fields keeps them consistent, so reading Value afterwards returns 0
        /// without a report.
        /// </summary>
        public void Dispose()
        {
            securedValue = 0;
            randomSecret = 0;
            fakeValue = 0;
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        /// <summary>
        /// uint arithmetic stays 32-bit and wraps in an unchecked context: 4294967295 + 1 gives 0.
        /// </summary>
        public static ProtectedUInt32 operator +(ProtectedUInt32 v1, ProtectedUInt32 v2)
        {
            return new ProtectedUInt32(v1.Value + v2.Value);
        }

        public static ProtectedUInt32 operator +(uint v1, ProtectedUInt32 v2)
        {
            return new ProtectedUInt32(v1 + v2.Value);
        }

        public static ProtectedUInt32 operator +(ProtectedUInt32 v1, uint v2)
        {
            return new ProtectedUInt32(v1.Value + v2);
        }

        /// <summary>
        /// Subtraction wraps below zero: 3 - 5 gives 4294967294 in an unchecked context.
        /// </summary>
        public static ProtectedUInt32 operator -(ProtectedUInt32 v1, ProtectedUInt32 v2)
        {
            return new ProtectedUInt32(v1.Value - v2.Value);
        }

        public static ProtectedUInt32 operator -(uint v1, ProtectedUInt32 v2)
        {
            return new ProtectedUInt32(v1 - v2.Value);
        }

        public static ProtectedUInt32 operator -(ProtectedUInt32 v1, uint v2)
        {
            return new ProtectedUInt32(v1.Value - v2);
        }

        public static ProtectedUInt32 operator *(ProtectedUInt32 v1, ProtectedUInt32 v2)
        {
            return new ProtectedUInt32(v1.Value * v2.Value);
        }

        public static ProtectedUInt32 operator *(uint v1, ProtectedUInt32 v2)
        {
            return new ProtectedUInt32(v1 * v2.Value);
        }

        public static ProtectedUInt32 operator *(ProtectedUInt32 v1, uint v2)
        {
            return new ProtectedUInt32(v1.Value * v2);
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException; otherwise the quotient is truncated.
        /// </summary>
        public static ProtectedUInt32 operator /(ProtectedUInt32 v1, ProtectedUInt32 v2)
        {
            return new ProtectedUInt32(v1.Value / v2.Value);
        }

        public static ProtectedUInt32 operator /(uint v1, ProtectedUInt32 v2)
        {
            return new ProtectedUInt32(v1 / v2.Value);
        }

        public static ProtectedUInt32 operator /(ProtectedUInt32 v1, uint v2)
        {
            return new ProtectedUInt32(v1.Value / v2);
        }

        /// <summary>
        /// Equality depends only on the unmasked numbers, never on the key or masked bits.
        /// </summary>
        public static bool operator ==(ProtectedUInt32 v1, ProtectedUInt32 v2)
        {
            return v1.Value == v2.Value;
        }

        public static bool operator !=(ProtectedUInt32 v1, ProtectedUInt32 v2)
        {
            return v1.Value != v2.Value;
        }

        public static bool operator ==(uint v1, ProtectedUInt32 v2)
        {
            return v1 == v2.Value;
        }

        public static bool operator !=(uint v1, ProtectedUInt32 v2)
        {
            return v1 != v2.Value;
        }

        public static bool operator ==(ProtectedUInt32 v1, uint v2)
        {
            return v1.Value == v2;
        }

        public static bool operator !=(ProtectedUInt32 v1, uint v2)
        {
            return v1.Value != v2;
        }

        /// <summary>
        /// A null or non-ProtectedUInt32 argument is handed to uint.Equals, which matches only a
        /// boxed uint of the same number.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ProtectedUInt32)
            {
                return Value == ((ProtectedUInt32)obj).Value;
            }
            return Value.Equals(obj);
        }

        /// <summary>
        /// Delegates to uint.GetHashCode so equal numbers hash alike, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }


        /// <summary>
        /// Each operand's Value read performs its own tamper check before the comparison.
        /// </summary>
        public static bool operator <(ProtectedUInt32 v1, ProtectedUInt32 v2)
        {
            return v1.Value < v2.Value;
        }

        public static bool operator <=(ProtectedUInt32 v1, ProtectedUInt32 v2)
        {
            return v1.Value <= v2.Value;
        }

        public static bool operator >(ProtectedUInt32 v1, ProtectedUInt32 v2)
        {
            return v1.Value > v2.Value;
        }

        public static bool operator >=(ProtectedUInt32 v1, ProtectedUInt32 v2)
        {
            return v1.Value >= v2.Value;
        }

        public static bool operator <(uint v1, ProtectedUInt32 v2)
        {
            return v1 < v2.Value;
        }

        public static bool operator <=(uint v1, ProtectedUInt32 v2)
        {
            return v1 <= v2.Value;
        }

        public static bool operator >(uint v1, ProtectedUInt32 v2)
        {
            return v1 > v2.Value;
        }

        public static bool operator >=(uint v1, ProtectedUInt32 v2)
        {
            return v1 >= v2.Value;
        }

        public static bool operator <(ProtectedUInt32 v1, uint v2)
        {
            return v1.Value < v2;
        }

        public static bool operator <=(ProtectedUInt32 v1, uint v2)
        {
            return v1.Value <= v2;
        }

        public static bool operator >(ProtectedUInt32 v1, uint v2)
        {
            return v1.Value > v2;
        }

        public static bool operator >=(ProtectedUInt32 v1, uint v2)
        {
            return v1.Value >= v2;
        }

    }

    /// <summary>
    /// Protected UInt64 value. Safer equivalent for UInt64.
    /// Use instead of: UInt64
    /// </summary>
    public struct ProtectedUInt64 : IDisposable
    {
        /// <summary>
        /// Per-type generator for ProtectedUInt64 keys.
        /// </summary>
        private static System.Random random = new System.Random();

        private ulong securedValue;
        private ulong randomSecret;
        private ulong fakeValue;

        /// <summary>
        /// The key is drawn, then the number is masked and duplicated, matching the other two
        /// structs.
        /// </summary>
        public ProtectedUInt64(ulong value = 0)
        {
            // Random.Next returns an int, so the key lies in 0..2147483646 and only its low 31
            // bits can be set; the upper 32 bits of the key are always zero.
            randomSecret = (ulong)random.Next(0, int.MaxValue);
            securedValue = value ^ randomSecret;
            fakeValue = value;
        }

        /// <summary>
        /// Unmasks with the same key and checks against the duplicate, as in the smaller structs.
        /// </summary>
        public ulong Value
        {
            get
            {
                ulong readValue = securedValue ^ randomSecret;

                if (fakeValue != readValue)
                {
                    FieldCheatDetector.FieldCheatDetected();
                }
                return readValue;
            }
            set
            {
                securedValue = value ^ randomSecret;
                fakeValue = value;
            }
        }

        /// <summary>
        /// Zeroes the mask, key and duplicate together so a later read sees 0 on both sides and
        /// raises no report.
        /// </summary>
        public void Dispose()
        {
            securedValue = 0;
            randomSecret = 0;
            fakeValue = 0;
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        /// <summary>
        /// ulong addition wraps at 2^64 in an unchecked context; the result gets a fresh key.
        /// </summary>
        public static ProtectedUInt64 operator +(ProtectedUInt64 v1, ProtectedUInt64 v2)
        {
            return new ProtectedUInt64(v1.Value + v2.Value);
        }

        public static ProtectedUInt64 operator +(ulong v1, ProtectedUInt64 v2)
        {
            return new ProtectedUInt64(v1 + v2.Value);
        }

        public static ProtectedUInt64 operator +(ProtectedUInt64 v1, ulong v2)
        {
            return new ProtectedUInt64(v1.Value + v2);
        }

        /// <summary>
        /// Below-zero results wrap: 1 - 2 gives 18446744073709551615 in an unchecked context.
        /// </summary>
        public static ProtectedUInt64 operator -(ProtectedUInt64 v1, ProtectedUInt64 v2)
        {
            return new ProtectedUInt64(v1.Value - v2.Value);
        }

        public static ProtectedUInt64 operator -(ulong v1, ProtectedUInt64 v2)
        {
            return new ProtectedUInt64(v1 - v2.Value);
        }

        public static ProtectedUInt64 operator -(ProtectedUInt64 v1, ulong v2)
        {
            return new ProtectedUInt64(v1.Value - v2);
        }

        public static ProtectedUInt64 operator *(ProtectedUInt64 v1, ProtectedUInt64 v2)
        {
            return new ProtectedUInt64(v1.Value * v2.Value);
        }

        public static ProtectedUInt64 operator *(ulong v1, ProtectedUInt64 v2)
        {
            return new ProtectedUInt64(v1 * v2.Value);
        }

        public static ProtectedUInt64 operator *(ProtectedUInt64 v1, ulong v2)
        {
            return new ProtectedUInt64(v1.Value * v2);
        }

        /// <summary>
        /// Throws DivideByZeroException on a zero divisor; otherwise truncates.
        /// </summary>
        public static ProtectedUInt64 operator /(ProtectedUInt64 v1, ProtectedUInt64 v2)
        {
            return new ProtectedUInt64(v1.Value / v2.Value);
        }

        public static ProtectedUInt64 operator /(ulong v1, ProtectedUInt64 v2)
        {
            return new ProtectedUInt64(v1 / v2.Value);
        }

        public static ProtectedUInt64 operator /(ProtectedUInt64 v1, ulong v2)
        {
            return new ProtectedUInt64(v1.Value / v2);
        }

        public static bool operator ==(ProtectedUInt64 v1, ProtectedUInt64 v2)
        {
            return v1.Value == v2.Value;
        }

        public static bool operator !=(ProtectedUInt64 v1, ProtectedUInt64 v2)
        {
            return v1.Value != v2.Value;
        }

        public static bool operator ==(ulong v1, ProtectedUInt64 v2)
        {
            return v1 == v2.Value;
        }

        public static bool operator !=(ulong v1, ProtectedUInt64 v2)
        {
            return v1 != v2.Value;
        }

        public static bool operator ==(ProtectedUInt64 v1, ulong v2)
        {
            return v1.Value == v2;
        }

        public static bool operator !=(ProtectedUInt64 v1, ulong v2)
        {
            return v1.Value != v2;
        }

        /// <summary>
        /// Non-ProtectedUInt64 arguments go to ulong.Equals, which matches only a boxed ulong of
        /// the same number.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ProtectedUInt64)
            {
                return Value == ((ProtectedUInt64)obj).Value;
            }
            return Value.Equals(obj);
        }

        /// <summary>
        /// The cast keeps only the low 32 bits in an unchecked context, for example 0x1_0000_0005
        /// hashes to 5; equal numbers still hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)Value;
        }


        /// <summary>
        /// Comparisons read both sides through Value, so each operand is checked before ordering.
        /// </summary>
        public static bool operator <(ProtectedUInt64 v1, ProtectedUInt64 v2)
        {
            return v1.Value < v2.Value;
        }

        public static bool operator <=(ProtectedUInt64 v1, ProtectedUInt64 v2)
        {
            return v1.Value <= v2.Value;
        }

        public static bool operator >(ProtectedUInt64 v1, ProtectedUInt64 v2)
        {
            return v1.Value > v2.Value;
        }

        public static bool operator >=(ProtectedUInt64 v1, ProtectedUInt64 v2)
        {
            return v1.Value >= v2.Value;
        }

        /// <summary>
        /// A plain ulong operand compares against the checked Value of the protected operand.
        /// </summary>
        public static bool operator <(ulong v1, ProtectedUInt64 v2)
        {
            return v1 < v2.Value;
        }

        public static bool operator <=(ulong v1, ProtectedUInt64 v2)
        {
            return v1 <= v2.Value;
        }

        public static bool operator >(ulong v1, ProtectedUInt64 v2)
        {
            return v1 > v2.Value;
        }

        public static bool operator >=(ulong v1, ProtectedUInt64 v2)
        {
            return v1 >= v2.Value;
        }

        public static bool operator <(ProtectedUInt64 v1, ulong v2)
        {
            return v1.Value < v2;
        }

        public static bool operator <=(ProtectedUInt64 v1, ulong v2)
        {
            return v1.Value <= v2;
        }

        public static bool operator >(ProtectedUInt64 v1, ulong v2)
        {
            return v1.Value > v2;
        }

        public static bool operator >=(ProtectedUInt64 v1, ulong v2)
        {
            return v1.Value >= v2;
        }
    }

}
