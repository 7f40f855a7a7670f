using System;

namespace ZALNENOR.AntiCheat
{
	/// <summary>
	/// A encrypted version of Double, that can make using it directly more difficult in software hackers
	/// </summary>
	[Serializable]
	public struct ProtectedDouble : IDisposable
	{
		/// <summary>
		/// Encrypted value
		/// </summary>
		private ULongDouble securedValue;

		/// <remarks>
		/// Sadly, it is not possible to override the assignment operator, which means the user can still change the "read only" variables from outside, ex:
		/// double v1 = new ProtectedDouble();
		/// v1 = 10; // This is working not as intended
		/// </remarks>

		/// <summary>
		/// having a second value where operations are running is more secure, than decrypting the ciphertext every time, and encrypting it afterwards.
		/// This way the ciphertext always stays the same until the value is being set to something else.
		/// </summary>
		private ULongDouble manager;

		/// <summary>
		/// During running of the program, different random values are created on the fly, that are all interconnected in some way for which we were unable to find a link yet.
		/// To confuse people, this random seed is placed in the encryption.
		/// </summary>
		private ulong randomSecret;

		/// <summary>
		/// The very first value, before it starts being encrypted.
		/// This value is save-guarding you from a process called Cheat Engine, where it is able to find values by looking for different values.
		/// Currently for example, you won't be able to find 600.0 as a value.
		/// </summary>
		private double fakeValue;

		/// <summary>
		/// new ProtectedDouble() does not run this constructor: C# gives a struct its all-zero
		/// default instead, with randomSecret 0.
		/// </summary>
		public ProtectedDouble(double value = 0.0)
		{
			// Next(0, int.MaxValue) yields 0 to int.MaxValue - 1, so only the low 31 bits of the
			// 64-bit secret are ever set.
			randomSecret = (ulong)random.Next(0, int.MaxValue); // Generates a random seed

			// Encrypts the ciphertext
			securedValue.longValue = 0;
			securedValue.doubleValue = value;
			securedValue.longValue = securedValue.longValue ^ randomSecret;

			// Prepares the manager with some base values
			manager.longValue = 0;
			manager.doubleValue = 0.0;

			// Finally sets a dummy value, which makes sure that cheat engine doesn't find it as value.
			fakeValue = value;
		}

		/// <summary>
		/// Being a struct, a copy carries the same secret and ciphertext; setting Value on a copy
		/// leaves the original unchanged.
		/// </summary>
		public double Value
		{
			// Every read compares the decoded value with fakeValue and reports a detection on
			// mismatch. double.Equals treats NaN as equal to NaN, so a stored NaN, e.g. the result
			// of 0.0 / 0.0, reads without one.
			get
			{
				// Writes the current value to the manager to work with it
				manager.longValue = securedValue.longValue ^ randomSecret;

				// If software hackers have applied a search for the value, they will most easily find the dummy value created.
				// They are now able to "detect", when we use the fakeValue.
				// Since we are not using the cheat engine at the moment, if this code block runs, it would indicate cheat engine seaching for the fake value.
				//
				// Sadly this won't be able to protect against applications that hashes the code within the dll, such as Blackmagic and others.
				if (!fakeValue.Equals(manager.doubleValue))
				{
					// Register a cheat !
					FieldCheatDetector.FieldCheatDetected();
				}

				return manager.doubleValue;
			}
			// Afterwards manager holds the scrambled bits rather than the plain value; the getter
			// overwrites manager before reading it, so nothing depends on what it holds in
			// between.
			set
			{
				// Writes the new value into the manager
				manager.doubleValue = value;

				// Re-encrypts the manager into secured value
				manager.longValue = manager.longValue ^ randomSecret;
				securedValue.doubleValue = manager.doubleValue;

				// Update fakeValue
				fakeValue = value;
			}
		}

		/// <summary>
		/// Clears all data
		/// This I would advice you to do, when you don't need the value for a long time
		/// </summary>
		public void Dispose()
		{
			securedValue.longValue = 0;
			manager.longValue = 0;
			randomSecret = 0;
			fakeValue = 0.0;
		}

		#region Overrides Functions

		public override string ToString()
		{
			return Value.ToString();
		}

		/// <summary>
		/// Operators and comparisons read Value on each protected operand, so each one runs the
		/// tamper check. Results are new instances with a fresh secret, so their ciphertext differs
		/// even for equal values.
		/// </summary>
		public static ProtectedDouble operator +(ProtectedDouble v1, ProtectedDouble v2)
		{
			return new ProtectedDouble(v1.Value + v2.Value);
		}

