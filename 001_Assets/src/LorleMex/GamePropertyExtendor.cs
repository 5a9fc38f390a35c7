/*
 * Extension methods turn a GamePropertyV0's logic, cone count, time and scene name into resource
 * paths and player-facing text. The paths are icons and loading banners; the text is descriptions
 * and goals. Each method is a lookup on the property's fields with a fallback for unmatched
 * values: the Tyreglow icon, "unknown" text or the generic loading banner. Goal strings wrap
 * numbers in _s and s_ markers and bracketed colour tags for the display layer. GetGoalText has
 * two overloads: one scales the targets down for one- and two-star goals, the other always states
 * the three-star target.
 */
using LorleMex;
using UnityEngine;

namespace LorleMex
{
    public static class GamePropertyExtendor
    {
        /// <summary>
        /// Returns resource paths under InGame_gui. Any GameLogic value without its own case,
        /// RaceToCone aside, gets the Tyreglow icon.
        /// </summary>
        public static string GetLogicIcon(this GamePropertyV0 property)
        {
            GameLogic logic = property.Logic;

            switch (logic)
            {
                case GameLogic.AssignmentCone://assignmentCone
                    return "InGame_gui/";
                   
                case GameLogic.Bonus://bonus
                    return "InGame_gui/bonus_icon";
                 
                case GameLogic.CatchMeIfYouCan://catchMeIfYouCan
                    return "InGame_gui/";
                 
                case GameLogic.ConeTime:// coneTime 
                    return "InGame_gui/conetime_icon";
                case GameLogic.DragRace://dragRace
                    return "InGame_gui/drag_icon";
                 
                case GameLogic.Elimination://elimination
                    return "InGame_gui/elimination_icon";
                 
                case GameLogic.FearFactor://fearFactor
                    return "InGame_gui/fear_icon";
                 
                case GameLogic.FirstXCones://firstXCones
                    return "InGame_gui/xcone_icon";
                 
                case GameLogic.Follow://follow
                    return "InGame_gui/";
                  
                case GameLogic.GuardedCones://guardedCones
                    return "InGame_gui/protectcone_icon";
                   
                case GameLogic.RaceToCone://raceToCone
                    return "InGame_gui/";

                case GameLogic.TimeBased://timeBased
                    return "InGame_gui/timer";
                 
                default:
                    return "InGame_gui/Tyreglow";
                   
            }
        }

        /// <summary>
        /// Only FirstXCones and TimeBased insert a number, the cone count and the time
        /// respectively. RaceToCone and any other value without a case return "unknown".
        /// </summary>
        public static string GetLogicDescription(this GamePropertyV0 property)
        {
            GameLogic logic = property.Logic;
            int cones = property.ConeNumber;
            int time = property.Time;

            switch (logic)
            {
                case GameLogic.AssignmentCone://assignmentCone
                    return ("AssignmentCone");
                case GameLogic.Bonus://bonus
                    return ("Bonus");
                case GameLogic.CatchMeIfYouCan://catchMeIfYouCan
                    return ("Catch me if you can");
                case GameLogic.ConeTime:// coneTime 
                    return ("Collect as many cone as you can, before the time finish");
                case GameLogic.DragRace://dragRace
                    return ("Drag Race");
                case GameLogic.Elimination://elimination
                    return ("Last car standing wins");
                case GameLogic.FearFactor://fearFactor
                    return ("Fear Factor");
                case GameLogic.FirstXCones://firstXCones
                    return ("Be the first car to collect _s" + cones + "s_ cones");
                case GameLogic.Follow://follow
                    return ("Follow");
                case GameLogic.GuardedCones://guardedCones
                    return ("Guarded cones");

                case GameLogic.TimeBased://timeBased
                    return ("Collect as many cones in _s " + time + " s_ sec");
                default: return "unknown";
            }
        }

