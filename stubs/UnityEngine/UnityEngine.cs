// A stand-in for the Unity engine, which only runs inside Unity. It holds just the members that
// src/ calls, so the library builds and its tests run here. In a Unity project it stays out.
using System.Collections;

namespace UnityEngine
{
	public class Coroutine
	{
	}

	public class MonoBehaviour
	{
		/// <summary>
		/// There are no frames here, so the routine is stepped to its end at once.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			while (routine.MoveNext())
			{
			}
			return new Coroutine();
		}
	}
}
