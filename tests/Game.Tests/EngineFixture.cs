using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of the tests: a fresh headless player for each test, with its saved files in a fresh temp folder.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string tempFolder;

        protected EngineTest()
        {
            Headless.Reset();
            tempFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(tempFolder);
            Headless.PersistentDataPath = tempFolder;
        }

        public virtual void Dispose()
        {
            Headless.Reset();
            if (Directory.Exists(tempFolder))
            {
                Directory.Delete(tempFolder, true);
            }
        }
    }
}