        /// <summary>
        /// Builds the goal line for one star level: 1, 2 or 3.
        /// </summary>
        public static string GetGoalText(this GamePropertyV0 property, int star)
        {
            // Boss games ignore the logic. Star 3 gets the defeat text, and every other level gets
            // a single space rather than an empty string.
            if (property.IsBossGame())
            {
                if (star == 3)
                    return ("Defeat the boss");
                else
                    return " ";
            }
            
            GameLogic logic = property.Logic;
            int cones = property.ConeNumber;
            int time = property.Time;
            string bossFightSuffix = string.Empty;

            // Lower star levels need fewer cones: star 2 uses (cones+1)*0.7 and star 1 uses
            // (cones+1)*0.4, truncated by the int cast. With cones = 10 that is 11*0.7 = 7.7 → 7
            // and 11*0.4 = 4.4 → 4. Star 3, or any other value, keeps 10.
            int StarConeNumber = cones;

            if (star == 2)
                StarConeNumber = (int)((cones + 1) * 0.7);
            else if (star == 1)
                StarConeNumber = (int)((cones + 1) * 0.4);

            // Lower star levels allow more time: star 2 adds 15% and star 1 adds 30%, both
            // truncated. With time = 60, star 2 gives 60 + 9 = 69 and star 1 gives 60 + 18 = 78.
            int StarTime = time;

            if (star == 2)
                StarTime = (int)(time + time * 0.5 * 0.3);
            else if (star == 1)
                StarTime = (int)(time + time * 0.5 * 0.6);

            // bossFightSuffix stays string.Empty, so the cases that prepend it read the same as
            // those without. DragRace always shows the raw cones value whatever the star level.
            // FirstXCones is the only case that uses StarTime.
            switch (logic)
            {
                case GameLogic.AssignmentCone://assignmentCone
                    return ("AssignmentCone");
                case GameLogic.Bonus://bonus
                    return ("collect _s [ff0000]" + StarConeNumber + "[ffffff]s_");
                case GameLogic.CatchMeIfYouCan://catchMeIfYouCan
                    return string.Empty;
                case GameLogic.ConeTime:// coneTime 
                    return ("collect _s [ff0000]" + StarConeNumber + "[ffffff]s_");
                case GameLogic.DragRace://dragRace
                    return ("be first and keep distance between you and behand more than [ff0000]" + cones + "[ffffff]");
                case GameLogic.Elimination://elimination
                    return (bossFightSuffix + "collect _s [ff0000]" + StarConeNumber + "[ffffff]s_");
                case GameLogic.FearFactor://fearFactor
                    return ("scare too much to get 3 stars");
                case GameLogic.FirstXCones://firstXCones
                    return (bossFightSuffix + "before _s " + StarTime + " s_ Sec");
                case GameLogic.Follow://follow
                    return "unknown";
                case GameLogic.GuardedCones://guardedCones
                    return ("collect _s [ff0000]" + StarConeNumber + "[ffffff]s_");
                case GameLogic.TimeBased://timeBased
                    return bossFightSuffix + "Collect _s " + StarConeNumber + "s_";
                default: return "unknown";

            }
        }

