/*
 * A command holding a key, a value and a target profile. Clone puts a copy on a new GameObject
 * under CommandsRoot, creating the root if needed, and copies base state first, then all four
 * fields including oldValue.
 */
using UnityEngine;

public class SetPlayerPrefCommand : Command
{
	public string key;
	public string val;
	public string toProfile=string.Empty;
	
	private string oldValue;
	
	public override void Do ()
	{
		Debug.LogError("fix this");
	}
	
	public override void UnDo ()
	{
		Debug.LogError("fix this");
	}


	public override Command Clone ()
	{
		CommandsRoot root = FindObjectOfType (typeof(CommandsRoot)) as CommandsRoot;
		if (root == null)
		{
			GameObject go = new GameObject ();
			go.name = "commandsRoot";
			root = go.AddComponent <CommandsRoot> ();
		}		
		
		GameObject newCommand = new GameObject ();
		newCommand.name = "commandClone";
		newCommand.transform.parent = root.transform;
		SetPlayerPrefCommand c = newCommand.AddComponent <SetPlayerPrefCommand> ();
		c.CloneBaseFrom (this);
		c.key = key;
		c.val = val;
		c.toProfile = toProfile;
		c.oldValue = oldValue;
		return c; 
	}
}
