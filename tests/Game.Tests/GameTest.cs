using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one global world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts each test on an empty world with its own save folder.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string dataPath;

        protected GameTest()
        {
            dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            EngineLoop.Reset(dataPath);
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}