		public static ProtectedDouble operator +(double v1, ProtectedDouble v2)
		{
			return new ProtectedDouble(v1 + v2.Value);
		}

		public static ProtectedDouble operator +(ProtectedDouble v1, double v2)
		{
			return new ProtectedDouble(v1.Value + v2);
		}

		public static ProtectedDouble operator -(ProtectedDouble v1, ProtectedDouble v2)
		{
			return new ProtectedDouble(v1.Value - v2.Value);
		}

		public static ProtectedDouble operator -(double v1, ProtectedDouble v2)
		{
			return new ProtectedDouble(v1 - v2.Value);
		}

		public static ProtectedDouble operator -(ProtectedDouble v1, double v2)
		{
			return new ProtectedDouble(v1.Value - v2);
		}

		public static ProtectedDouble operator *(ProtectedDouble v1, ProtectedDouble v2)
		{
			return new ProtectedDouble(v1.Value * v2.Value);
		}

		public static ProtectedDouble operator *(double v1, ProtectedDouble v2)
		{
			return new ProtectedDouble(v1 * v2.Value);
		}

		public static ProtectedDouble operator *(ProtectedDouble v1, double v2)
		{
			return new ProtectedDouble(v1.Value * v2);
		}

		public static ProtectedDouble operator /(ProtectedDouble v1, ProtectedDouble v2)
		{
			return new ProtectedDouble(v1.Value / v2.Value);
		}

		public static ProtectedDouble operator /(double v1, ProtectedDouble v2)
		{
			return new ProtectedDouble(v1 / v2.Value);
		}

		public static ProtectedDouble operator /(ProtectedDouble v1, double v2)
		{
			return new ProtectedDouble(v1.Value / v2);
		}

		/// <summary>
		/// Compares decoded values, so instances with different secrets are equal when their values
		/// match.
		/// </summary>
		public static bool operator ==(ProtectedDouble v1, ProtectedDouble v2)
		{
			return v1.Value == v2.Value;
		}

		public static bool operator !=(ProtectedDouble v1, ProtectedDouble v2)
		{
			return !(v1.Value == v2.Value);
		}

		public static bool operator ==(double v1, ProtectedDouble v2)
		{
			return v1 == v2.Value;
		}

		public static bool operator !=(double v1, ProtectedDouble v2)
		{
			return !(v1 == v2.Value);
		}

		public static bool operator ==(ProtectedDouble v1, double v2)
		{
			return v1.Value == v2;
		}

		public static bool operator !=(ProtectedDouble v1, double v2)
		{
			return !(v1.Value == v2);
		}

		/// <summary>
		/// Any other object falls through to double.Equals, which is true only for a boxed double
		/// of the same value.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is ProtectedDouble) return Value == ((ProtectedDouble)obj).Value;
			return Value.Equals(obj);
		}

		/// <summary>
		/// Hashing the decoded value keeps equal instances on equal hashes despite their differing
		/// secrets.
		/// </summary>
		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		#endregion Overrides Functions

		#region Comparison Operators

		public static bool operator <(ProtectedDouble v1, ProtectedDouble v2)
		{
			return v1.Value < v2.Value;
		}

		public static bool operator <=(ProtectedDouble v1, ProtectedDouble v2)
		{
			return v1.Value <= v2.Value;
		}

		public static bool operator >(ProtectedDouble v1, ProtectedDouble v2)
		{
			return v1.Value > v2.Value;
		}

		public static bool operator >=(ProtectedDouble v1, ProtectedDouble v2)
		{
			return v1.Value >= v2.Value;
		}

		public static bool operator <(double v1, ProtectedDouble v2)
		{
			return v1 < v2.Value;
		}

		public static bool operator <=(double v1, ProtectedDouble v2)
		{
			return v1 <= v2.Value;
		}

		public static bool operator >(double v1, ProtectedDouble v2)
		{
			return v1 > v2.Value;
		}

		public static bool operator >=(double v1, ProtectedDouble v2)
		{
			return v1 >= v2.Value;
		}

		public static bool operator <(ProtectedDouble v1, double v2)
		{
			return v1.Value < v2;
		}

		public static bool operator <=(ProtectedDouble v1, double v2)
		{
			return v1.Value <= v2;
		}

		public static bool operator >(ProtectedDouble v1, double v2)
		{
			return v1.Value > v2;
		}

		public static bool operator >=(ProtectedDouble v1, double v2)
		{
			return v1.Value >= v2;
		}

		#endregion Comparison Operators

