/*
 * Applies a finished event match described by a full GameSessionSnapshot to the profile. Apply
 * records the session, finds this player's data by profile name, and charges bought nitro and
 * save-me gems. It then updates nitro and special fuel, advances achievements and clears rentals.
 * Apply attaches the profile to Session, and Serialize detaches it before writing Session and Time
 * as JSON.
 */
using UnityEngine;
using System;
using LorleMex;
using LitJson;

namespace LorleMex
{
public class V0_EventResult : ActionV0
{
    const int Version = 1;

    class DataV1
    {
        public GameSessionSnapshot Session;
        public DateTime Time;
    }

	public GameSessionSnapshot Session;
    public DateTime Time;
    private string dump_;

    public V0_EventResult()
    {
    }

    public override bool Validate(ProfileV0 profile)
    {
        return true;
    }
    public override void Apply(ref ProfileV0 profile)
    {
        // The session is given the profile before it is used below.
        Session.profile = profile;

        // The property snapshot is converted by ToLastVersion before it goes into the history.
        GamePropertySnapshotV0 gp = Session.Property.ToLastVersion();

        ProfileV0.GamePlayedSession ras = new ProfileV0.GamePlayedSession()
        {
            gp = gp,
            Time = this.Time
        };

        profile.GameSessionHistory.Add(ras);

        // Per-player values are looked up by the profile's Name.
        PlayerDataSnapshot player = Session.GetPlayer(profile.Name);
        
        if (player.BoughtNitro > 0)
        {
            profile.Gems -= player.BoughtNitro * profile.NitroPrice;
            if (profile.Gems < 0)
                profile.Gems = 0;

            profile.OnGemsChangedFire();
        }
        // Nitro gains the bought packs minus the nitro used and is not clamped. Buying 1 pack of 3
        // and using 2 gives +1.
        profile.Nitro += player.BoughtNitro * profile.NitroCountEveryBuy - player.UsedNitro;

        // SaveMe:
        if (Session.TotalSaveMePaid > 0)
        {
            profile.Gems -= Session.TotalSaveMePaid;
            if (profile.Gems < 0)
                profile.Gems = 0;
            profile.OnGemsChangedFire();
        }

        profile.SpecialFuel -= player.UsedSpecialFuel;
        if (profile.SpecialFuel < 0)
            profile.SpecialFuel = 0;
        profile.OnSpecialFuelChangedFire();

        // Follows the same achievement rules as the daily match. Only existing, gold-bearing,
        // incomplete entries advance, and completion fires once when CountToDo is reached.
        if (player.Achievements != null)
        {
            for (int i = 0; i < player.Achievements.Length; i++)
            {
                Achievement item = profile.GetAchievement(player.Achievements[i].Key);
                if (item == null) Debug.LogError("Can not find achievement " + player.Achievements[i].Key);
                else
                if (item.Gold > 0 && item.Count < item.CountToDo)
                {
                    item.Count += player.Achievements[i].Count;
                    if (item.Count >= item.CountToDo)
                    {
                        profile.OnAchievmentCompletedFire(item);
                    }

                }
            }

        }

        
        profile.Garage.RemoveRentedDrivers();
        profile.Garage.RemoveRentedCars();
    }
    public override void Initialize(ActionStream.Action ac)
    {
        DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);        
        this.Session = data.Session;
        this.Time = data.Time;
    }
    public override void Serialize(ActionStream acs, ref ProfileV0 profile)
    {
        // The profile reference is removed from Session before Session is converted to JSON.
        Session.profile = null;
        acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1() { Session = this.Session, Time = this.Time }), System.DateTime.UtcNow.ToOADate());
    }
    public override string Dump()
    {
        return dump_;
    }

    #region ISaveMeLog implementation

    public int GoldSpendBySaveMe(ProfileV0 profile)
    {
        return Session.TotalSaveMePaid;
        
    }

    #endregion

    #region ISaveMeNitroLog implementation

    public int GoldSpendByNitro(ProfileV0 profile)
    {
        // Uses GetMainPlayer, while Apply looks up the player by profile name.
        return Session.GetMainPlayer().BoughtNitro * profile.NitroPrice;
    }

    #endregion
}
}
