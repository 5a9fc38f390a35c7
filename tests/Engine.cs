using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts the engine stand-in afresh, on its own persistent data folder, and sees the log.</summary>
    public abstract class Engine : IDisposable
    {
        protected readonly string DataPath;
        protected readonly List<string> Log = new List<string>();

        protected Engine()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            PlayerLoop.Reset();
            Application.RegisterLogCallback((condition, stackTrace, type) => Log.Add(condition));
        }

        public void Dispose()
        {
            Application.RegisterLogCallback(null);
            PlayerLoop.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
