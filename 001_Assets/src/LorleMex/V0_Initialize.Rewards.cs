/*
 * Fills a profile with a fixed table of twenty-five daily rewards, as part of the partial
 * V0_Initialize action. InitializeRewards builds a new array and writes every entry field by field
 * in index order, so the whole table is defined in code. Each entry follows the same numbering:
 * the reward at index i gets the key R(i+1), name and description strings built from that key, and
 * car and arena keys with the same number. Level rises in bands of growing size toward the end of
 * the table.
 */
namespace LorleMex
{
    public partial class V0_Initialize: ActionV0
    {
        #region Reward

        /// <summary>
        /// Takes the profile by ref, so the assignments act on the caller's own variable; if
        /// ProfileV0 were a value type, a copy passed without ref would be filled and then lost.
        /// The method reads nothing from the profile and has no conditions, so calling it again
        /// rebuilds the same table from scratch.
        /// </summary>
        void InitializeRewards(ref ProfileV0 profile)
        {
            // Allocating a new array replaces whatever AllDailyRewards held before, so earlier
            // reward entries are dropped rather than merged. The length is fixed at 25 and must
            // match the indices written below: writing index 25 would throw
            // IndexOutOfRangeException, and any index left unwritten would keep the element type's
            // default value.
            profile.AllDailyRewards = new ProfileV0.Reward[25];
          
            // Each slot gets its own new Reward before its fields are set. Skipping this line
            // would leave the slot at its default, and if Reward is a reference type the field
            // assignment on the next line would throw NullReferenceException.
            profile.AllDailyRewards[0] = new ProfileV0.Reward();
            // Level is set in bands rather than once per entry. Indices 0 to 2 get level 1, 3 to 5
            // get level 2, 6 to 9 get level 3, 10 to 15 get level 4, and 16 to 24 get level 5. The
            // band sizes 3, 3, 4, 6 and 9 add up to the 25 slots, and the level never falls as the
            // index rises.
            profile.AllDailyRewards[0].Level = 1;
            // Keys are numbered from one while the array is numbered from zero, so the entry at
            // index i has Key "R" followed by i + 1: index 0 is R1 and index 24 is R25. Mapping
            // between a key and an array position means adding or subtracting one.
            profile.AllDailyRewards[0].Key = "R1";//Cars Arenas only Quck
            // Name and Desc repeat the key with the suffixes _Name and _Desc. Keeping all three in
            // step preserves that pattern if a key is ever renamed.
            profile.AllDailyRewards[0].Name = "R1_Name";
            profile.AllDailyRewards[0].Desc = "R1_Desc";
            // Money and Trophy are zero and XP is 2 in every one of the 25 entries, so the only
            // amount these rewards carry is experience. Across the whole table that comes to 25 ×
            // 2 = 50 XP, with no money and no trophies.
            profile.AllDailyRewards[0].Money = 0;
            profile.AllDailyRewards[0].XP = 2;
            profile.AllDailyRewards[0].Trophy = 0;
            // The car and arena keys reuse the reward's own number, so R1 points at Car1 and
            // Arena1, and R25 points at Car25 and Arena25. Each entry therefore names its own car
            // and arena, and no two rewards share either key.
            profile.AllDailyRewards[0].CarKey = "Car1";
            profile.AllDailyRewards[0].ArenaKey = "Arena1";
            // GameTypeKey is the same string, Quick, in all 25 entries, so the table never varies
            // the game type between rewards.
            profile.AllDailyRewards[0].GameTypeKey = "Quick";
          
            // From here each block repeats the same eleven steps for the next index. The only
            // values that change between blocks are the index, the numbered keys and, at band
            // boundaries, Level.
            profile.AllDailyRewards[1] = new ProfileV0.Reward();
            profile.AllDailyRewards[1].Level = 1;
            profile.AllDailyRewards[1].Key = "R2";//Cars Arenas only Quck
            profile.AllDailyRewards[1].Name = "R2_Name";
            profile.AllDailyRewards[1].Desc = "R2_Desc";
            profile.AllDailyRewards[1].Money = 0;
            profile.AllDailyRewards[1].XP = 2;
            profile.AllDailyRewards[1].Trophy = 0;
            profile.AllDailyRewards[1].CarKey = "Car2";
            profile.AllDailyRewards[1].ArenaKey = "Arena2";
            profile.AllDailyRewards[1].GameTypeKey = "Quick";
            
            // Index 2, key R3, is the last of the three level 1 entries. Entries within one band
            // differ only in their numbered keys.
            profile.AllDailyRewards[2] = new ProfileV0.Reward();
            profile.AllDailyRewards[2].Level = 1;
            profile.AllDailyRewards[2].Key = "R3";//Cars Arenas only Quck
            profile.AllDailyRewards[2].Name = "R3_Name";
            profile.AllDailyRewards[2].Desc = "R3_Desc";
            profile.AllDailyRewards[2].Money = 0;
            profile.AllDailyRewards[2].XP = 2;
            profile.AllDailyRewards[2].Trophy = 0;
            profile.AllDailyRewards[2].CarKey = "Car3";
            profile.AllDailyRewards[2].ArenaKey = "Arena3";
            profile.AllDailyRewards[2].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[3] = new ProfileV0.Reward();
            // Index 3, key R4, opens the second band, where Level rises from 1 to 2 for three
            // entries through index 5.
            profile.AllDailyRewards[3].Level = 2;
            profile.AllDailyRewards[3].Key = "R4";//Cars Arenas only Quck
            profile.AllDailyRewards[3].Name = "R4_Name";
            profile.AllDailyRewards[3].Desc = "R4_Desc";
            profile.AllDailyRewards[3].Money = 0;
            profile.AllDailyRewards[3].XP = 2;
            profile.AllDailyRewards[3].Trophy = 0;
            profile.AllDailyRewards[3].CarKey = "Car4";
            profile.AllDailyRewards[3].ArenaKey = "Arena4";
            profile.AllDailyRewards[3].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[4] = new ProfileV0.Reward();
            profile.AllDailyRewards[4].Level = 2;
            profile.AllDailyRewards[4].Key = "R5";//Cars Arenas only Quck
            profile.AllDailyRewards[4].Name = "R5_Name";
            profile.AllDailyRewards[4].Desc = "R5_Desc";
            profile.AllDailyRewards[4].Money = 0;
            profile.AllDailyRewards[4].XP = 2;
            profile.AllDailyRewards[4].Trophy = 0;
            profile.AllDailyRewards[4].CarKey = "Car5";
            profile.AllDailyRewards[4].ArenaKey = "Arena5";
            profile.AllDailyRewards[4].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[5] = new ProfileV0.Reward();
            profile.AllDailyRewards[5].Level = 2;
            profile.AllDailyRewards[5].Key = "R6";//Cars Arenas only Quck
            profile.AllDailyRewards[5].Name = "R6_Name";
            profile.AllDailyRewards[5].Desc = "R6_Desc";
            profile.AllDailyRewards[5].Money = 0;
            profile.AllDailyRewards[5].XP = 2;
            profile.AllDailyRewards[5].Trophy = 0;
            profile.AllDailyRewards[5].CarKey = "Car6";
            profile.AllDailyRewards[5].ArenaKey = "Arena6";
            profile.AllDailyRewards[5].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[6] = new ProfileV0.Reward();
            // Index 6, key R7, opens the level 3 band. It is the first band with four entries and
            // runs through index 9.
            profile.AllDailyRewards[6].Level = 3;
            profile.AllDailyRewards[6].Key = "R7";//Cars Arenas only Quck
            profile.AllDailyRewards[6].Name = "R7_Name";
            profile.AllDailyRewards[6].Desc = "R7_Desc";
            profile.AllDailyRewards[6].Money = 0;
            profile.AllDailyRewards[6].XP = 2;
            profile.AllDailyRewards[6].Trophy = 0;
            profile.AllDailyRewards[6].CarKey = "Car7";
            profile.AllDailyRewards[6].ArenaKey = "Arena7";
            profile.AllDailyRewards[6].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[7] = new ProfileV0.Reward();
            profile.AllDailyRewards[7].Level = 3;
            profile.AllDailyRewards[7].Key = "R8";//Cars Arenas only Quck
            profile.AllDailyRewards[7].Name = "R8_Name";
            profile.AllDailyRewards[7].Desc = "R8_Desc";
            profile.AllDailyRewards[7].Money = 0;
            profile.AllDailyRewards[7].XP = 2;
            profile.AllDailyRewards[7].Trophy = 0;
            profile.AllDailyRewards[7].CarKey = "Car8";
            profile.AllDailyRewards[7].ArenaKey = "Arena8";
            profile.AllDailyRewards[7].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[8] = new ProfileV0.Reward();
            profile.AllDailyRewards[8].Level = 3;
            profile.AllDailyRewards[8].Key = "R9";//Cars Arenas only Quck
            profile.AllDailyRewards[8].Name = "R9_Name";
            profile.AllDailyRewards[8].Desc = "R9_Desc";
            profile.AllDailyRewards[8].Money = 0;
            profile.AllDailyRewards[8].XP = 2;
            profile.AllDailyRewards[8].Trophy = 0;
            profile.AllDailyRewards[8].CarKey = "Car9";
            profile.AllDailyRewards[8].ArenaKey = "Arena9";
            profile.AllDailyRewards[8].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[9] = new ProfileV0.Reward();
            profile.AllDailyRewards[9].Level = 3;
            profile.AllDailyRewards[9].Key = "R10";//Cars Arenas only Quck
            profile.AllDailyRewards[9].Name = "R10_Name";
            profile.AllDailyRewards[9].Desc = "R10_Desc";
            profile.AllDailyRewards[9].Money = 0;
            profile.AllDailyRewards[9].XP = 2;
            profile.AllDailyRewards[9].Trophy = 0;
            profile.AllDailyRewards[9].CarKey = "Car10";
            profile.AllDailyRewards[9].ArenaKey = "Arena10";
            profile.AllDailyRewards[9].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[10] = new ProfileV0.Reward();
            // Index 10, key R11, opens the level 4 band, which holds six entries through index 15.
            profile.AllDailyRewards[10].Level = 4;
            profile.AllDailyRewards[10].Key = "R11";//Cars Arenas only Quck
            profile.AllDailyRewards[10].Name = "R11_Name";
            profile.AllDailyRewards[10].Desc = "R11_Desc";
            profile.AllDailyRewards[10].Money = 0;
            profile.AllDailyRewards[10].XP = 2;
            profile.AllDailyRewards[10].Trophy = 0;
            profile.AllDailyRewards[10].CarKey = "Car11";
            profile.AllDailyRewards[10].ArenaKey = "Arena11";
            profile.AllDailyRewards[10].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[11] = new ProfileV0.Reward();
            profile.AllDailyRewards[11].Level = 4;
            profile.AllDailyRewards[11].Key = "R12";//Cars Arenas only Quck
            profile.AllDailyRewards[11].Name = "R12_Name";
            profile.AllDailyRewards[11].Desc = "R12_Desc";
            profile.AllDailyRewards[11].Money = 0;
            profile.AllDailyRewards[11].XP = 2;
            profile.AllDailyRewards[11].Trophy = 0;
            profile.AllDailyRewards[11].CarKey = "Car12";
            profile.AllDailyRewards[11].ArenaKey = "Arena12";
            profile.AllDailyRewards[11].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[12] = new ProfileV0.Reward();
            profile.AllDailyRewards[12].Level = 4;
            profile.AllDailyRewards[12].Key = "R13";//Cars Arenas only Quck
            profile.AllDailyRewards[12].Name = "R13_Name";
            profile.AllDailyRewards[12].Desc = "R13_Desc";
            profile.AllDailyRewards[12].Money = 0;
            profile.AllDailyRewards[12].XP = 2;
            profile.AllDailyRewards[12].Trophy = 0;
            profile.AllDailyRewards[12].CarKey = "Car13";
            profile.AllDailyRewards[12].ArenaKey = "Arena13";
            profile.AllDailyRewards[12].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[13] = new ProfileV0.Reward();
            profile.AllDailyRewards[13].Level = 4;
            profile.AllDailyRewards[13].Key = "R14";//Cars Arenas only Quck
            profile.AllDailyRewards[13].Name = "R14_Name";
            profile.AllDailyRewards[13].Desc = "R14_Desc";
            profile.AllDailyRewards[13].Money = 0;
            profile.AllDailyRewards[13].XP = 2;
            profile.AllDailyRewards[13].Trophy = 0;
            profile.AllDailyRewards[13].CarKey = "Car14";
            profile.AllDailyRewards[13].ArenaKey = "Arena14";
            profile.AllDailyRewards[13].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[14] = new ProfileV0.Reward();
            profile.AllDailyRewards[14].Level = 4;
            profile.AllDailyRewards[14].Key = "R15";//Cars Arenas only Quck
            profile.AllDailyRewards[14].Name = "R15_Name";
            profile.AllDailyRewards[14].Desc = "R15_Desc";
            profile.AllDailyRewards[14].Money = 0;
            profile.AllDailyRewards[14].XP = 2;
            profile.AllDailyRewards[14].Trophy = 0;
            profile.AllDailyRewards[14].CarKey = "Car15";
            profile.AllDailyRewards[14].ArenaKey = "Arena15";
            profile.AllDailyRewards[14].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[15] = new ProfileV0.Reward();
            profile.AllDailyRewards[15].Level = 4;
            profile.AllDailyRewards[15].Key = "R16";//Cars Arenas only Quck
            profile.AllDailyRewards[15].Name = "R16_Name";
            profile.AllDailyRewards[15].Desc = "R16_Desc";
            profile.AllDailyRewards[15].Money = 0;
            profile.AllDailyRewards[15].XP = 2;
            profile.AllDailyRewards[15].Trophy = 0;
            profile.AllDailyRewards[15].CarKey = "Car16";
            profile.AllDailyRewards[15].ArenaKey = "Arena16";
            profile.AllDailyRewards[15].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[16] = new ProfileV0.Reward();
            // Index 16, key R17, opens the last band. Level 5 holds for the remaining nine entries
            // through index 24, so no entry in the table has a level above 5.
            profile.AllDailyRewards[16].Level = 5;
            profile.AllDailyRewards[16].Key = "R17";//Cars Arenas only Quck
            profile.AllDailyRewards[16].Name = "R17_Name";
            profile.AllDailyRewards[16].Desc = "R17_Desc";
            profile.AllDailyRewards[16].Money = 0;
            profile.AllDailyRewards[16].XP = 2;
            profile.AllDailyRewards[16].Trophy = 0;
            profile.AllDailyRewards[16].CarKey = "Car17";
            profile.AllDailyRewards[16].ArenaKey = "Arena17";
            profile.AllDailyRewards[16].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[17] = new ProfileV0.Reward();
            profile.AllDailyRewards[17].Level = 5;
            profile.AllDailyRewards[17].Key = "R18";//Cars Arenas only Quck
            profile.AllDailyRewards[17].Name = "R18_Name";
            profile.AllDailyRewards[17].Desc = "R18_Desc";
            profile.AllDailyRewards[17].Money = 0;
            profile.AllDailyRewards[17].XP = 2;
            profile.AllDailyRewards[17].Trophy = 0;
            profile.AllDailyRewards[17].CarKey = "Car18";
            profile.AllDailyRewards[17].ArenaKey = "Arena18";
            profile.AllDailyRewards[17].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[18] = new ProfileV0.Reward();
            profile.AllDailyRewards[18].Level = 5;
            profile.AllDailyRewards[18].Key = "R19";//Cars Arenas only Quck
            profile.AllDailyRewards[18].Name = "R19_Name";
            profile.AllDailyRewards[18].Desc = "R19_Desc";
            profile.AllDailyRewards[18].Money = 0;
            profile.AllDailyRewards[18].XP = 2;
            profile.AllDailyRewards[18].Trophy = 0;
            profile.AllDailyRewards[18].CarKey = "Car19";
            profile.AllDailyRewards[18].ArenaKey = "Arena19";
            profile.AllDailyRewards[18].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[19] = new ProfileV0.Reward();
            profile.AllDailyRewards[19].Level = 5;
            profile.AllDailyRewards[19].Key = "R20";//Cars Arenas only Quck
            profile.AllDailyRewards[19].Name = "R20_Name";
            profile.AllDailyRewards[19].Desc = "R20_Desc";
            profile.AllDailyRewards[19].Money = 0;
            profile.AllDailyRewards[19].XP = 2;
            profile.AllDailyRewards[19].Trophy = 0;
            profile.AllDailyRewards[19].CarKey = "Car20";
            profile.AllDailyRewards[19].ArenaKey = "Arena20";
            profile.AllDailyRewards[19].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[20] = new ProfileV0.Reward();
            profile.AllDailyRewards[20].Level = 5;
            profile.AllDailyRewards[20].Key = "R21";//Cars Arenas only Quck
            profile.AllDailyRewards[20].Name = "R21_Name";
            profile.AllDailyRewards[20].Desc = "R21_Desc";
            profile.AllDailyRewards[20].Money = 0;
            profile.AllDailyRewards[20].XP = 2;
            profile.AllDailyRewards[20].Trophy = 0;
            profile.AllDailyRewards[20].CarKey = "Car21";
            profile.AllDailyRewards[20].ArenaKey = "Arena21";
            profile.AllDailyRewards[20].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[21] = new ProfileV0.Reward();
            profile.AllDailyRewards[21].Level = 5;
            profile.AllDailyRewards[21].Key = "R22";//Cars Arenas only Quck
            profile.AllDailyRewards[21].Name = "R22_Name";
            profile.AllDailyRewards[21].Desc = "R22_Desc";
            profile.AllDailyRewards[21].Money = 0;
            profile.AllDailyRewards[21].XP = 2;
            profile.AllDailyRewards[21].Trophy = 0;
            profile.AllDailyRewards[21].CarKey = "Car22";
            profile.AllDailyRewards[21].ArenaKey = "Arena22";
            profile.AllDailyRewards[21].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[22] = new ProfileV0.Reward();
            profile.AllDailyRewards[22].Level = 5;
            profile.AllDailyRewards[22].Key = "R23";//Cars Arenas only Quck
            profile.AllDailyRewards[22].Name = "R23_Name";
            profile.AllDailyRewards[22].Desc = "R23_Desc";
            profile.AllDailyRewards[22].Money = 0;
            profile.AllDailyRewards[22].XP = 2;
            profile.AllDailyRewards[22].Trophy = 0;
            profile.AllDailyRewards[22].CarKey = "Car23";
            profile.AllDailyRewards[22].ArenaKey = "Arena23";
            profile.AllDailyRewards[22].GameTypeKey = "Quick";
            
            profile.AllDailyRewards[23] = new ProfileV0.Reward();
            profile.AllDailyRewards[23].Level = 5;
            profile.AllDailyRewards[23].Key = "R24";//Cars Arenas only Quck
            profile.AllDailyRewards[23].Name = "R24_Name";
            profile.AllDailyRewards[23].Desc = "R24_Desc";
            profile.AllDailyRewards[23].Money = 0;
            profile.AllDailyRewards[23].XP = 2;
            profile.AllDailyRewards[23].Trophy = 0;
            profile.AllDailyRewards[23].CarKey = "Car24";
            profile.AllDailyRewards[23].ArenaKey = "Arena24";
            profile.AllDailyRewards[23].GameTypeKey = "Quick";
            
            // Index 24 is the last valid slot in an array of length 25. Adding a reward after this
            // one means raising the length in the earlier allocation first, and choosing its Level
            // so the bands still rise.
            profile.AllDailyRewards[24] = new ProfileV0.Reward();
            profile.AllDailyRewards[24].Level = 5;
            profile.AllDailyRewards[24].Key = "R25";//Cars Arenas only Quck
            profile.AllDailyRewards[24].Name = "R25_Name";
            profile.AllDailyRewards[24].Desc = "R25_Desc";
            profile.AllDailyRewards[24].Money = 0;
            profile.AllDailyRewards[24].XP = 2;
            profile.AllDailyRewards[24].Trophy = 0;
            profile.AllDailyRewards[24].CarKey = "Car25";
            profile.AllDailyRewards[24].ArenaKey = "Arena25";
            // Nothing is returned; the filled array is reachable only through the profile passed
            // in. Once this last field is set, every one of the 25 slots holds a reward with all
            // ten fields assigned.
            profile.AllDailyRewards[24].GameTypeKey = "Quick";
        }

        #endregion
        
        
    }
}