		/// <summary>
		/// One Random shared by every ProtectedDouble; each constructor call draws the next number
		/// from it.
		/// </summary>
		private static Random random = new Random();
	}

	/// <summary>
	/// A encrypted version of Bool, that can make using it directly more difficult in software hackers
	/// </summary>
	[Serializable]
	public struct ProtectedBool : IDisposable
	{
		/// <summary>
		/// Encrypted value
		/// </summary>
		private byte securedValue;

		/// <summary>
		/// During running of the program, different random values are created on the fly, that are all interconnected in some way for which we were unable to find a link yet.
		/// To confuse people, this random seed is placed in the encryption.
		/// </summary>
		private int randomSecret;

		/// <summary>
		/// The very first value, before it starts being encrypted.
		/// This value is save-guarding you from a process called Cheat Engine, where it is able to find values by looking for different values. 
		/// </summary>
		private bool fakeValue;

		#region Properties

		/// <summary>
		/// Raw ciphertext and secret. Only the low byte of RandomSecret takes part in decoding; a
		/// change to either that alters the decoded byte makes the next read mismatch fakeValue and
		/// report a detection.
		/// </summary>
		internal byte InternValue
		{
			get { return securedValue; }
			set { securedValue = value; }
		}

		internal int RandomSecret
		{
			get { return randomSecret; }
			set { randomSecret = value; }
		}

		#endregion Properties

		/// <param name="_Value">Default Bool value</param>
		public ProtectedBool(bool _Value = false)
		{
			// Generates a random seed
			randomSecret = random.Next(0, int.MaxValue);

			// Encrypts the ciphertext
			byte enterValue = _Value ? (byte)1 : (byte)0;
			// The byte cast keeps only the low 8 bits of the secret. With randomSecret 0x12A7,
			// true stores 1 ^ 0xA7 = 0xA6; decoding gives 0xA6 ^ 0x12A7 = 0x1201, which casts back
			// to 0x01.
			securedValue = (byte)(enterValue ^ randomSecret);

			// Finally sets a dummy value, which makes sure that cheat engine doesn't find it as value.
			fakeValue = _Value;
		}

		public bool Value
		{
			// Only a decoded byte of exactly 1 reads as true; any other byte reads as false. The
			// zeroed default, with secret 0 and fakeValue false, reads false without a detection.
			get
			{
				// Decrypts, and writes the result to a temporary variable
				bool returnValue = (byte)(securedValue ^ randomSecret) == 1;

				// If software hackers have applied a search for the value, they will most easily find the dummy value created.
				// They are now able to "detect", when we use the fakeValue.
				// Since we are not using the cheat engine at the moment, if this code block runs, it would indicate cheat engine seaching for the fake value.
				// 
				// Sadly this won't be able to protect against applications that hashes the code within the dll, such as Blackmagic and others.
				if (fakeValue != returnValue)
				{
					// Register a cheat !
					FieldCheatDetector.FieldCheatDetected();
				}

				return returnValue;
			}
			set
			{
				// Encrypts the new value into securedValue
				byte enterValue = value ? (byte)1 : (byte)0;
				securedValue = (byte)(enterValue ^ randomSecret);

				// Update fakeValue
				fakeValue = value;
			}
		}

		/// <summary>
		/// Clears all data
		/// This I would advice you to do, when you don't need the value for a long time
		/// </summary>
		public void Dispose()
		{
			securedValue = 0;
			randomSecret = 0;
			fakeValue = false;
		}

		#region Overrides Functions

		public override string ToString()
		{
			return Value.ToString();
		}

		/// <summary>
		/// Compares decoded values, and each operand read runs the tamper check.
		/// </summary>
		public static bool operator ==(ProtectedBool v1, ProtectedBool v2)
		{
			return v1.Value == v2.Value;
		}

		public static bool operator !=(ProtectedBool v1, ProtectedBool v2)
		{
			return !(v1.Value == v2.Value);
		}

		public static bool operator ==(bool v1, ProtectedBool v2)
		{
			return v1 == v2.Value;
		}

		public static bool operator !=(bool v1, ProtectedBool v2)
		{
			return !(v1 == v2.Value);
		}

		public static bool operator ==(ProtectedBool v1, bool v2)
		{
			return v1.Value == v2;
		}

		public static bool operator !=(ProtectedBool v1, bool v2)
		{
			return !(v1.Value == v2);
		}

		public override bool Equals(object obj)
		{
			if (obj is ProtectedBool) return Value == ((ProtectedBool)obj).Value;
			return Value.Equals(obj);
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		#endregion Overrides Functions

		/// <summary>
		/// Shared by every ProtectedBool, separate from the one in ProtectedDouble.
		/// </summary>
		private static Random random = new Random();
	}
}
