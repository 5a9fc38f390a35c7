/*
 * Draws a developer debug panel over the game, and draws nothing in release builds or when no
 * session is active. Its buttons act on the current GameSession and the sibling GameLogic
 * component. They play the main player's racer win and lose animations, collect cones for either
 * side, finish the game, and change or switch the main player's car. Switch Car and Enable Ai go
 * through helpers that do nothing unless the game has started and not finished.
 */
using UnityEngine;
using PelriVio;

public class GameLogicGUI : MonoBehaviour {
	GameLogic owner;
	
	void Awake() {
		// Requires a GameLogic on the same object, because the animation buttons read and advance
		// its index fields.
		owner = gameObject.GetComponent<GameLogic>();
	}
	
	void OnGUI() {
		if(Manager.Release)
			return;
		
		GameSession gs = GameSessionManager.Current;
		
		if(gs == null)
			return;
		
		GUILayout.BeginArea(new Rect(0, 200, 400, 500));
		
		GUILayout.BeginHorizontal();
		{
			if(GUILayout.Button("playNextWinAnimation")) {
				string selAnim = owner.WinAnimation[owner.CurrentWinAnim];
				gs.MainPlayer.MainCar.prepRacer.PlayTheAnimation(selAnim, gs.GameTimeSpeed);
				// The index advances, then wraps: with three animations, an index of 2 plays the
				// third one and resets to 0 for the next press.
				owner.CurrentWinAnim++;
				if(owner.CurrentWinAnim >= owner.WinAnimation.Length)
					owner.CurrentWinAnim = 0;

                Manager.PlayOneShotSound(gs.driverwin1Clip);
			}
			
			if(GUILayout.Button("playNextLoseAnimation")) {
				string selAnim = owner.LoseAnimation[owner.CurrentLoseAnim];
                gs.MainPlayer.MainCar.prepRacer.PlayTheAnimation(selAnim, gs.GameTimeSpeed);
				owner.CurrentLoseAnim++;
				
				if(owner.CurrentLoseAnim >= owner.LoseAnimation.Length)
					owner.CurrentLoseAnim = 0;

                Manager.PlayOneShotSound(gs.driverlose1Clip);
			}
			
			if(GUILayout.Button("Collect Cone")) {
				gs.CollectCone(gs.MainPlayer.Index, gs.MainPlayer.MainCar.Index );
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		{
			// Offered only when there is a second player, because the target is any player whose
			// name differs from the main player's.
			if(gs.Players.Count > 1 && GUILayout.Button("Collect Cone For enemy")) {
				PlayerData pd = gs.GetPlayerDataNot(gs.MainPlayer.Profile.Name);
				gs.CollectCone(pd.Index, pd.MainCar.Index );
			}

			if(GUILayout.Button("Finish game")) {
                gs.PreFinishGame();
			}
			
			if(gs.MainPlayer != null && gs.MainPlayer.MainCar != null) {
				// The label shows the next car slot in the profile and wraps to 0 after the last
				// one.
				int newcarindex = gs.MainPlayer.MainCar.IndexInProfile + 1;
				if(newcarindex >= gs.MainPlayer.Profile.Cars.Length)
					newcarindex = 0;
				if(GUILayout.Button("Change Car to " + newcarindex)) {
					gs.ChangeCar(gs.MainPlayer.Profile.Name, gs.MainPlayer.MainCar.Index, newcarindex);
				}
			}
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		
		string str = "Enable Ai";
		if(GUILayout.Button(str)) {
			onEnableAiClicked();
		}

        if (GUILayout.Button("Switch Car"))
        {
            onSwitchCarClicked();
        }

		GUILayout.EndHorizontal();
		
		GUILayout.EndArea();
	}

    void onSwitchCarClicked()
    {
        GameSession game = GameSessionManager.Current;
        if (!game.GameStarted || game.GameFinished)
        {
            GuiManager._ShowMessage("game is not runing", 3.0f, Color.red);
            return;
        }

        // Steps through the main player's loaded cars and wraps past the last one back to the
        // first.
        int newcarindex = game.MainPlayer.CurrentCarIndex + 1;
        if (newcarindex >= game.MainPlayer.CarsData.Count)
            newcarindex = 0;
        game.SwitchToCar(game.GetIndexOf(game.MainPlayer.Profile.Name), newcarindex, false);
    }

	void onEnableAiClicked() {
		GameSession game = GameSessionManager.Current;
		if(!game.GameStarted || game.GameFinished) {
			GuiManager._ShowMessage("game is not runing", 3.0f, Color.red);
			return;
		}
		
		AI4EdyVehiclePhysics ai = game.MainPlayer.CarsData[game.MainPlayer.CurrentCarIndex].ai;
		// The value passed on is the opposite of newStatus, which is the car's current applyInput
		// flag, for the same car index.
		bool newStatus = !ai.applyInput;
		game.SwitchToCar(game.GetIndexOf(game.MainPlayer.Profile.Name), game.MainPlayer.CurrentCarIndex, !newStatus);
	}
}
