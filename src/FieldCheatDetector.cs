using System;

namespace ZALNENOR.AntiCheat
{
	/// <summary>
	/// Hears from every protected type when a read finds its masked field and its decoy out of
	/// step.
	/// </summary>
	public static class FieldCheatDetector
	{
		/// <summary>
		/// Raised once for each read that finds a mismatch; the place a game subscribes to hear of
		/// it.
		/// </summary>
		public static event Action CheatDetected;

		internal static void FieldCheatDetected()
		{
			CheatDetected?.Invoke();
		}
	}
}
