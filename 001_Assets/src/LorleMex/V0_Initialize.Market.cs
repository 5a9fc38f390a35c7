using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace LorleMex
{
    //! The market, tunings and career a new profile starts from.
    //! They ship with the game under Resources: Market/market.csv is the market sheet as V0_MarketDB imports it,
    //! Market/career.json the career events (GamePropertyV0, placed by Hood, Garage and Game, in order),
    //! CarTuningsDB the stock tunings of the cars. The market and the career become the built-in market
    //! (market_0.sqlite beside the downloaded markets), read like any other by ProfileV0.Market.CreateFromDB.
    public partial class V0_Initialize : ActionV0
    {
        /// <summary>
        /// Built-in market 0 is the file market_0.sqlite. Its version is passed to the importer.
        /// </summary>
        const int BuiltInMarketID = 0;
        const int BuiltInMarketVersion = 1;
        static readonly object builtInMarketLock = new object();
        static string builtInMarketPath;

        /// <summary>
        /// Initialize the market
        /// </summary>
        /// <param name="profile"> Player profile </param>
        void InitializeMarket(ref ProfileV0 profile)
        {
            // The lock keeps two initializations from importing into the same file at once and
            // guards the path remembered for the run.
            lock (builtInMarketLock)
            {
                // MarketRootPath is used when it is set. Otherwise the markets folder under
                // persistentDataPath is used.
                string root = Wizard.MarketRootPath ?? Path.Combine(Application.persistentDataPath, "markets");
                string path = Path.Combine(root, "market_" + BuiltInMarketID + ".sqlite");

                // imported once a run, from the sheets this version of the game ships
                if (path != builtInMarketPath || !File.Exists(path))
                {
                    TextAsset market = (TextAsset)Resources.Load("Market/market", typeof(TextAsset));
                    TextAsset career = (TextAsset)Resources.Load("Market/career", typeof(TextAsset));
                    if (market == null || career == null)
                    {
                        throw new FileNotFoundException("The built-in market is missing: Resources/Market/market.csv, Resources/Market/career.json");
                    }

                    // no achievements sheet: a new profile has those of InitializeAchievements
                    Directory.CreateDirectory(root);
                    // The root folder is created before the import, which writes the sqlite file
                    // into it.
                    if (!V0_MarketDB.ImportMarketToSqlite(path, BuiltInMarketVersion, market.text, CareerSheet(career.text), SheetBlob(new List<Achievement>())))
                    {
                        throw new IOException("Can't import the built-in market to " + path);
                    }
                    // The path is remembered only after a successful import, so a failed import is
                    // tried again on the next initialization.
                    builtInMarketPath = path;
                }

                profile.MarketPlace = ProfileV0.Market.CreateFromDB(path, BuiltInMarketID);
            }
        }

        /// <summary>
        /// The career events grouped into hoods and garages: the events sheet of a market
        /// </summary>
        static byte[] CareerSheet(string json)
        {
            // Hoods and garages grow on demand from each game's Hood and Garage index. A game at
            // Hood 2, Garage 1 creates hoods 0 to 2 and garages 0 and 1 of hood 2. Skipped indices
            // stay as empty entries, and games keep their JSON order.
            Areas sheet = new Areas();
            foreach (GamePropertyV0 game in JsonMapper.ToObject<List<GamePropertyV0>>(json))
            {
                while (sheet.Count <= game.Hood)
                {
                    sheet.Add(new AreaV0 { Garages = new List<GarageOpponentV0>() });
                }

                Garages garages = sheet[game.Hood].Garages;
                while (garages.Count <= game.Garage)
                {
                    garages.Add(new GarageOpponentV0 { Games = new List<GamePropertyV0>() });
                }
                garages[game.Garage].Games.Add(game);
            }
            return SheetBlob(sheet);
        }

        /// <summary>
        /// The sheet is written with TelvabexSerializer into a byte array for the importer. An
        /// empty list gives an empty achievements sheet.
        /// </summary>
        static byte[] SheetBlob(object sheet)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                TelvabexSerializer.serialize(stream, sheet);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Initialize the stock tunings of the cars
        /// </summary>
        /// <param name="profile"> Player profile </param>
        void InitializeTunning(ref ProfileV0 profile)
        {
            // A second entry with the same CarName replaces the first.
            profile.CarsTuning = new Dictionary<string, CarTuningsData>();
            foreach (CarTunningDataBase.CarTuningsData data in CarTunningDataBase.Instance.CarTuningsDatas)
            {
                profile.CarsTuning[data.CarName] = new CarTuningsData
                {
                    StockMotorMax = data.StockMotorMax,
                    DriftMotorMax = data.DriftMotorMax,
                    DragMotorMax = data.DragMotorMax,
                    ManualMotorMax = data.ManualMotorMax,
                    StockMotorPerformance = data.StockMotorPerformance,
                    DriftMotorPerformance = data.DriftMotorPerformance,
                    DragMotorPerformance = data.DragMotorPerformance,
                    ManualMotorPerformance = data.ManualMotorPerformance,
                    LoweringStock = data.LoweringStock,
                    LoweringMin = data.LoweringMin,
                    LowringMax = data.LowringMax,
                    SpacingStock = data.SpacingStock,
                    SpacingMin = data.SpacingMin,
                    SpacingMax = data.SpacingMax,
                    GripStock = data.GripStock,
                    GripMin = data.GripMin,
                    GripMax = data.GripMax,
                    StiffnessStock = data.StiffnessStock,
                    StiffnessMin = data.StiffnessMin,
                    StiffnessMax = data.StiffnessMax
                };
            }
        }

        /// <summary>
        /// Initialize the career: hoods, garages and their games, from the market's events sheet
        /// </summary>
        /// <param name="profile"> Player profile </param>
        void InitializeGames(ref ProfileV0 profile)
        {
            profile.Areas = new Areas();
            profile.Events = new Dictionary<string, GameProperty>();
            profile.EventGarages = new Dictionary<string, Snapshot>();

            Areas sheet = profile.MarketPlace.EventsSheet;
            // Garage numbers run on across hoods: if hood 1 has 3 garages, the first garage of
            // hood 2 is "Garage 4". Garages are later found by these names.
            int garageNumber = 0;
            for (int i = 0; i < sheet.Count; i++)
            {
                AreaV0 area = new AreaV0 { profile = profile, Name = "Hood " + (i + 1), Garages = new List<GarageOpponentV0>() };
                for (int j = 0; j < sheet[i].Garages.Count; j++)
                {
                    GarageOpponentV0 sheetGarage = sheet[i].Garages[j];
                    GarageOpponentV0 garage = new GarageOpponentV0 { profile = profile, Name = "Garage " + (++garageNumber), Games = new List<GamePropertyV0>() };
                    for (int k = 0; k < sheetGarage.Games.Count; k++)
                    {
                        // Each game is a CreateCopy of the sheet's game and is then bound to this
                        // profile.
                        GamePropertyV0 game = sheetGarage.Games[k].CreateCopy();
                        game.profile = profile;
                        // a tutorial game lends the player the market's first car
                        if (game.Mode == GameMode.Tutorial)
                        {
                            game.OverrideMyCar.Add(((CarV0)profile.MarketPlace.GetDefaultCar().Data).CreateCopy());
                        }
                        garage.Games.Add(game);
                        // Games are keyed by name. A later game with the same name replaces the
                        // earlier one in Events.
                        profile.Events[game.Name] = game;
                    }

                    // the boss of a garage is the opponent of its first game
                    garage.Boss = garage.Games[0].Profiles[0];
                    profile.EventGarages[garage.Name] = garage.Boss;
                    area.Garages.Add(garage);
                }
                profile.Areas.Add(area);
            }
        }
    }
}
