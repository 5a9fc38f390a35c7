/*
 * Replays the result of a daily-event match against the player's profile. It records the played
 * game, adds the cash, XP, gems and trophies won, and takes off fuel, nitro, special fuel and
 * save-me gems. It then advances achievement counters and ends rented drivers and cars. Initialize
 * fills the public fields from a JSON payload, Serialize writes them back in the same DataV1
 * shape, and Apply uses those fields to change the profile. The stored revision decides how nitro
 * is charged.
 */
using UnityEngine;
using System;
using LorleMex;
using LitJson;

namespace LorleMex
{
public class V0_DailyMatchResult : ActionV0
{
    /// <summary>
    /// Defaults to 2 for newly created actions. Initialize overwrites it with the action's
    /// Revision, Serialize pushes it as the revision, and Apply uses it to choose the nitro rules.
    /// </summary>
    int Version = 2;
    /// <summary>
    /// JSON shape of the payload, one field per public field below. JsonMapper maps the fields by
    /// name in both directions.
    /// </summary>
    class DataV1
    {
        public int Area;
        public int Garage;
        public int Game;
        public double WinPercentage;
        public int GainedXP;
        public int GainedCash;
        public int GainedGold;
        public int GainedTrophy;
        public Achievement[] Achieved;
        public double UsedSpecialFuel;
        public double UsedNitro;
        public int BoughtNitro;
        public int TotalSaveMePaid;
        public DateTime Time;
    }
    
    public int Area;
    
    public int Garage;
    
    public int Game;
    
    public double WinPercentage;
    
    public int GainedXP;
    
    public int GainedCash;
    
    public int GainedGold;
    
    public int GainedTrophy;

    public Achievement[] Achieved;

    public double UsedSpecialFuel;

    public double UsedNitro;

    public int BoughtNitro;
	
    public int TotalSaveMePaid;
	
    public DateTime Time;

    GamePropertyV0 property_;
    public V0_DailyMatchResult()
    {
    }

