using System;
using System.Runtime.InteropServices;

namespace ZALNENOR.AntiCheat
{
	/// <summary>
	/// One 8-byte value seen two ways: ProtectedDouble writes a double and masks its bits as a
	/// ulong, or unmasks the ulong and reads the double back.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Explicit)]
	internal struct ULongDouble
	{
		[FieldOffset(0)]
		public ulong longValue;

		[FieldOffset(0)]
		public double doubleValue;
	}
}
