/*
 * A command that, when done, finds a scene object by name and calls SendMessage on it, with a
 * string argument only when one is set. Both Clone and Create put the new command on a fresh
 * "commandClone" object under a shared CommandsRoot, which is created if none exists.
 */
using UnityEngine;

public class SendMessageCommand : Command
{
	[SerializeField]
	private string objectName;
	[SerializeField]
	private	string function;
	[SerializeField]
	private	string parameter;
	
	public string ObjectName
	{ 
		get {
			return objectName;
		}
		set {
			objectName = value;
		}
	}
	
	public string Function
	{ 
		get {
			return function;
		}
		set {
			function = value;
		}
	}
	
	public string Parameter
	{ 
		get {
			return parameter;
		}
		set {
			parameter = value;
		}
	}

	public override void Do ()
	{
		// addToStack is cleared before base.Do runs, so the base sees it as false.
		addToStack=false;
		base.Do();
		
		// If no object has that name, nothing is sent.
		GameObject go = GameObject.Find(objectName);
		if (go)
		{
			// A null or empty parameter sends the message with no argument; otherwise the string
			// is passed.
			if (string.IsNullOrEmpty(parameter))
			{
				go.SendMessage(function);
			}
			else
			{
				go.SendMessage(function,parameter);
			}
		}	
	}
	
	public override void UnDo ()
	{
		base.UnDo ();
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
		SendMessageCommand c = newCommand.AddComponent <SendMessageCommand> ();
		c.objectName = objectName;
		c.function = function;
		c.parameter = parameter;
		
		c.addToHistory = false;
		
		// Base state is copied after the own fields and the history flag are set.
		c.CloneBaseFrom (this);
		
		return c; 
	}
	
	/// <summary>
	/// Builds a new command from arguments instead of copying one. Unlike Clone, it copies no base
	/// state, and the default empty parameter makes Do send no argument.
	/// </summary>
	public static SendMessageCommand Create (string objectName,string message, string parameter="")
	{
		CommandsRoot root = FindObjectOfType (typeof(CommandsRoot)) as CommandsRoot;
		if (root == null)
		{
			root = (new GameObject {name = "commandsRoot"}).AddComponent <CommandsRoot> ();
		}
		
		GameObject newCommand = new GameObject ();
		newCommand.name = "commandClone";
		newCommand.transform.parent = root.transform;
		SendMessageCommand c = newCommand.AddComponent <SendMessageCommand> ();
		c.ObjectName = objectName;
		c.Function = message;
		c.parameter = parameter;
		
		return c;
	}
}
