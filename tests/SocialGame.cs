using System;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using GameServerStandIn;
using LitJson;
using LorleMex;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// The game in its garage with the game-server stand-in running (GAME_SERVER_URL), for the parts of the game that talk to other
    /// players; another player is a profile of the game's own (a Wizard on its own file) that syncs with the same server.
    /// </summary>
    public abstract class SocialGame : Engine, IDisposable
    {
        protected readonly StandInServer Server;

        protected SocialGame()
        {
            Server = StandInServer.Start(0);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
            // a new start of the program: no request accepted yet
            typeof(WizardExtender).GetField("lastAcceptRevision", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            // Cleared here and again in Dispose so no value set by an earlier test carries into
            // this start.
            Config.ProfileServerUrl = null;
            // the start's first sync takes the profile the server holds: the garage opens on a synced profile
            StartInGarage();
        }

        protected static Wizard Game { get { return WizardManager.Current; } }

        protected static string Me { get { return WizardManager.Current.Profile.Name; } }

        /// <summary>The garage's HUD (its main GUI, TelvabexGUI.MainGui), after its first second: the game's once-a-second
        /// checks (the fuel clock) have run, as before a player's first tap.</summary>
        protected static TelvabexGuiObj Hud()
        {
            TelvabexGuiObj hud = Screen<TelvabexGuiObj>("garageGui");
            PlayerLoop.Run(70);
            return hud;
        }

        protected static T Screen<T>(string prefab) where T : Component
        {
            // Unity appends "(Clone)" to an instantiated name; resetting it lets lookups by the
            // prefab name find it.
            GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab));
            go.name = prefab;
            return go.GetComponent<T>();
        }

        /// <summary>The game's sync (WizardManager.DoSync), once the one running is over.</summary>
        protected void Sync()
        {
            // Waits out any sync already running (LastDiffRevisionLock is -1 when none is), then
            // waits for this one to finish; a timeout fails the test.
            Xunit.Assert.True(RunUntil(() => Game.LastDiffRevisionLock == -1));
            WizardManager.DoSync();
            Xunit.Assert.True(RunUntil(() => Game.LastDiffRevisionLock == -1));
        }

        protected Wizard Player(string name, string nickname)
        {
            // Each player has its own file named after it, so the same name reuses that player's
            // saved profile.
            Wizard w = Wizard.LoadIfExistOrCreate(Path.Combine(DataPath, name + ".db"), true, name);
            w.ChangeNickName(nickname);
            Sync(w);
            return w;
        }

        /// <summary>Another player's sync, as DoSync does it: the diff to the server, its answer applied.</summary>
        protected void Sync(Wizard w)
        {
            JsonObject reply = Server.Store.Sync(w.Profile.Name, w.LastDiff(), null);
            w.ApplyDiff(JsonMapper.ToObject<Wizard.Diff>(reply["diff"].ToJsonString()), true);
            // Marks this player's sync as over, the state Sync() waits for.
            w.LastDiffRevisionLock = -1;
        }

        /// <summary>The view of a list (UIDraggableRoot) showing an item that matches, looked for as the list is and dragged to its end and its start.</summary>
        protected static T InList<T>(UIDraggableRoot list, Func<T, bool> match) where T : Component
        {
            // The first pass looks without dragging. Then 100 goes one way, and -200 goes back
            // past the start by 100. The drag goes to the first view shown. After three misses the
            // result is null.
            foreach (float drag in new[] { 0f, 100f, -200f })
            {
                T[] views = list.GetComponentsInChildren<T>();
                if (drag != 0f && views.Length > 0) views[0].SendMessage("OnDrag", new Vector2(0, drag));
                foreach (T view in list.GetComponentsInChildren<T>())
                {
                    if (match(view)) return view;
                }
            }
            return null;
        }

        /// <summary>A tap on a button shown since the last frame, and the frame after it.</summary>
        protected static void Click(Component button)
        {
            // One step first so a button shown last frame is set up, and one after so the tap's
            // effects have run.
            PlayerLoop.Step();
            button.SendMessage("OnClick");
            PlayerLoop.Step();
        }

        public new void Dispose()
        {
            // The server and settings are released even if the base Dispose throws.
            try
            {
                base.Dispose();
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
                Config.ProfileServerUrl = null;
                Server.Dispose();
            }
        }
    }
}
