/*
 * Builds a new SQLite database file from market text and two binary blobs. ImportMarketToSqlite
 * deletes any file at the path and opens a connection into the static db field. It then runs a
 * sqlite_master query, creates and fills the version, events and (when given) achievements tables,
 * creates the market table, and calls Import. Import reads that shared connection, so it only
 * works between the Open and the Close in ImportMarketToSqlite. GetCVSLines splits the text into
 * rows on newlines outside quotes, GetCVSLine splits a row on commas outside quotes, and
 * StripQuotes unwraps each quoted field.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

using LorleMex;

public class V0_MarketDB
{
    /// <summary>
    /// Connection shared by ImportMarketToSqlite and Import; it is null outside an import, and
    /// Import returns without work when it is null.
    /// </summary>
    private static SQLiteDBX db;

    #region Queries
    /// <summary>
    /// Every item column is TEXT whatever it holds; id is an integer primary key that SQLite
    /// assigns because the insert never names it.
    /// </summary>
    private static string queryCreate =
"CREATE TABLE IF NOT EXISTS market ( " +
"id INTEGER PRIMARY KEY , " +
"category TEXT, " +
"key TEXT, " +
"name TEXT, " +
"description TEXT," +
"level TEXT, " +
"xp TEXT, " +
"cash TEXT, " +
"gold TEXT, " +
"gold_for_delivery TEXT, " +
"help TEXT, " +
"waiting_time TEXT, " +
"discount TEXT, " +
"featured TEXT, " +
"purchased TEXT, " +
"hood TEXT," +
"garage TEXT, " +
"event TEXT, " +
"model TEXT, " +
"body_mesh_name TEXT, " +
"body_material TEXT, " +
"deal_time TEXT, " +
"texture TEXT," +
"car TEXT, " +
"color TEXT, " +
"prefab TEXT, " +
"gui_value TEXT, " +
"motor_max TEXT, " +
"motor_performance TEXT, " +
"grip TEXT, " +
"drift TEXT," +
"lowering TEXT, " +
"spacing TEXT, " +
"speed TEXT, " +
"race TEXT," +
"type TEXT," +
"air_drag TEXT," +
"sound TEXT, " +
"shield_protection TEXT, " +
"cool_down TEXT, " +
"is_ai TEXT, " +
"accuracy TEXT, " +
"distance TEXT, " +
"attack TEXT, " +
"ai_speed TEXT, " +
"enemy_chance TEXT, " +
"team_chance TEXT, " +
"bundle_cars TEXT, " +
"bundle_drivers TEXT, " +
"color_name TEXT, " +
"cpi TEXT, " +
"buy_from_inapp TEXT, " +
"default_color_key TEXT, " +
"top_speed TEXT, " +
"acceleration TEXT " +
          ");" ;

    /// <summary>
    /// The insert names 54 columns with 54 positional placeholders, so the Bind calls in Import
    /// must follow exactly this column order, which differs from the order in the create statement.
    /// </summary>
    private static string queryInsert =
"INSERT INTO market " +
"(category,key,name,description,level,xp,cash,gold,gold_for_delivery,help,waiting_time,discount,featured,purchased,hood,garage,event,model,body_mesh_name,body_material," +
"deal_time,texture,car,color,prefab,gui_value,motor_max,motor_performance,grip,drift,lowering,spacing,speed,race,type,air_drag,sound,shield_protection,cool_down,is_ai,accuracy,distance,attack," +
"ai_speed,enemy_chance,team_chance,bundle_cars,bundle_drivers,color_name,cpi,buy_from_inapp,default_color_key,top_speed,acceleration) " +
"VALUES(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?," +
"?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?," +
"?,?,?,?,?,?,?,?,?,?,?,?,?,?,?," +
"?,?,?,?,?);" ;

   /// <summary>
   /// Stepped once right after opening, before any table exists; a failure here lands in the setup
   /// catch and makes the import return false.
   /// </summary>
   public static readonly string PRAGMAKEY = @"SELECT * FROM sqlite_master";
    #endregion

    /// <summary>
    /// Returns false only when opening or table setup throws; in that case nothing is imported.
    /// Once setup succeeds it returns true, and an exception thrown by Import outside its per-row
    /// catch reaches the caller after the finally has closed the database.
    /// </summary>
    public static bool ImportMarketToSqlite(string path, int version, string data,byte[] eventsData,byte[] achievementsData)
    {
        #region Delete if exist
        // Errors are swallowed. If the old file could not be removed, the IF NOT EXISTS creates
        // and the inserts below act on that existing file instead of an empty one.
        try { File.Delete(path); }
        catch { }
        #endregion

        #region TEST Live Version
        // Declared outside the try so the catch can release whichever statement was in flight when
        // an exception occurred.
        SQLiteQueryX stmt = null;
        try
        {
            db = new SQLiteDBX();
            db.Open(path);

            // Each statement is created, stepped once, released and then set to null, so the catch
            // never releases a statement a second time.
            stmt = new SQLiteQueryX(db, PRAGMAKEY);
            stmt.Step();
            stmt.Release();
            stmt = null;

            stmt = new SQLiteQueryX(db, "CREATE TABLE IF NOT EXISTS version (version INTEGER);");
            stmt.Step(); // creates the table if it does not exist
            stmt.Release();
            stmt = null;

            // The file starts empty, so this leaves exactly one version row holding the caller's
            // number.
            stmt = new SQLiteQueryX(db, "INSERT INTO version (version) VALUES(?)");
            stmt.Bind(version);
            stmt.Step();
            stmt.Release();
            stmt = null;

            stmt = new SQLiteQueryX(db, "CREATE TABLE IF NOT EXISTS events (data BLOB);");
            stmt.Step(); // creates the table if it does not exist
            stmt.Release();
            stmt = null;

            stmt = new SQLiteQueryX(db, "INSERT INTO events (data) VALUES(?)");
            // The events payload is stored as a single BLOB row.
            stmt.Bind(eventsData);
            stmt.Step();
            stmt.Release();
            stmt = null;

            // When no achievements data is given, the achievements table is not created at all.
            if (achievementsData != null)
            {
                stmt = new SQLiteQueryX(db, "CREATE TABLE IF NOT EXISTS achievements (data BLOB);");
                stmt.Step(); // creates the table if it does not exist
                stmt.Release();
                stmt = null;

                stmt = new SQLiteQueryX(db, "INSERT INTO achievements (data) VALUES(?)");
                stmt.Bind(achievementsData);
                stmt.Step();
                stmt.Release();
                stmt = null;
            }

            // The market table must exist before Import starts inserting rows into it.
            stmt = new SQLiteQueryX(db, queryCreate);
            stmt.Step();
            stmt.Release();
            stmt=null;

        }
        catch (System.Exception exc)
        {
            // Setup failure: the statement and connection are closed and db is reset to null
            // before the exception is logged.
            if (stmt != null)
                stmt.Release();
            stmt = null;

            if (db != null)
                db.Close();
            db = null;

            Debug.LogException(exc);
            return false;
        }
        #endregion

        // The finally closes and clears the connection even when Import throws, so db never stays
        // open between imports.
        try
        {
            Import(data);
        }
        finally
        {
            db.Close();
            db = null;
        }

        return true;
    }

    /// <summary>
    /// Rows come in groups of three: a row whose first column names the category, a row that is
    /// read and ignored, and a values row whose columns start at index 1. Blank rows between groups
    /// are skipped one at a time. For example, rows "Car,," then a header row then
    /// ",car01,Fast,..." give category Car and key car01. Values are read by position with no
    /// length check, so a values row must contain every column its category reads.
    /// </summary>
    private static void Import(string data)
    {
        if (db == null)
            return;

        List<string> lines = GetCVSLines(data);

        // Starting at 2 skips the first two rows of the text.
        int i = 2;
        while (i < lines.Count)
        {
            List<string> columns = GetCVSLine(lines[i]);
            // A row counts as blank when it has no fields, or when its first field is empty and it
            // has no second field or the second is empty too. For example, ",,x" is skipped, while
            // ",a" becomes a group start with an empty category.
            if (columns.Count == 0 || (columns[0] == string.Empty && (columns.Count < 2 || columns[1] == string.Empty)))
            {
                ++i;
                continue;
            }

            string category = columns[0];
            ++i;
            // When the text ends inside a group, continue re-tests the loop condition, which is
            // now false, so the unfinished group is dropped.
            if (i >= lines.Count)
                continue;
            // The middle row of the group is parsed only to step past it; its fields are not used.
            GetCVSLine(lines[i]);
            ++i;
            if (i >= lines.Count)
                continue;
            List<string> columns2 = GetCVSLine(lines[i]);
            ++i;

            // Column 0 of the values row is skipped. Columns 1 to 14 are the same for every
            // category; category-specific values follow from column 15.
            int index = 1;
            string key = columns2[index++];
            string name = columns2[index++];
            string description = columns2[index++];
            string level = columns2[index++];
            string xp = columns2[index++];
            string cash = columns2[index++];
            string gold = columns2[index++];
            string gold_for_delivery = columns2[index++];
            string help = columns2[index++];
            string waiting_time = columns2[index++];
            string discount = columns2[index++];
            string featured = columns2[index++];
            string purchased = columns2[index++];
            // cpi is read here as the 14th shared value but bound near the end of the insert,
            // because binding follows the insert's column order, not the text's.
            string cpi = columns2[index++];
           

            // Columns that the matched category does not read are bound as empty strings.
            string hood = string.Empty ;
            string garage = string.Empty ;
            string event_ = string.Empty ;
            string model = string.Empty ;
            string body_mesh_name = string.Empty ;
            string body_material = string.Empty ;
            string deal_time = string.Empty ;
            string texture = string.Empty ;
            string car = string.Empty ;
            string color = string.Empty ;
            string gui_value = string.Empty ;
            string motor_max = string.Empty ;
            string motor_performance = string.Empty ;
            string grip = string.Empty ;
            string drift = string.Empty ;
            string lowering = string.Empty ;
            string prefab = string.Empty ;
            string spacing = string.Empty ;
            string speed = string.Empty ;
            string race = string.Empty ;
            string type = string.Empty ;
            string air_drag = string.Empty ;
            string sound = string.Empty ;
            string shield_protection = string.Empty ;
            string cool_down = string.Empty ;
            string is_ai = string.Empty ;
            string accuracy = string.Empty ;
            string distance = string.Empty ;
            string attack = string.Empty ;
            string ai_speed = string.Empty ;
            string enemy_chance = string.Empty ;
            string team_chance = string.Empty ;
            string bundle_cars = string.Empty ;
            string bundle_drivers = string.Empty ;
            string color_name = string.Empty ;
            string buy_from_inapp = string.Empty ;
            string default_color_key = string.Empty ;
            string top_speed = string.Empty ;
            string acceleration = string.Empty ;

            // The category must exactly match an enum name from ToString. A category that matches
            // no branch is still inserted, with only the 14 shared values filled. For Car, columns
            // 15 to 25 hold hood through acceleration.
            if (category == LorleMex.ProfileV0.Market.Category.Car.ToString())
            {
                hood = columns2[index++];
                garage = columns2[index++];
                event_ = columns2[index++];
                model = columns2[index++];
                body_mesh_name = columns2[index++];
                body_material = columns2[index++];
                deal_time = columns2[index++];
                buy_from_inapp = columns2[index++];
                default_color_key = columns2[index++];
                top_speed = columns2[index++];
                acceleration = columns2[index++];
            }
            else if (category == LorleMex.ProfileV0.Market.Category.Color.ToString())
            {
                type = columns2[index++];
                car = columns2[index++];
            }
            else if (category == LorleMex.ProfileV0.Market.Category.TireColor.ToString())
            {
                texture = columns2[index++];
                car = columns2[index++];
                color = columns2[index++];
                color_name = columns2[index++];
            }
            else if (category == LorleMex.ProfileV0.Market.Category.Bundle.ToString())
            {
                bundle_cars = columns2[index++];
                bundle_drivers = columns2[index++];
            }
            else if (category == LorleMex.ProfileV0.Market.Category.Engine.ToString())
            {
                prefab = columns2[index++];
                car = columns2[index++];
                gui_value = columns2[index++];
                motor_max = columns2[index++];
                motor_performance = columns2[index++];
            }
            else if (category == LorleMex.ProfileV0.Market.Category.Brake.ToString())
            {
                prefab = columns2[index++];
                car = columns2[index++];
                // Brake, Nos, Transmission and Exhaust all store their extra value in the air_drag
                // column.
                air_drag = columns2[index++] ;
            }
            else if (category == LorleMex.ProfileV0.Market.Category.Wheel.ToString())
            {
                prefab = columns2[index++];
                car = columns2[index++];
                gui_value = columns2[index++];
                grip = columns2[index++];
                drift = columns2[index++];
                lowering = columns2[index++];
                spacing = columns2[index++];
            }
            else if (category == LorleMex.ProfileV0.Market.Category.Nos.ToString())
            {
                prefab = columns2[index++];
                car = columns2[index++];
                gui_value = columns2[index++];
                air_drag = columns2[index++] ;
                sound = columns2[index++];
            }
           
            else if (category == LorleMex.ProfileV0.Market.Category.Transmission.ToString())
            {
                prefab = columns2[index++];
                car = columns2[index++];
                gui_value = columns2[index++];
                air_drag = columns2[index++];
            }
            else if (category == LorleMex.ProfileV0.Market.Category.Exhaust.ToString())
            {
                prefab = columns2[index++];
                car = columns2[index++];
                gui_value = columns2[index++];
                air_drag = columns2[index++];
                sound = columns2[index++];
            }
            else if (category == LorleMex.ProfileV0.Market.Category.Neon.ToString())
            {
                prefab = columns2[index++];
                car = columns2[index++];

            }
            else if (category == LorleMex.ProfileV0.Market.Category.NeonColor.ToString())
            {
                texture = columns2[index++];
                car = columns2[index++];
                color = columns2[index++];

            }
            else if (category == LorleMex.ProfileV0.Market.Category.Service.ToString())
            {
                race = columns2[index++];
                car = columns2[index++];
                type = columns2[index++];
                
            }
            else if (category == LorleMex.ProfileV0.Market.Category.Driver.ToString())
            {
                // Drivers read team_chance before enemy_chance, the reverse of their order in the
                // insert.
                prefab = columns2[index++];
                car = columns2[index++];
                is_ai = columns2[index++];
                accuracy = columns2[index++];
                distance = columns2[index++];
                attack = columns2[index++];
                ai_speed = columns2[index++];
                team_chance = columns2[index++];
                enemy_chance = columns2[index++];
            }
            else if (category == LorleMex.ProfileV0.Market.Category.Garage.ToString())
            {
                prefab = columns2[index++];
                deal_time = columns2[index++];
            }
            else if (category == LorleMex.ProfileV0.Market.Category.GarageDecoration.ToString())
            {
                prefab = columns2[index++];
                deal_time = columns2[index++];
            }
            else if (category == LorleMex.ProfileV0.Market.Category.Trophy.ToString())
            {
                prefab = columns2[index++];
                deal_time = columns2[index++];
            }
            else if (category == LorleMex.ProfileV0.Market.Category.Smoke.ToString())
            {
                prefab = columns2[index++];
                car = columns2[index++];
                color = columns2[index++];
            }
            else if (category == LorleMex.ProfileV0.Market.Category.Shield.ToString())
            {
                shield_protection = columns2[index++];
                cool_down = columns2[index++];
            }
  
            // Each row gets its own try, so a failing insert is logged and the loop goes on to the
            // next group; the import can finish with some rows missing.
            SQLiteQueryX stmt = null;
            try
            {
                // The insert statement is prepared again for every row.
                stmt = new SQLiteQueryX(db, queryInsert);

                // Order must match queryInsert exactly; one swapped call would shift every later
                // value into the wrong column without raising an error.
                stmt.Bind(category);
                stmt.Bind(key);
                stmt.Bind(name);
                stmt.Bind(description);
                stmt.Bind(level);
                stmt.Bind(xp);
                stmt.Bind(cash);
                stmt.Bind(gold);
                stmt.Bind(gold_for_delivery);
                stmt.Bind(help);
                stmt.Bind(waiting_time);
                stmt.Bind(discount);
                stmt.Bind(featured);
                stmt.Bind(purchased);
                stmt.Bind(hood);
                
                stmt.Bind(garage);
                stmt.Bind(event_);
                stmt.Bind(model);
                stmt.Bind(body_mesh_name);
                stmt.Bind(body_material);
                stmt.Bind(deal_time);
                stmt.Bind(texture);
                
                stmt.Bind(car);
                stmt.Bind(color);
                stmt.Bind(prefab);
                stmt.Bind(gui_value);
                stmt.Bind(motor_max);
                stmt.Bind(motor_performance);
                stmt.Bind(grip);
                stmt.Bind(drift);
                
                stmt.Bind(lowering);
                stmt.Bind(spacing);
                stmt.Bind(speed);
                stmt.Bind(race);
                stmt.Bind(type);
                stmt.Bind(air_drag);
                stmt.Bind(sound);
                
                stmt.Bind(shield_protection);
                stmt.Bind(cool_down);
                stmt.Bind(is_ai);
                stmt.Bind(accuracy);
                stmt.Bind(distance);
                stmt.Bind(attack);
                
                stmt.Bind(ai_speed);
                stmt.Bind(enemy_chance);
                stmt.Bind(team_chance);
                stmt.Bind(bundle_cars);
                stmt.Bind(bundle_drivers);
                stmt.Bind(color_name);
                stmt.Bind(cpi);

                stmt.Bind(buy_from_inapp);


                stmt.Bind(default_color_key);
                stmt.Bind(top_speed);
                stmt.Bind(acceleration);
                 

                stmt.Step();
                stmt.Release();
                stmt = null;
            }
            catch (System.Exception exc)
            {
                
                Debug.LogException(exc);
            }
        }
    }

    /// <summary>
    /// A quote toggles left between 0 and 1, and newlines are treated as row breaks only while left
    /// is 0, so quoted fields may span lines. A doubled quote toggles twice and leaves the state
    /// unchanged. Any '\r' before a newline stays in the row.
    /// </summary>
    private static List<string> GetCVSLines(string data)
    {
        List<string> rt = new List<string>();

        int i = 0;
        int j = 0;
        int left = 0;

        for (; i < data.Length; ++i)
        {
            if (data[i] == '\"')
            {
                if (left == 0)
                    ++left;
                else
                    --left;
            }
            else if (data[i] == '\n' && left == 0)
            {
                rt.Add(data.Substring(j, i - j));
                j = i + 1;
            }
        }

        // Text after the last unquoted newline becomes a final row only when at least two
        // characters remain; text ending in a newline adds no empty row.
        if (i - 1 > j)
        {
            rt.Add(data.Substring(j, i - j));
        }

        return rt;
    }

    /// <summary>
    /// Uses the same quote toggling as GetCVSLines, but splits on commas, and passes each field
    /// through StripQuotes.
    /// </summary>
    private static List<string> GetCVSLine(string line)
    {
        List<string> rt = new List<string>();

        int i = 0;
        int j = 0;
        int left = 0;

        for (; i < line.Length; ++i)
        {
            if (line[i] == '\"')
            {
                if (left == 0)
                    ++left;
                else
                    --left;
            }
            else if (line[i] == ',' && left == 0)
            {
                rt.Add(StripQuotes(line.Substring(j, i - j)));
                j = i + 1;
            }
        }

        // A trailing field is added only when it is non-empty. For example, "a,b," yields two
        // fields, not three, and an empty row yields none, which Import treats as blank.
        if (line.Length > j)
        {
            rt.Add(StripQuotes(line.Substring(j)));
        }

        return rt;
    }

    /// <summary>
    /// Fields not starting with a quote are returned unchanged. For quoted fields, the first and
    /// last characters are dropped, and inside, a pair of quotes becomes one quote. For example,
    /// "a""b" (with its outer quotes) becomes a"b.
    /// </summary>
    private static string StripQuotes(string input)
    {
        if (input.Length < 1 || input[0] != '\"')
            return input;

        string result = string.Empty;
        bool matchedBefore = false;

        for (int i = 1; i < input.Length - 1; ++i)
        {
            string inputc = (input[i] + string.Empty);
            if (inputc == "\"")
            {
                if (matchedBefore)
                    result += inputc;

                // The first quote of a pair is skipped and the second is appended; the flag then
                // resets for the next pair.
                matchedBefore = !matchedBefore;
            }
            else
            {
                result += inputc;                
            }
        }

       

        return result;
    }   
}
