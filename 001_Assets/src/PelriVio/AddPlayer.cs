using System;
using ProtoBuf;
using UnityEngine;

using LorleMex;
 
namespace PelriVio
{
    /// <summary>
    /// AddPlayer game action
    /// </summary>
    [ProtoContract]
    [ProtoInclude(7, typeof(AddMainPlayer))]
    public class AddPlayer : GameAction
    {
        /// <summary>
        /// game player snapshot
        /// </summary>
        [ProtoMember(1)]
        public LorleMex.Snapshot Profile;
        /// <summary>
        /// game player data 
        /// </summary>
        public PlayerData PlayerData
        {
            get
            {
                return playerData;
            }
        }
          
        /// <summary>
        /// game player data 
        /// </summary>
        private PlayerData playerData; 

        public AddPlayer ()
        {
        } 
        /// <summary>
        /// apply add player
        /// </summary>
        /// <param name='session'>
        /// game session
        /// </param>
        public override void Apply(ref GameSession session)
        {
            

            // Both the session property and the snapshot are brought to their latest version
            // before use.
            var property = session.Property.ToLastVersion();
            
            playerData = new PlayerData();
            // A replay rebuilds the array indexes of the stored profile, while a live game trims
            // the profile instead.
            var profile = Profile.ToLastVersion();
            
            //client is sure that his data is fine, no need to update it again
            if (session.IsReplay)
                profile.FixArrayIndexes();
            else
                profile.ReduceSize();
            playerData.Profile = profile;
            
            //power mode time zero , no need to save time at all since the game
            //is based on total count of cones
            if (session.Property.Logic == LorleMex.GameLogic.FirstXCones)
                playerData.Time = 0;
            else
                playerData.Time = property.Time;
            
            
            session.Players.Add(playerData);
            //order is important, sort by name fo consistent index
            session.Players.Sort((x, y) => x.Profile.Name.CompareTo(y.Profile.Name));
            //the index is important to make replay accurate
            for (int i = 0; i < session.Players.Count; i++)
            {
                session.Players[i].Index = (byte)i;
            } 
            //build ui ranking
            session.updateRankLabel();
            //create player object
            GameObject playerObj = null;
            
            // Only the side that issued the action creates the player object. Remote copies keep
            // only the data.
            if (!IsRemoteCall)
            {
                
                var pre = (GameObject)Resources.Load("player", typeof(GameObject));
                if (NetworkSystem.IsMultiplayer()) //is it the real mp game
                {
                    // In a real multiplayer game the object is created over the network in group
                    // 10. Otherwise it is a local copy.
                    playerObj = (GameObject)Network.Instantiate(pre, Vector3.zero, Quaternion.identity, 10);
                    
                }
                else //simulating multiplayer game with local player
                {
                    playerObj = (GameObject)MonoBehaviour.Instantiate(pre, Vector3.zero, Quaternion.identity); 
                }

                Player player = playerObj.GetComponent<Player>();
                player.SetData(playerData.Profile);
                //save player object in data
                playerData.player = player;
            }

            // The viewer or the attacker becomes the main player. A later matching player replaces
            // an earlier one, and a player matching neither leaves it unchanged.
            if (session.Viewer == playerData.Profile.Name)
            {
                session.MainPlayer = playerData;
            }
            else if (session.Attacker == playerData.Profile.Name)
                session.MainPlayer = playerData;
        }
    }
}
