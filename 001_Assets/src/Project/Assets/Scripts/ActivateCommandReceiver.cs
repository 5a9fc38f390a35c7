using UnityEngine;

/// <summary>
/// Attach this script as a parent to a game object to enable it to react on ActivateCommand.
/// To do so, add a method to the script like below:
/// 
/// void OnActivateCommand(bool state)
/// {
///     if (state)
///     {
///         // Do your on action
///     }
///     else
///     {
///         // Do your off action
///     }
/// }
/// 
/// </summary>
public class ActivateCommandReceiver : MonoBehaviour {
	void OnActivateCommand(bool state)
	{
	}
}