        /// <summary>
        /// Three-star goal text built from the raw ConeNumber and Time. It has no per-star scaling
        /// and no boss-game branch.
        /// </summary>
        public static string GetGoalText(this GamePropertyV0 property)
        {
            GameLogic logic = property.Logic;
            int cones = property.ConeNumber;
            int time = property.Time;

            switch (logic)
            {
                case GameLogic.AssignmentCone://assignmentCone
                    return ("AssignmentCone");
                case GameLogic.Bonus://bonus
                    return ("Collect [ff0000]" + cones + "[ffffff] poles to get 3 stars");
                case GameLogic.CatchMeIfYouCan://catchMeIfYouCan
                    return string.Empty;
                case GameLogic.ConeTime:// coneTime 
                    return ("collect _s [ff0000]" + cones + "[ffffff] s_cones to get 3 stars");
                case GameLogic.DragRace://dragRace
                    return ("Be first and keep distance between you and behind more than [ff0000]" + cones + "[ffffff] to get 3 stars");
                case GameLogic.Elimination://elimination
                    return ("Last car standing wins. Collect _s [ff0000]" + cones + "[ffffff] s_ to get 3 stars");
                case GameLogic.FearFactor://fearFactor
                    return ("scare too much to get 3 stars");
                case GameLogic.FirstXCones://firstXCones
                    return ("Be the first car to collect _s " + cones + " s_ cones. Collect it in _s [ff0000]" + time + " s_ sec _s [ffffff] s_ to get 3 stars");
                case GameLogic.Follow://follow
                    return "unknown";
                case GameLogic.GuardedCones://guardedCones
                    return ("collect [ff0000]" + cones + "[ffffff] cones to get 3 stars");
                case GameLogic.TimeBased://timeBased
                    // TimeBased and FirstXCones are the only cases showing both the time and the
                    // cone count. RaceToCone falls through to "unknown".
                    return ("Collect as many cones in _s [ff0000]" + time + "[ffffff]. s_Collect_s [ff0000]" + cones + "[ffffff] s_cones to get 3 stars");
                default: return "unknown";

            }
        }

        /// <summary>
        /// Maps a scene name to a loading-screen banner path. Four scenes use shortened lowercase
        /// banner names, and the rest use a path equal to the scene name. Empty, null and unknown
        /// names all yield the generic loading banner, since a null string matches no case and
        /// lands in default.
        /// </summary>
        public static string GetHoodBanner(this GamePropertyV0 property)
        {
            string scene = property.Scene;
            switch (scene)
            {
                case ("AirportDrifting"): return "loading_screen/airport_banner";
                case ("AtlantisDrifting"): return "loading_screen/atlantis_banner";
                case ("DubaiMall"): return "loading_screen/dubaimall_banner";
                case ("SkyDiveDrifting1"): return "loading_screen/skydive_banner";

                case ("AtlantisDrifting_backyard_1"): return "loading_screen/AtlantisDrifting_backyard_1";
                case ("AtlantisDrifting_backyard_2"): return "loading_screen/AtlantisDrifting_backyard_2";
                case ("SkyDiveDrifting"): return "loading_screen/SkyDiveDrifting";
                case ("JLT_1"): return "loading_screen/JLT_1";
                case ("JLT_2"): return "loading_screen/JLT_2";
                case ("JBRDrifting"): return "loading_screen/JBRDrifting";
                case ("JBRDrifting_backyard_1"): return "loading_screen/JBRDrifting_backyard_1";
                case ("SkiDubaiDrifting"): return "loading_screen/SkiDubaiDrifting";
                case ("MOE_backyard_1"): return "loading_screen/MOE_backyard_1";
                case ("MOE_backyard_2"): return "loading_screen/MOE_backyard_2";
                case ("MOE_backyard_3"): return "loading_screen/MOE_backyard_3";
                case ("AlMeydanDrifting"): return "loading_screen/AlMeydanDrifting";
                case ("DubaiMall_backyard"): return "loading_screen/DubaiMall_backyard";
                case ("DubaiMall_backyard_2"): return "loading_screen/DubaiMall_backyard_2";
                case ("DubaiMall_backyard_3"): return "loading_screen/DubaiMall_backyard_3";
                case ("WTC_Day"): return "loading_screen/WTC_Day";
                case ("WTC_Night"): return "loading_screen/WTC_Night";
                case ("DryDock"): return "loading_screen/DryDock";
                case ("DryDock_backyard_1"): return "loading_screen/DryDock_backyard_1";
                case ("AirportDrifting_backyard_1"): return "loading_screen/AirportDrifting_backyard_1";

                case (""): return "loading_screen/loading_banner";
                default: return "loading_screen/loading_banner";
            }
        }
    }
}
