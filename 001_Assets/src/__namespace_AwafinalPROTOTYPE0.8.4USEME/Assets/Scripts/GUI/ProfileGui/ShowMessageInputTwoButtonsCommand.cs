/*
 * A command that shows a message dialog with an input field and two buttons. Show adds a
 * LoadMenuCommand to the sender, which loads the "messageInputTwoButtons" prefab additively.
 * OnDone then finds every message_button_element in the scene, fills the text, input and button
 * labels, and binds the buttons to OnButton1 or OnButton2. A button press pops the manager's last
 * command, reads the input field and sends the configured method name to the sender with that
 * text. It then undoes and destroys the loader and this command.
 */
using UnityEngine;

public class ShowMessageInputTwoButtonsCommand : Command
{
	public string message;
	public string button1Txt = string.Empty;
	public string button2Txt = string.Empty;
	public string button1Command = string.Empty;
	public string button2Command = string.Empty;
	public string inputText = string.Empty;
	
	public GameObject sender;

	

	private LoadMenuCommand c;
	
	private void _show()
	{	
		// Start is invoked directly here rather than waiting for Unity to call it.
		Start();
		
		// The loader is a component on the sender. Its Start runs before it is configured, and
		// enableOnPress is turned off.
		c = sender.AddComponent <LoadMenuCommand> ();
		c.enableOnPress = false;
		c.Start ();
		
		c.addToStack = false;
		c.menuScene = "messageInputTwoButtons";
		c.loadAdditive = true;
		c.additiveDestroy = new string [1];
		c.additiveDestroy[0] = "messageInputTwoButtons";
		c.disableOldCameras = false;

		c.loadType = LoadMenuCommand.LoadType.Prefab;
		
		c.Do ();

		base.Do ();
		// Fills the dialog right away. _OnLevelWasLoaded also calls OnDone while in the Do state,
		// so the filling is repeated after a level load.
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
		message_button_element[] temp = FindObjectsOfType (typeof(message_button_element)) as message_button_element[];
		
		for (int inx = 0; inx < temp.Length; inx++)
		{
			// Every element receives the sender before it is filled by type. Elements of any other
			// type get only the sender.
			temp [inx].sender = sender;
			
			if (temp [inx].type == message_button_element.ElementType.Text)
			{
				temp [inx].GetComponent <UILabelDynamic> ().TextKey = message;
			}
			else
			if (temp [inx].type == message_button_element.ElementType.Button1)
			{
				temp [inx].Text = button1Txt;
				// Elements call back into this command by method name. The configured
				// button1Command is used only later, in _onButton1.
				temp [inx].command = "OnButton1";
			}
			else
			if (temp [inx].type == message_button_element.ElementType.Button2)
			{
				temp [inx].Text = button2Txt;
				temp [inx].command = "OnButton2";
			}
			else
			if (temp [inx].type == message_button_element.ElementType.InputField)
			{
				temp [inx].Text = inputText;
			}
			else
			if (temp [inx].type == message_button_element.ElementType.Extra)
			{
				// Extra elements are hidden when data is exactly empty; otherwise they show data.
				if (data == string.Empty)
				{
					temp [inx].gameObject.SetActive (false);
				}
				else
				{
					temp [inx].Text = data;
				}
			}
		}
	}

	public override void UnDo ()
	{
		// c is set only in _show, so UnDo and Clone require Show to have run first.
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
			// After Show the loader is always additive, so a shown command returns itself and does
			// not produce a copy.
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
		ShowMessageInputTwoButtonsCommand clone = newCommand.AddComponent <ShowMessageInputTwoButtonsCommand> ();
		
		clone.CloneBaseFrom (this);
		
		clone.message = message;
		
		clone.button1Txt = button1Txt;
		clone.button2Txt = button2Txt;
		
		clone.button1Command = button1Command;
		clone.button2Command = button2Command;
		
		clone.inputText = inputText;
		
		// The copy gets its own cloned loader instead of sharing the original's.
		clone.c = (LoadMenuCommand)this.c.Clone ();
		
		return clone;
	}


	
	public override void _OnLevelWasLoaded ()
	{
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
		message_button_element[] temp = FindObjectsOfType (typeof (message_button_element)) as message_button_element[];
		
		for (int inx = 0; inx < temp.Length; inx++)
		{
			if (temp [inx].type == message_button_element.ElementType.InputField)
			{
				// Only the first InputField element found is read. Its text replaces inputText
				// before the message is sent.
				inputText = temp [inx].GetComponent <UILabelDynamic> ().TextKey;
				break;
			}
		}
		
		// An empty button1Command skips the message, but the dialog is still undone.
		if (button1Command != string.Empty)
			sender.SendMessage (button1Command, inputText);
		
		// Destroys the loader and this component, so this object must not be used afterwards.
		UnDo ();
	}
	
	public void OnButton1 ()
	{
		// The bound handler pops the manager's last command before the private handler sends and
		// undoes.
		manager.PopLastCommand ();
		_onButton1 ();
	}
	
	
	
	private void _onButton2 ()
	{
		message_button_element[] temp = FindObjectsOfType (typeof (message_button_element)) as message_button_element[];
		
		for (int inx = 0; inx < temp.Length; inx++)
		{
			if (temp [inx].type == message_button_element.ElementType.InputField)
			{
				inputText = temp [inx].GetComponent <UILabelDynamic> ().TextKey;
				break;
			}
		}
		
		
		if (button2Command != string.Empty)
			sender.SendMessage (button2Command, inputText);
		
		
		UnDo ();
	}

	public void OnButton2 ()
	{
		manager.PopLastCommand ();
		_onButton2 ();
	}


}
