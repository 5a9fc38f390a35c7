/*
 * Press handler that connects through the NetworkSystem. With no currentHost it sends DeActivate
 * to its own object. Otherwise it moves the lobby to "DoConnect" and opens players_scene with
 * CreatePrefabCommand.Do using ReplaceLast. FixedUpdate turns the collider on only while
 * gamesCount is non-zero.
 */
using UnityEngine;

public class ButtonMultiplayerDoConnect : MonoBehaviour {
	private NetworkSystem lobby;
	public string players_scene = "multiplayer_players";
	// Use this for initialization
	void Start()
	{
		Debug.LogError( "prepare to delete. should i keep this "  );
		enabled = false;
	}

	void FixedUpdate()
	{
		// lobby is assigned in OnPress, so this reads the instance found by the last press.
		if (lobby.gamesCount == 0)
		{
			collider.enabled = false;
		}
		else
		{
			collider.enabled = true;
		}
	}

	void OnPress(bool isPressed)
	{

		if (isPressed)
		{
			lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
			if (lobby)
			{
				if (lobby.currentHost == null)
				{
					gameObject.SendMessage("DeActivate");

					return;
				}

				lobby.NextState("DoConnect");
				CreatePrefabCommand.Do(new string[] {players_scene}, AddToPoolProperty.AddType.ReplaceLast, "MainMenuView", string.Empty);
			}
		}
	}
}