    /// <summary>
    /// Accepts every action, so Apply's clamps are the only guard on the resulting values.
    /// </summary>
    public override bool Validate(ProfileV0 profile)
    {
        return true;
    }
    public override void Apply(ref ProfileV0 profile)
    {
        GamePropertyV0 gp = profile.Areas[this.Area].Garages[this.Garage].Games[this.Game];

        // The snapshot is taken here, before Performance and the rewards below change anything, so
        // the history records the game's prior state.
        var session = new ProfileV0.GamePlayedSession()
        {
            gp = gp.Snapshot,
            Time = this.Time
        };

        // One session object is shared by both histories.
        profile.GameSessionHistory.Add(session);
        profile.DailyEventHistory.Add(session);

        AreaV0 area = profile.Areas[this.Area];
        GarageOpponentV0 game = area.Garages[this.Garage];
        GamePropertyV0 property = game.Games[this.Game];
        if (property.GetStars() < 1)
        {
            property.Performance = 40; //A dirty FIX
        }
        
       
        profile.Money += this.GainedCash;
        profile.OnMoneyChangedFire();

        // Level is read before and after adding XP. Each level gained grants one gem, so going
        // from level 3 to 5 adds 2 gems and fires OnLevelUpFire(2).
        int lastLevel = profile.Level;
        profile.XP += this.GainedXP;
        profile.OnXPChangedFire();
        int newLevel = profile.Level;
        if (newLevel > lastLevel)
        {
            profile.Gems += newLevel - lastLevel;
            profile.OnLevelUpFire(newLevel - lastLevel);
        }

        // Gems and Trophy are clamped at zero, so a negative gain can never leave a negative
        // total.
        profile.Gems += this.GainedGold;
        if (profile.Gems < 0)
            profile.Gems = 0;
        profile.OnGemsChangedFire();

        profile.Trophy += this.GainedTrophy;
        if (profile.Trophy < 0)
            profile.Trophy = 0;
        profile.OnTrophyChangedFire();

        // The fuel cost comes from the game's own FuelConsumption, not from the payload. A result
        // below zero is logged and set to 0.
        profile.Fuel -= gp.FuelConsumption;
        if (profile.Fuel < 0)
        {
            Debug.LogWarning("fuel is " + profile.Fuel);
            profile.Fuel = 0;
        }
        profile.OnFuelChangedFire();

        // For revision 2 and up, nitro bought in the match is paid in gems, and Nitro gets the
        // bought packs minus what was used. With BoughtNitro 2, NitroPrice 5, NitroCountEveryBuy 3
        // and UsedNitro 1.5, gems drop by 10 and Nitro rises by 4.5. Revision 1 only subtracts
        // used nitro, clamped at zero. A revision of 0 or below leaves Nitro unchanged.
        if (Version > 1)
        {

            if (this.BoughtNitro > 0)
            {
                profile.Gems -= BoughtNitro * profile.NitroPrice;
                if (profile.Gems < 0)
                    profile.Gems = 0;
                profile.OnGemsChangedFire();
            }
            // This sum is not clamped, unlike the revision 1 path.
            profile.Nitro += BoughtNitro * profile.NitroCountEveryBuy - UsedNitro;

            if (this.TotalSaveMePaid > 0)
            {
                profile.Gems -= TotalSaveMePaid;
                if (profile.Gems < 0)
                    profile.Gems = 0;
                profile.OnGemsChangedFire();
            }
        }
        else
             if (Version == 1)
            {
                profile.Nitro -= this.UsedNitro;
                if (profile.Nitro < 0)
                    profile.Nitro = 0;
            }

        profile.SpecialFuel -= this.UsedSpecialFuel;
        if (profile.SpecialFuel < 0)
            profile.SpecialFuel = 0;
        profile.OnSpecialFuelChangedFire();

        // Only achievements that exist, carry Gold above zero and are still incomplete are
        // advanced. Unknown keys are logged and skipped. The completion event fires only when a
        // count crosses CountToDo, and the count may pass it. With a count of 4, a CountToDo of 5
        // and a gain of 3, the count becomes 7 and the event fires once.
        if (Achieved != null)
        {
            for (int i = 0; i < Achieved.Length; i++)
            {
                Achievement item = profile.GetAchievement(Achieved[i].Key);
                if (item == null) Debug.LogError("Can not find achievement " + Achieved[i].Key);
                else
                if (item.Gold > 0 && item.Count < item.CountToDo)
                {
                    item.Count += Achieved[i].Count;
                    if (item.Count >= item.CountToDo)
                    {
                        profile.OnAchievmentCompletedFire(item);
                    }

                }
            }

        }

        // Rentals are cleared after every match result, so they last for one match.
        profile.Garage.RemoveRentedDrivers();
        profile.Garage.RemoveRentedCars();
    }
    public override void Initialize(ActionStream.Action ac)
    {
        // The revision stored with the action decides which nitro rules Apply will use.
        Version = ac.Revision;
        DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
        this.Area = data.Area;
        this.Garage = data.Garage;
        this.Game = data.Game;
        this.WinPercentage = data.WinPercentage;
        this.GainedXP = data.GainedXP;
        this.GainedCash = data.GainedCash;
        this.GainedGold = data.GainedGold;
        this.GainedTrophy = data.GainedTrophy;
        this.Achieved = data.Achieved;
        this.UsedSpecialFuel = data.UsedSpecialFuel;
        this.UsedNitro = data.UsedNitro;
        this.BoughtNitro = data.BoughtNitro;
        this.TotalSaveMePaid = data.TotalSaveMePaid;
        this.Time = data.Time;
    }
    public override void Serialize(ActionStream acs, ref ProfileV0 profile)
    {
        // Pushes the revision, the class name, the JSON payload and the current UTC time as an OLE
        // automation date.
        acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1()
                                                            {
                                                                Area = this.Area,
                                                                Garage = this.Garage,
                                                                Game = this.Game,
                                                                WinPercentage = this.WinPercentage,
                                                                GainedCash = this.GainedCash,
                                                                GainedGold = this.GainedGold,
                                                                GainedXP = this.GainedXP,
                                                                GainedTrophy = this.GainedTrophy,
                                                                Achieved = this.Achieved,
                                                                UsedSpecialFuel = this.UsedSpecialFuel,
                                                                UsedNitro = this.UsedNitro,
                                                                BoughtNitro = this.BoughtNitro,
                                                                TotalSaveMePaid = this.TotalSaveMePaid,
                                                                Time = this.Time
                                                            }), System.DateTime.UtcNow.ToOADate());
    }
    public override string Dump()
    {

        // The Stars line is computed from WinPercentage scaled by 100.
        string s = "Daily Match Result.\n" + "Area: " + Area + "\nGarage: " + Garage + "\nGame: " + Game +
            "\nWinPercentage: " + WinPercentage + "\nStars: " + GameRules.GetStars(WinPercentage * 100) + "\nGainedXP: " + GainedXP + "\nGainedCash: " + GainedCash +
            "\nGainedGold: " + GainedGold + "\nGainedTrophy: " + GainedTrophy + "\nBoughtNitro: " + BoughtNitro + "\nUsedNitro: " + UsedNitro + "\nTotalSaveMePaid: " + TotalSaveMePaid
            + "\n";
        if (Achieved != null)
        {
            // The flag puts ", " before every achievement description except the first.
            bool f = true;
            s += "Achievements: [";
            foreach (Achievement ach in Achieved)
            {
                if (f)
                    f = false;
                else
                    s += ", ";
                s += ach.InGameDesc;
            }

            s += "]\n";
        }

        return s;
    }

    #region ISaveMeLog implementation
    /// <summary>
    /// Returns the gems spent on save-me as recorded in the payload, the same value that Apply
    /// deducts for revision 2 and up.
    /// </summary>
    public int GoldSpendBySaveMe(ProfileV0 profile)
    {
        return TotalSaveMePaid;
    }
    #endregion
    #region ISaveMeNitroLog implementation
    /// <summary>
    /// Uses the profile's NitroPrice at call time, so it matches Apply's deduction only while that
    /// price is unchanged.
    /// </summary>
    public int GoldSpendByNitro(ProfileV0 profile)
    {
        return BoughtNitro * profile.NitroPrice;
    }
    #endregion
}
}
