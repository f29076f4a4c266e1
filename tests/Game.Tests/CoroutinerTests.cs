/*
 * Checks that Coroutiner.Add runs a coroutine started from static code, and that its
 * WaitForSeconds(0.5) has not finished at 0.4 s but has by 0.6 s.
 */
using System.Collections;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CoroutinerTests : GameTest
    {
        [Fact]
        public void StaticCodeRunsCoroutineThatWaitsForScaledSeconds()
        {
            bool done = false;
            Coroutiner.Add(Wait(0.5f, () => done = true));

            EngineLoop.RunSeconds(0.4f);
            Assert.False(done);
            EngineLoop.RunSeconds(0.2f);
            Assert.True(done);
        }

        static IEnumerator Wait(float seconds, System.Action then)
        {
            yield return new WaitForSeconds(seconds);
            then();
        }
    }
}
