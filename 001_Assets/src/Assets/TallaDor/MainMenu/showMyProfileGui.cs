/*
 * Clicking swaps whatever the MainMenuView pool holds for a newly created profile_gui prefab.
 */
using UnityEngine;
using System.Collections;

public class showMyProfileGui : MonoBehaviour {

	
	private void OnClick()
	{
		Debug.Log("showMyProfileGui click");
		StartCoroutine(showMyProfile());
	}
	IEnumerator showMyProfile () {

		Manager.Instance.ClearPool("MainMenuView");

		CreatePrefabCommand.Do(
			new string[] {"profile_gui"},
			AddToPoolProperty.AddType.ReplaceAll,
			"MainMenuView"
		);

		// Everything runs before this yield, so the coroutine simply ends on the next frame.
		yield return null;
	}
}
