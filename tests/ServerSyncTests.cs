using System;
using System.Text.Json.Nodes;
using GameServerStandIn;
using LorleMex;
using Xunit;

namespace Tests
{
    public class ServerSyncTests : Engine
    {
        // A profile action reaches the server with the next sync, and the server's revision comes back into the
        // profile; the start's first sync (server revision 0) rebuilds the profile from the reply, the next ones merge into it.
        [Fact]
        public void ActionsReachTheServerAndItsRevisionIsApplied()
        {
            using (StandInServer server = StandInServer.Start(0))
            {
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
                // Nulled before and after the test, together with the variable, so none of this
                // test's server settings outlive it.
                Config.ProfileServerUrl = null;
                try
                {
                    Wizard wizard = StartInGarage();
                    string name = wizard.Profile.Name;
                    Assert.True(wizard.Profile.ServerRevision > 0 && wizard.Profile.ServerRevision == server.Store.Revision(name));

                    foreach (string nickname in new[] { "Racer", "Drifter" })
                    {
                        Assert.True(wizard.ChangeNickName(nickname));
                        WizardManager.DoSync();
                        // The sync is over once LastDiffRevisionLock is back to -1.
                        Assert.True(RunUntil(() => wizard.LastDiffRevisionLock == -1));

                        JsonArray held = server.Store.Actions(name);
                        // Each pass leaves two new actions at the end of the list: the nickname
                        // change, then the server's V0_SetRevision.
                        JsonNode sent = held[held.Count - 2];
                        Assert.Equal("V0_ChangeNickName", (string)sent["type"]);
                        Assert.Contains(nickname, (string)sent["data"]);
                        Assert.Equal("V0_SetRevision", (string)held[held.Count - 1]["type"]);
                        // The revision equals the number of held actions. With two added per sync,
                        // the second pass ends two higher than the first.
                        Assert.Equal(held.Count, server.Store.Revision(name));
                        Assert.Equal(held.Count, wizard.Profile.ServerRevision);
                        Assert.Equal(held.Count, wizard.Profile.LastRevision);
                        Assert.Equal(nickname, wizard.Profile.NickName);
                    }
                }
                finally
                {
                    Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
                    Config.ProfileServerUrl = null;
                }
            }
        }
    }
}
