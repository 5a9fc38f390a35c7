using System;
using System.Collections.Generic;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AdBoardTests : Engine
    {
        // A board of the level asks the ad server for a picture of its folder, builds its planes with it and,
        // after its display time, changes to the next picture it fetched.
        [Fact]
        public void TheBoardShowsTheAdServersPicturesAndChangesThem()
        {
            using (StandInServer server = StandInServer.Start(0))
            {
                List<string> requests = new List<string>();
                // The server's log callback may run on another thread, so the list is locked both
                // where it is filled and where it is read.
                server.Log = line => { lock (requests) requests.Add(line); };
                // The board finds the server through AD_SERVER_URL; the finally block clears it so
                // later tests don't see it.
                Environment.SetEnvironmentVariable("AD_SERVER_URL", server.Url + "/");
                try
                {
                    PlayerLoop.SetLevel("DubaiMall");
                    AdBoard board = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("AdBoard"))).GetComponent<AdBoard>();
                    Assert.True(RunUntil(() => board.valid));
                    Transform planes = GameObject.Find("-BillBoardControl").transform.GetChild(0);
                    Assert.Equal(new[] { "alpha1", "alpha2" }, new[] { planes.GetChild(0).name, planes.GetChild(1).name });
                    Texture shown = planes.GetChild(0).renderer.material.mainTexture;
                    Assert.Equal(1, shown.width);
                    Assert.True(RunUntil(() => planes.GetChild(0).renderer.material.mainTexture != shown));
                    // The blank.png request shows that the board fetched its picture from the
                    // adboard_images folder on the server.
                    lock (requests) Assert.Contains(requests, line => line.StartsWith("GET /adboard_images/blank.png"));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("AD_SERVER_URL", null);
                }
            }
        }
    }
}
