using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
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
            // A fresh folder for each test, so no test replays another test's saved profile; "N"
            // gives the GUID as 32 hex digits with no dashes.
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            // Set before NewProcess resets the engine, so the game starts on this test's folder.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            NewProcess();
            Application.RegisterLogCallback((condition, stackTrace, type) => Log.Add(condition));
        }

        /// <summary>The engine and the game's statics as a new start of the program has them.</summary>
        protected static void NewProcess()
        {
            PlayerLoop.Reset();
            global::Debug.Enable = true;
            WizardManager.ApplicationIsQuiting = false;
            GoogleInAppManager.productPredefined.Clear();
            GoogleInAppManager.ProductList = null;
        }

        /// <summary>Runs frames until the condition holds or the seconds (of real time: answers come over the network) are over.</summary>
        protected static bool RunUntil(Func<bool> done, int seconds = 20)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!done())
            {
                // The deadline is wall-clock time and returns false rather than throwing; callers
                // assert on the result.
                if (DateTime.UtcNow > end) return false;
                PlayerLoop.Step();
                // Gives up the thread briefly between frames while server answers arrive.
                Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>The game started as Player starts it, with the tutorial switched off in the Manager as a developer
        /// does, up to the garage.</summary>
        protected static LorleMex.Wizard StartInGarage()
        {
            Program.LoadFirstScene();
            UnityEngine.Object.FindObjectOfType<Manager>().showTutorial = false;
            Xunit.Assert.True(RunUntil(() => Application.loadedLevelName == "MainmenuGarage"));
            return WizardManager.Current;
        }

        public void Dispose()
        {
            Application.Quit();
            Application.RegisterLogCallback(null);
            PlayerLoop.Reset();
            // Only IOException is swallowed, so a folder still in use stays in temp and does not
            // fail the test.
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
