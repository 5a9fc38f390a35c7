
/*
 * Holds matchmaking tuning numbers and carries them through the action stream.
 * FindMatchRules.Initialize fills every field with fixed values, and its two calculators call it
 * first if their base arrays are still null. They then index six-entry per-hood arrays by a
 * snapshot's LastUnlockedHood and scale by its League. V0_ChangeFindMatchRules wraps one
 * FindMatchRules: Serialize writes it as JSON into an ActionStream, Initialize reads that payload
 * back, and Apply puts it into the profile's FindMatch.
 */
namespace LorleMex
{
    public class FindMatchRules
    {
        #region Fields
        public int TrophyMax;
        public int TrophyMin;

        public int TrophyMaxWin;
        public int TrophyMinWin;

        public int TrophyMaxLose;
        public int TrophyMinLose;

        public int TrophyWin;
        public int TrophyLose;

        public double[] MoneyWinHoodAttaker;
        public double[] MoneyLoseHoodAttaker;

        public int OneStarShield;
        public int TowStarShield;
        public int ThreeStarShield;

        public int FindMatchFee_Hood1;
        public int FindMatchFee_Hood2;
        public int FindMatchFee_Hood3;
        public int FindMatchFee_Hood4;
        public int FindMatchFee_Hood5;
        public int FindMatchFee_Hood6;

        public int[] HoodBaseValue;
        public int[] HoodIncrement;

        public int[] LeagueBonusBase;
        public int[] LeagueBonusIncrement;
        #endregion

        #region Methods

        /// <summary>
        /// Overwrites every field with built-in values, so calling it on a rule set loaded from an
        /// action discards the loaded numbers.
        /// </summary>
        public void Initialize()
        {
            TrophyMax = 220;
            TrophyMin = 100;
            TrophyMaxWin = 13;
            TrophyMinWin = 34;

            TrophyMaxLose = -31;
            TrophyMinLose = -16;
            TrophyWin = 30;
            TrophyLose = -20;

            MoneyWinHoodAttaker = new double[6]{
                0.2f,
                0.18f,
                0.16f,
                0.14f,
                0.12f,
                0.10f
            };

            MoneyLoseHoodAttaker = new double[6]{
                0.20f,
                0.18f,
                0.16f,
                0.14f,
                0.12f,
                0.10f
            };

            OneStarShield = 6;
            TowStarShield = 8;
            ThreeStarShield = 12;

            FindMatchFee_Hood1 = 100;
            FindMatchFee_Hood2 = 150;
            FindMatchFee_Hood3 = 300;
            FindMatchFee_Hood4 = 450;
            FindMatchFee_Hood5 = 600;
            FindMatchFee_Hood6 = 750;

            // Each array below holds six entries read by hood index 0 to 5; a hood index outside
            // that range throws.
            HoodBaseValue = new int[6]{
                1* 1000 ,
                5 * 300,
                2750,
                15 * 300,
                7000,
                8500
            };
            HoodIncrement = new int[6]{
                10* 30,
                15 * 30,
                550,
                700,
                730,
                850
            };

            LeagueBonusBase = new int[6]{
                 5 * 30,
                20 * 30,
                1125,
                32 * 50,
                50 * 73,
                4525
            };
            LeagueBonusIncrement = new int[6]{
                5 * 10,
                50,
                50,
                50,
                50,
                50
            };
        }

        /// <summary>
        /// Hood base plus one increment per league; for example, LastUnlockedHood 2 and League 3
        /// give 2750 + 550 * 3 = 4400.
        /// </summary>
        public int GetCapMoney(LorleMex.SnapshotV0 p)
        {
            if (HoodBaseValue == null)
                Initialize();

            return HoodBaseValue[p.LastUnlockedHood] + HoodIncrement[p.LastUnlockedHood] * p.League;
        }

        /// <summary>
        /// Scales the hood's base bonus by the snapshot's league category and adds a per-league
        /// increment.
        /// </summary>
        public int GetLeagueBonus(LorleMex.SnapshotV0 p)
        {
            if (LeagueBonusBase == null)
                Initialize();

            int hood = p.LastUnlockedHood;
            int leauge = p.League;
            int leagueCategory = p.GetLeagueCategory();

            // For example, hood 1, league 4 and category 2 give 600 * 2 + 50 * 4 = 1400.
            return LeagueBonusBase[hood] * leagueCategory + LeagueBonusIncrement[hood] * leauge;
        }
        #endregion
    }
}

namespace LorleMex
{
    //The action that changes the rules of find match
    public class V0_ChangeFindMatchRules : ActionV0
    {
        const int Version = 1;
        public FindMatchRules Rule;

        #region Methods
        public V0_ChangeFindMatchRules()
        {

        }

        /// <summary>
        /// Accepts any profile, so this action is never rejected.
        /// </summary>
        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }
        /// <summary>
        /// Stores the same FindMatchRules reference, so later edits to Rule show through
        /// profile.FindMatch.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            profile.FindMatch = this.Rule;
        }
        /// <summary>
        /// Reads the payload written by Serialize; its JSON must match DataV1's Rule field.
        /// </summary>
        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            Rule = data.Rule;
        }
        /// <summary>
        /// Pushes the version, this class's name, the JSON-wrapped rules and the current UTC time
        /// as an OLE Automation date; the profile is not read.
        /// </summary>
        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name,
                LitJson.JsonMapper.ToJson(new DataV1()
                {
                    Rule = this.Rule
                }), System.DateTime.UtcNow.ToOADate());
        }
        public override string Dump()
        {
            return "";
        }
        /// <summary>
        /// Payload shape shared by Serialize and Initialize.
        /// </summary>
        private class DataV1
        {
            public FindMatchRules Rule;
        }
        #endregion
    }
}
