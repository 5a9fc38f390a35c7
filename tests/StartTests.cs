/*
 * Runs the game start twice against the profile log and checks which actions are recorded each
 * time. Records reads the action log back in order, and the test compares the list after the first
 * start with the list after a second start in a fresh process.
 */
using System.Collections.Generic;
using System.IO;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests : Engine
    {
        /// <summary>
        /// Reads my_profile.db from DataPath as an ActionStream and returns the Class of each
        /// action in the order it was read.
        /// </summary>
        List<string> Records()
        {
            List<string> classes = new List<string>();
            using (FileStream file = File.OpenRead(Path.Combine(DataPath, "my_profile.db")))
            using (ActionStream actions = new ActionStream(file))
            {
                ActionStream.Action action;
                int id = 0;
                // Next is given the ID of the last action read, starting from 0, and the loop
                // stops when it returns null.
                while ((action = actions.Next(id)) != null)
                {
                    id = action.ID;
                    classes.Add(action.Class);
                }
            }
            return classes;
        }

        [Fact]
        public void FirstStartCreatesTheProfileAndReachesTheTutorialSecondStartReplaysIt()
        {
            Program.LoadFirstScene();
            Assert.True(RunUntil(() => Application.loadedLevelName == "TutorialScene"));
            string name = WizardManager.Current.Profile.Name;
            Application.Quit();
            // A first start writes an Initialize action, one Log and one ChangeTutorial.
            Assert.Equal(new[] { "V0_Initialize", "V0_Log", "V0_ChangeTutorial" }, Records());

            NewProcess();
            Program.LoadFirstScene();
            Assert.True(RunUntil(() => Application.loadedLevelName == "TutorialScene"));
            // The second start keeps the same profile, so its name is unchanged.
            Assert.Equal(name, WizardManager.Current.Profile.Name);
            Application.Quit();
            // The second start appends only another Log and ChangeTutorial and adds no new
            // Initialize.
            Assert.Equal(new[] { "V0_Initialize", "V0_Log", "V0_ChangeTutorial", "V0_Log", "V0_ChangeTutorial" }, Records());
        }
    }
}
