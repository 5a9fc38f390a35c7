/*
 * Shows a two-button message dialog with an optional extra line and a character picture. Show adds
 * a LoadMenuCommand to the sender that loads the "messageTowButtons" prefab additively. If the
 * loader created an object, the picture and its caption are set on its messageTowButtons
 * component, and OnDone then fills every message_button_element in the scene. Each button pops the
 * manager's last command, sends its configured method name to the sender with no argument and
 * undoes the dialog.
 */
using UnityEngine;

public class ShowMessageTwoButtonsCommand : Command
{
	public	string				message;
	public	string				extra;
	public	string				button1Txt = string.Empty;
	public	string				button2Txt = string.Empty;
	public	string				button1Command = string.Empty;
	public	string				button2Command = string.Empty;
	
	public	GameObject			sender;
	/// <summary>
	/// Default picture path. An empty string hides Guy elements in OnDone.
	/// </summary>
	public	string				guyImage = "Generic/dialogues/character_01";

	private	LoadMenuCommand		c;
	
	private void _show()
	{	
		Start();
		
		c = sender.AddComponent <LoadMenuCommand> ();
		c.enableOnPress = false;
		c.Start ();
		
		c.addToStack = false;
		c.menuScene = "messageTowButtons";
		c.loadAdditive = true;
		c.additiveDestroy = new string [1];
		c.additiveDestroy[0] = "messageTowButtons";
		c.disableOldCameras = false;

		c.loadType = LoadMenuCommand.LoadType.Prefab;
		
		c.Do ();

		base.Do ();

		// The picture and caption are set only when the loader reports a created object. The
		// caption is looked up from the same path through GuiManager.getImageLabel.
		if (c.created)
		{
			messageTowButtons mtb = c.created.GetComponent <messageTowButtons> ();
			
			mtb.image.File=guyImage;
			mtb.imageLabel.TextKey=GuiManager.getImageLabel (guyImage);
		}
		
		OnDone ();
	}
	
	public void Show ()
	{
		_show ();
	}
	
	public override void Do ()
	{
		base.Do ();
	}
	
	
	
	public override void OnDone ()
	{
		// Unlike the input dialog, this variant runs the base OnDone before filling the elements.
		base.OnDone ();
		
		message_button_element[] temp = FindObjectsOfType (typeof(message_button_element)) as message_button_element[];
		
		for (int inx = 0; inx < temp.Length; inx++)
		{
			// Every element receives the sender; elements of any other type are otherwise left
			// unchanged.
			temp [inx].sender = sender;
			
			if (temp [inx].type == message_button_element.ElementType.Text)
			{
				temp [inx].GetComponent <UILabelDynamic> ().TextKey = message;
			}
			else
			if (temp [inx].type == message_button_element.ElementType.Extra)
			{
				temp [inx].GetComponent <UILabelDynamic> ().TextKey = extra;
			}
			else
			if (temp [inx].type == message_button_element.ElementType.Button1)
			{
				temp [inx].Text = button1Txt;
				temp [inx].command = "OnButton1";
			}
			else
			if (temp [inx].type == message_button_element.ElementType.Guy)
			{
				if (guyImage.Length > 0)
				{
					// The picture is applied again here, so it also shows on elements found after
					// a level reload.
					temp [inx].GetComponent<UITextureDynamic>().File = guyImage;
				}
				else
				{
					temp [inx].gameObject.SetActive (false);
				}
			}
			else
			if (temp [inx].type == message_button_element.ElementType.Button2)
			{
				temp [inx].Text = button2Txt;
				temp [inx].command = "OnButton2";
			}
		}
		
	}


	public override void UnDo ()
	{
		// The loader is undone before the base command, and both components are destroyed
		// afterwards. c is null unless Show has run.
		c.UnDo ();

		base.UnDo ();
		Destroy (c);
		Destroy (this);
	}

	public override Command Clone ()
	{
		//CreatePrefab is not multiple loaded :-(, so return the original
		if (c.loadAdditive)
		{
			// After Show the loader is always additive, so this returns the same instance.
			return this;
		}
		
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
		ShowMessageTwoButtonsCommand clone = newCommand.AddComponent <ShowMessageTwoButtonsCommand> ();
		
		clone.CloneBaseFrom (this);
		
		clone.message = message;
		clone.extra = extra;
		
		clone.button1Txt = button1Txt;
		clone.button2Txt = button2Txt;
		
		clone.button1Command = button1Command;
		clone.button2Command = button2Command;
		
		// The copy receives its own cloned loader rather than sharing the original's.
		clone.c = (LoadMenuCommand)this.c.Clone ();
		
		return clone;
	}
	
	public override void _OnLevelWasLoaded ()
	{
		// After a level load, this refills the dialog in the Do state or finishes the undo in the
		// UnDo state.
		if (state == CommandState.Do)
		{
			OnDone ();
		}
		else if (state == CommandState.UnDo)
		{
			OnUndoDone ();	
		}
	}
	
	
	private void _onButton1 ()
	{
		// The message is sent without an argument; an empty command name skips it, but the dialog
		// is still undone.
		if (button1Command != string.Empty)
			sender.SendMessage (button1Command);
		
		UnDo ();
	}
	
	public void OnButton1 ()
	{
		// Pops the manager's last command before sending and undoing.
		manager.PopLastCommand ();
		_onButton1 ();
	}
	
	
	
	private void _onButton2 ()
	{
		if (button2Command != string.Empty)
			sender.SendMessage (button2Command);
		
		UnDo ();
	}
	
	public void OnButton2 ()
	{
		manager.PopLastCommand ();
		_onButton2 ();
	}
}
