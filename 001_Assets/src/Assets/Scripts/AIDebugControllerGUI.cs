/*
 * Draws an on-screen debug panel with IMGUI that edits the AI tuning values on `FollowCone` and on
 * each car instance, every frame. It reads and writes the sibling `AIDebugController`'s `showGUI`
 * and per-car `carSetting` flags, so that component must sit on the same GameObject. Static
 * `FollowCone` fields apply to all cars, while the per-car rows write straight into each
 * `FollowCone` instance.
 */
using UnityEngine;
 public class AIDebugControllerGUI : MonoBehaviour
 {

     AIDebugController owner;
    void Awake()
     {
         // Fetched once here; `OnGUI` dereferences `owner` without a null check, so the sibling
         // component must exist before the first GUI pass.
         owner = gameObject.GetComponent<AIDebugController>();
     }
      /// <summary>
      /// Draws a label plus a 0–100 slider and writes the result back through `ref`; the label
      /// rounds to a whole number, so 42.7 shows as "43".
      /// </summary>
      void GUISlider(string sName, ref float sValue)
     {
         GUILayout.Label(string.Format("{0} : {1}", sName , sValue.ToString("0")),GUILayout.Width(150));
         sValue = GUILayout.HorizontalSlider(sValue, 0f, 100f,GUILayout.Width(200));
     }
     void OnGUI()
     {
          // Empty 350-pixel-high label that pushes the panel down the screen.
          GUILayout.Label(string.Empty, GUILayout.Height(350));
          
         GUILayout.BeginHorizontal(GUI.skin.box);
         // Appending `string.Empty` turns the arrow char into a string; the arrow shows whether
         // the panel is expanded.
         if (GUILayout.Button((owner.showGUI ? '▲' : '▼') + string.Empty, GUILayout.Width(50)))
         {
             owner.showGUI = !owner.showGUI;
         }
         // The TOP button appears only while a debug camera exists, and it toggles that camera's
         // enabled state.
         if(AIDebugController.debugCamera && GUILayout.Button("TOP", GUILayout.Width(50)))
         {
             AIDebugController.debugCamera.camera.enabled = !AIDebugController.debugCamera.camera.enabled;
         }
         GUILayout.EndHorizontal();
        
         // When collapsed, only the header row above is drawn.
         if(!owner.showGUI)
             return;
         
         GUILayout.BeginVertical(GUI.skin.box);
         FollowCone.TakeNextSnape = GUILayout.Toggle(FollowCone.TakeNextSnape, "Take Next Snape");
  
         GUILayout.BeginHorizontal(GUI.skin.box);
         GUILayout.Label("Max Cone Dist Attack = " + FollowCone.maxConeAttackDist.ToString("0.0"), GUILayout.Width(200));
         FollowCone.maxConeAttackDist = GUILayout.HorizontalSlider(FollowCone.maxConeAttackDist, 10f, 200f, GUILayout.Width(200));
         GUILayout.EndHorizontal();
         
         GUILayout.BeginHorizontal(GUI.skin.box);
         GUILayout.Label("Player Spawn Magnite Power = " + FollowCone.playerSpawnMagnitePower.ToString("0.0"), GUILayout.Width(200));
         FollowCone.playerSpawnMagnitePower = GUILayout.HorizontalSlider(FollowCone.playerSpawnMagnitePower, -100f, 100f, GUILayout.Width(200));
         GUILayout.EndHorizontal();
         
         // `owner.carSetting` is indexed with the same `i`, so it must hold at least as many
         // entries as `allInstances`.
         for (int i = 0; i < FollowCone.allInstances.Count; i++)
         {
             // Null or destroyed entries are skipped, but their index slot in `carSetting` is
             // kept.
             if(FollowCone.allInstances[i])
             {
                 CarOwner co = FollowCone.allInstances[i].GetComponent<CarOwner>();
                 // With no player data, the name part is empty and the upgrades row below is
                 // skipped.
                 PelriVio.PlayerData pd = GameSessionManager.Current.GetPlayerData(co.UserId);
                 string nameToDisplay = (pd != null ? pd.Profile.NickName : string.Empty)+"/"+co.CarModelName;
                 
                 Booster boosterTmp = co.GetComponent<Booster>();
                 
                 // The car whose GameObject is the first car in `carMain` is labelled "You".
                 if(GUILayout.Button((owner.carSetting[i] ? '▲' : '▼') + (owner.carMain.Cars[0].gameObject != FollowCone.allInstances[i].gameObject? nameToDisplay : "You"), GUILayout.Width(200)))
                 {
                     owner.carSetting[i] = !owner.carSetting[i];
                 }
                 
                 if(owner.carSetting[i])
                 {
                     if(pd != null)
                     {
                         GUILayout.BeginHorizontal(GUI.skin.box);
                         string upgradesText = "Engine: " + pd.MainCar.car.PrimaryEngine.ToString()
                         + ", Exhaust: " + pd.MainCar.car.PrimaryExhaust.ToString()
                         + ", Transmission: " + pd.MainCar.car.PrimaryTransmission.ToString()
                         + ", Wheel: " + pd.MainCar.car.PrimaryWheel.ToString()
                         + ", Nos: " + pd.MainCar.car.PrimaryNos.ToString()
                         + ", Brake: " + pd.MainCar.car.PrimaryBrake.ToString();
                         
                         GUILayout.Label("Upgrades: " + upgradesText, GUILayout.Width(1000));
                         GUILayout.EndHorizontal();
                     }
                     GUILayout.BeginHorizontal(GUI.skin.box);
                     GUILayout.Label("ProtectTheCone", GUILayout.Width(95));
                     FollowCone.allInstances[i].ToProtectTheCone = GUILayout.Toggle(FollowCone.allInstances[i].ToProtectTheCone, string.Empty, GUILayout.Width(20));
                     GUILayout.Label("Team", GUILayout.Width(35));
                     // Team id is split into two checkboxes: the first is bit 0 and the second
                     // means id ≥ 2. For example, 3 shows both ticked, and 2 shows only the
                     // second; recombining yields 0–3.
                     int tmpT = GUILayout.Toggle((FollowCone.allInstances[i].teamId%2)!=0, string.Empty, GUILayout.Width(20)) ? 1 : 0;
                     tmpT += GUILayout.Toggle((FollowCone.allInstances[i].teamId>=2), string.Empty, GUILayout.Width(20)) ? 2 : 0;
                     FollowCone.allInstances[i].teamId = tmpT;
                     
                     if(FollowCone.allInstances[i].a4evp != null)
                     {
                         GUISlider("AI", ref FollowCone.allInstances[i].a4evp.AI.driverAccuracy);
                         GUISlider("Visible", ref FollowCone.allInstances[i].maxConeDist);
                         // Dragging "Visible" exactly to the slider's maximum of 100 turns it into
                         // 10000.
                         if(FollowCone.allInstances[i].maxConeDist == 100.0f)
                         {
                             FollowCone.allInstances[i].maxConeDist = 10000.0f;
                         }
                         GUISlider("Attack", ref FollowCone.allInstances[i].AttackEnemyMinDist);
                         GUILayout.EndHorizontal();
                         
                         GUILayout.BeginHorizontal(GUI.skin.box);
                         GUISlider("Team Chance", ref FollowCone.allInstances[i].TeamMateChance);
                         GUISlider("AI Speed", ref FollowCone.allInstances[i].AISpeed);
                         GUISlider("Enemy Chance", ref FollowCone.allInstances[i].EnemyChance);
                         GUILayout.EndHorizontal();
                         
                         GUILayout.BeginHorizontal(GUI.skin.box);
                         GUISlider("Shifting ", ref FollowCone.allInstances[i].DragShiftAccurecy);
                         GUISlider("Launch ", ref FollowCone.allInstances[i].DragLaunch);
                         // The `Booster` fetched earlier is used only for this readout.
                         GUILayout.Label("boost Count " + boosterTmp.debugBoostCount + "/" + boosterTmp.debugTotalBoostCount + " boosting " + boosterTmp.debugBoosting);
                     }
                     
                     GUILayout.EndHorizontal();
                 }
                 
             }
         }
         GUILayout.EndVertical();
     }
 }
