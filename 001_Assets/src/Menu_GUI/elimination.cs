/*
 * Counts down whole seconds of game time on the in-game alarm label, flashing and beeping it each
 * second, and hides the label when the count ends or the component is disabled. It starts disabled
 * and runs only once something enables it.
 */
using UnityEngine;
using PelriVio;

public class Elimination : MonoBehaviour {

	private float elapsed = 0;
	public int currentTime = 10;

	void Awake(){
	}
	
	// Use this for initialization
	void Start () {
		enabled = false;
	}
	
	void OnEnable(){
	}
	
	void OnDisable(){
		GameSession game = GameSessionManager.Current;
		
		if(game != null && game.inGameGui != null)
		{
			game.inGameGui.alarmLabel.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		GameSession game = GameSessionManager.Current;
		float GameTimeSpeed = game.GameTimeSpeed;
		
		elapsed = elapsed + Time.deltaTime * GameTimeSpeed;
		// Starting from 10 the label shows 9 down to 1; the tenth tick disables the component,
		// which hides the label, without showing 0.
		if (elapsed > 1.0f)
		{	
			elapsed = 0;
			currentTime--;
					
			if (currentTime <= 0) 
			{
				enabled = false;
				return;
			}
					
			if(game.inGameGui.alarmLabel.gameObject.activeSelf != true)
				game.inGameGui.alarmLabel.gameObject.SetActive(true);
			
			game.inGameGui.alarmLabel.animation.Stop();	
			game.inGameGui.alarmLabel.animation.Play();		
			game.inGameGui.alarmLabel.audio.Stop();
			game.inGameGui.alarmLabel.audio.Play();
			game.inGameGui.alarmLabel.text = currentTime.ToString();
		}
	}
}
