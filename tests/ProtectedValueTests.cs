/*
 * Builds each protected type from a value, writes through Value, and checks that reads, the
 * arithmetic operators, equality, hashing and ordering all behave as they would on the plain type.
 * Integer results wrap the way unchecked arithmetic on the plain type does. Division by a
 * protected zero throws DivideByZeroException. For the double, the private masked field is read
 * through reflection to show the stored bits differ from the raw bits of the value.
 */
using System;
using System.Reflection;
using Xunit;
using ZALNENOR.AntiCheat;

namespace Security.Tests
{
    public class ProtectedValueTests
    {
        [Fact]
        public void UInt16HoldsItsValueAndWrapsAsTheCommentsSay()
        {
            var health = new ProtectedUInt16(100);
            Assert.Equal(100, health.Value);
            health.Value = 65535;
            Assert.Equal(65535, health.Value);

            // 65535 + 1 wraps to 0 in 16 bits.
            Assert.Equal(0, (health + (ushort)1).Value);
            // The short operand sits on the left: 3 - 5 wraps to 65536 - 2 = 65534.
            Assert.Equal(65534, ((short)3 - new ProtectedUInt16(5)).Value);

            var same = new ProtectedUInt16(65535);
            // Two instances built apart with the same value must compare equal both ways and hash
            // alike.
            Assert.True(health == same && health.Equals(same));
            Assert.Equal(health.GetHashCode(), same.GetHashCode());
            Assert.True(new ProtectedUInt16(7) < same && same > (ushort)7);
            Assert.Throws<DivideByZeroException>(() => health / new ProtectedUInt16(0));
        }

        [Fact]
        public void UInt32HoldsItsValueAndWraps()
        {
            var score = new ProtectedUInt32(12);
            score.Value = 4000000000u;
            Assert.Equal(4000000000u, score.Value);

            // 0 - 1 wraps to 4294967295, the largest uint.
            Assert.Equal(4294967295u, (0u - new ProtectedUInt32(1u)).Value);

            var same = new ProtectedUInt32(4000000000u);
            Assert.True(score == same && score.Equals(same));
            Assert.Equal(score.GetHashCode(), same.GetHashCode());
            Assert.True(new ProtectedUInt32(7) < same && same > 7u);
            Assert.Throws<DivideByZeroException>(() => score / new ProtectedUInt32(0));
        }

        [Fact]
        public void UInt64HoldsItsValueAndComputes()
        {
            var coins = new ProtectedUInt64(5);
            coins.Value = 1UL << 40;
            Assert.Equal(1UL << 40, coins.Value);

            // 2^40 * 3 - 1 stays far below 2^64, so this checks plain arithmetic with no wrap.
            Assert.Equal((1UL << 40) * 3 - 1, (coins * 3UL - 1UL).Value);

            var same = new ProtectedUInt64(1UL << 40);
            Assert.True(coins == same && coins.Equals(same));
            Assert.Equal(coins.GetHashCode(), same.GetHashCode());
            Assert.True(new ProtectedUInt64(7) < same && same > 7UL);
            Assert.Throws<DivideByZeroException>(() => coins / new ProtectedUInt64(0));
        }

        [Fact]
        public void DoubleHoldsItsValueMaskedAndComputes()
        {
            var health = new ProtectedDouble(600.5);
            Assert.Equal(600.5, health.Value);
            // The masked field is reached through reflection on the boxed struct, since it is
            // private.
            var masked = (ULongDouble)typeof(ProtectedDouble)
                .GetField("securedValue", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(health);
            // The stored bits must not equal the plain IEEE 754 bits of 600.5.
            Assert.NotEqual(BitConverter.DoubleToInt64Bits(600.5), (long)masked.longValue);

            health.Value = -12.25;
            Assert.Equal(-12.25, health.Value);

            var two = new ProtectedDouble(2.0);
            // Each result is exact in binary, so exact equality holds: -12.25 + 2 = -10.25, -12.25
            // - 2 = -14.25, 2 * -12.25 = -24.5, -12.25 / 2 = -6.125.
            Assert.Equal(-10.25, (health + two).Value);
            Assert.Equal(-14.25, (health - 2.0).Value);
            Assert.Equal(-24.5, (2.0 * health).Value);
            Assert.Equal(-6.125, (health / two).Value);

            var same = new ProtectedDouble(-12.25);
            Assert.True(health == same && health.Equals(same));
            Assert.Equal(health.GetHashCode(), same.GetHashCode());
            // Ordering also works against a plain double on either side.
            Assert.True(health < two && two > health && health <= -12.25);
        }

        [Fact]
        public void BoolReadsBothValuesBackAndComparesWithBool()
        {
            var flag = new ProtectedBool(true);
            Assert.True(flag.Value);
            // ProtectedBool compares directly with a bool, on the left or the right.
            Assert.True(flag == true && flag != false);
            flag.Value = false;
            Assert.False(flag.Value);
            Assert.True(false == flag);

            var same = new ProtectedBool(false);
            Assert.True(flag == same && flag.Equals(same));
            Assert.Equal(flag.GetHashCode(), same.GetHashCode());
        }
    }
}
