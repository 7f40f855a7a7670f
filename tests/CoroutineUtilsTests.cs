/*
 * Checks that StartThrowingCoroutine runs an enumerator routine and calls its callback once: with
 * null when the routine finishes, or with the thrown exception when a step throws.
 * MonoBehaviour.StartCoroutine here steps the routine to its end inside the call, so both lists
 * can be checked right after it returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZALNENOR.AntiCheat;

namespace Security.Tests
{
    public class CoroutineUtilsTests
    {
        static IEnumerator Steps(List<int> ran, Exception thrownAtSecondStep)
        {
            for (int step = 0; step < 3; step++)
            {
                // The throw comes before Add, so a failing second step leaves only step 0
                // recorded, as the second run asserts.
                if (step == 1 && thrownAtSecondStep != null) throw thrownAtSecondStep;
                ran.Add(step);
                yield return null;
            }
        }

        [Fact]
        public void DoneHearsOnceOfTheEndOrOfTheException()
        {
            var ran = new List<int>();
            var told = new List<Exception>();
            new MonoBehaviour().StartThrowingCoroutine(Steps(ran, null), told.Add);
            Assert.Equal(new[] { 0, 1, 2 }, ran);
            Assert.Equal(new Exception[] { null }, told);

            var boom = new InvalidOperationException("second step");
            ran.Clear();
            told.Clear();
            new MonoBehaviour().StartThrowingCoroutine(Steps(ran, boom), told.Add);
            Assert.Equal(new[] { 0 }, ran);
            Assert.Same(boom, Assert.Single(told));
        }
    }
}
