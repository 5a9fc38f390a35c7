/*
 * Shows a colored message for a set time through the scene's GuiManager without adding itself to
 * the command stack, and clones itself onto a new GameObject under a shared commands root.
 */
using UnityEngine;

public class ShowMessageCommand : Command
{
	public	string	message;
	public	Color	color;
	public	float	time;
	
	public override void Do ()
	{
		addToStack=false;
		base.Do ();
		
		GuiManager guiManager = FindObjectOfType (typeof(GuiManager)) as GuiManager;
		
		// With no GuiManager in the scene, the message is silently skipped.
		if (guiManager)
		{
			guiManager.ShowMessage (message, time, color);
		}
	}
	
	public override void UnDo()
	{
		base.UnDo ();
	}


	public override Command Clone ()
	{
		CommandsRoot root = FindObjectOfType (typeof(CommandsRoot)) as CommandsRoot;
		// The root is created once when missing, so later clones reuse it.
		if (root == null)
		{
			GameObject go = new GameObject ();
			go.name = "commandsRoot";
			root = go.AddComponent <CommandsRoot> ();
		}
		
		
		GameObject newCommand = new GameObject ();
		newCommand.name = "commandClone";
		newCommand.transform.parent = root.transform;
		ShowMessageCommand c = newCommand.AddComponent <ShowMessageCommand> ();
		
		// Base command state is copied first, then the message fields.
		c.CloneBaseFrom (this);
		c.message = message;
		c.color = color;
		c.time = time;
		
		return c; 
	}
}
