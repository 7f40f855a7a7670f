/*
 * Edits one private field of each protected type while the value is boxed, casts the box back,
 * then checks that the next read raises FieldCheatDetector.CheatDetected once per edited value.
 * Editing the decoy alone still yields the original value, while editing the masked field yields
 * the changed decoded value. Untouched, default, NaN and disposed values must raise nothing, so
 * the counter stays at five.
 */
using System;
using System.Reflection;
using Xunit;
using ZALNENOR.AntiCheat;

// The tamper report is static: a test that counts reports must not run beside one that causes them.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    public class TamperReportTests
    {
        // Changes one private field of a boxed protected value, as a memory editor would.
        static object Edit(object boxed, string field, Func<object, object> change)
        {
            FieldInfo info = boxed.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
            // SetValue changes the box itself, which is why the box is returned and cast back; an
            // edit to an unboxed copy would be lost.
            info.SetValue(boxed, change(info.GetValue(boxed)));
            return boxed;
        }

        [Fact]
        public void ReadOfAnEditedValueReportsOnceAndReturnsTheDecodedValue()
        {
            int reports = 0;
            Action heard = () => reports++;
            FieldCheatDetector.CheatDetected += heard;
            try
            {
                // Only the decoy changes, so the read still returns 30 but reports.
                var ammo = (ProtectedUInt16)Edit(new ProtectedUInt16(30), "fakeValue", v => (ushort)99);
                // Flipping the lowest masked bit makes the decoded value 7 with that bit flipped,
                // which is 6.
                var score = (ProtectedUInt32)Edit(new ProtectedUInt32(7), "securedValue", v => (uint)v ^ 1u);
                var coins = (ProtectedUInt64)Edit(new ProtectedUInt64(500), "fakeValue", v => 9999UL);
                var health = (ProtectedDouble)Edit(new ProtectedDouble(600.5), "securedValue", v =>
                {
                    var bits = (ULongDouble)v;
                    // Bit 63 is the sign bit of a double, which is why the read expects -600.5.
                    bits.longValue ^= 1UL << 63;
                    return bits;
                });
                var flag = new ProtectedBool(true);
                // InternValue is public on ProtectedBool, so no reflection is needed.
                flag.InternValue ^= 1;

                // The asserts alternate reads and counts to show that each read adds exactly one
                // report.
                Assert.Equal(30, ammo.Value);
                Assert.Equal(1, reports);
                Assert.Equal(6u, score.Value);
                Assert.Equal(2, reports);
                Assert.Equal(500UL, coins.Value);
                Assert.Equal(3, reports);
                Assert.Equal(-600.5, health.Value);
                Assert.Equal(4, reports);
                Assert.False(flag.Value);
                Assert.Equal(5, reports);

                Assert.Equal(30, new ProtectedUInt16(30).Value);
                Assert.Equal(7u, new ProtectedUInt32(7).Value);
                Assert.Equal(500UL, new ProtectedUInt64(500).Value);
                Assert.Equal(600.5, new ProtectedDouble(600.5).Value);
                Assert.True(new ProtectedBool(true).Value);
                // Default structs, never constructed, read as false and 0.0 without a report, as
                // does a NaN value.
                Assert.False(default(ProtectedBool).Value);
                Assert.Equal(0.0, default(ProtectedDouble).Value);
                Assert.True(double.IsNaN(new ProtectedDouble(0.0 / 0.0).Value));
                Assert.Equal(5, reports);

                // A disposed value reads as 0 (false) without a report.
                var disposed = (new ProtectedUInt16(30), new ProtectedUInt32(7), new ProtectedUInt64(500), new ProtectedDouble(600.5), new ProtectedBool(true));
                disposed.Item1.Dispose();
                disposed.Item2.Dispose();
                disposed.Item3.Dispose();
                disposed.Item4.Dispose();
                disposed.Item5.Dispose();
                Assert.Equal("0 0 0 0 False", $"{disposed.Item1} {disposed.Item2} {disposed.Item3} {disposed.Item4} {disposed.Item5}");
                Assert.Equal(5, reports);
            }
            finally
            {
                // The event is static, so the handler must come off even when an assert fails.
                FieldCheatDetector.CheatDetected -= heard;
            }
        }
    }
}
