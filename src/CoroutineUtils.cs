/*
 * Runs a coroutine and passes the iterator's exception, or null on normal completion, to a
 * callback.
 */
using System;
using System.Collections;

using UnityEngine;

namespace ZALNENOR.AntiCheat
{
	internal static class CoroutineUtils
	{
		public static Coroutine StartThrowingCoroutine(this MonoBehaviour monoBehaviour, IEnumerator enumerator, Action<Exception> done)
		{
			return monoBehaviour.StartCoroutine(RunThrowingIterator(enumerator, done));
		}

		public static IEnumerator RunThrowingIterator(IEnumerator enumerator, Action<Exception> done)
		{
			while (true)
			{
				object current;
				try
				{
					if (!enumerator.MoveNext()) break;
					current = enumerator.Current;
				}
				catch (Exception e)
				{
					done(e);
					yield break;
				}
				// Yielding outside the try is required: C# forbids yield return in a try block
				// that has a catch.
				yield return current;
			}
			done(null);
		}
	}
}
