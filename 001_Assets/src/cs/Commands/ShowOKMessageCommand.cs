/*
 * Shows a one-button message popup: it adds a LoadMenuCommand to the sender, loads the
 * OKmessageButton prefab additively, then fills the popup's elements with the message, the extra
 * text, a character image and the button label. Show runs this sequence. OnDone scans the scene
 * for message_button_element components, and _OnLevelWasLoaded runs it again while the state is
 * Do. The button leads to OnButton, which pops this command from the manager, forwards
 * buttonCommand to the sender and closes the popup through UnDo, which destroys both components.
 */
using System.IO;
using UnityEngine;

public class ShowOKMessageCommand : Command
{
    public string buttonTxt = string.Empty;
    public string buttonCommand = string.Empty;
    public string message;
    public string extra;
    /// <summary>
    /// Resource path for the character picture; an empty string hides the Guy element instead of
    /// loading a texture.
    /// </summary>
    public string guyImage = "Generic/dialogues/character_01";
    public GameObject sender;

    /// <summary>
    /// Created by Show on the sender object; UnDo and Clone both dereference it, so Show has to run
    /// first.
    /// </summary>
    private LoadMenuCommand c;

    private void _show()
    {
        Start();
        c = sender.AddComponent<LoadMenuCommand>();
        c.enableOnPress = false;
        c.Start();
        // addToStack false keeps the loader itself off the command stack, and disableOldCameras
        // false leaves the current screen's cameras rendering behind the popup.
        c.addToStack = false;
        c.menuScene = "OKmessageButton";
        c.loadAdditive = true;
        c.additiveDestroy = new string[] {"OKmessageButton"};
        c.disableOldCameras = false;
        c.loadType = LoadMenuCommand.LoadType.Prefab; 
        c.Do();
        base.Do();
        // OnDone runs right after c.Do, so it fills whichever elements are in the scene at that
        // moment.
        OnDone();
    }
    public void Show()
    {
        _show();
    }
    public override void Do()
    {
        base.Do();
    }

    public override void OnDone()
    {
        // Every matching element in the scene is updated, and each one is given the sender.
        message_button_element[] list = (message_button_element[])(FindObjectsOfType(typeof(message_button_element)));
        for (int i = 0; i < list.Length; i++)
        {
            list[i].sender = sender;
            if(list[i].type == message_button_element.ElementType.Message)
            {
                list[i].GetComponent<UILabelDynamic>().TextKey = message;
            }
            else if(list[i].type == message_button_element.ElementType.Extra)
            {
                list[i].GetComponent<UILabelDynamic>().TextKey = extra;
            }
            else if(list[i].type == message_button_element.ElementType.Guy)
            {
                // With guyImage set to an empty string the element is deactivated; with the
                // default path its UITextureDynamic is given that file.
                if(guyImage.Length>0)
                    list[i].GetComponent<UITextureDynamic>().File = guyImage;
                else
                    list[i].gameObject.SetActive(false);
            }
            else if(list[i].type == message_button_element.ElementType.Button1)
            {
                list[i].Text = buttonTxt;
                // The button is pointed at the OnButton callback below, and buttonCommand is sent
                // only from there.
                list[i].command = "OnButton";
            }
        }
    }

    public override void UnDo()
    {
        //close all
        c.UnDo();
        base.UnDo();
        // c.UnDo runs before either component is destroyed, so the popup is closed while its
        // loader still exists.
        Destroy(c);
        Destroy(this);
    }

    public override Command Clone()
    {
        //we can only have one instance, without "one press exit" 
        if(c.loadAdditive == true)
        {
            // Show always sets loadAdditive to true, so once shown, Clone hands back this same
            // instance.
            return this;
        }
        CommandsRoot clonesRoot = FindObjectOfType(typeof(CommandsRoot)) as CommandsRoot;
        
        //create clones root
        if(clonesRoot == null)
        {   
            GameObject go = new GameObject();
            go.name = "commandsRoot";
            clonesRoot = go.AddComponent<CommandsRoot>();
        }
        
        GameObject obj = new GameObject();
        obj.name = "commandClone";
        obj.transform.parent = clonesRoot.transform;
        
        //create clone
        ShowOKMessageCommand cloneCommand = obj.AddComponent<ShowOKMessageCommand>();
        // The copy lives on a new commandClone object under a shared commandsRoot, which is
        // created on first need. It takes the base state, message, extra text, button text and
        // command, plus a cloned loader.
        cloneCommand.CloneBaseFrom(this);
        
        //misc
        cloneCommand.message = message;
        cloneCommand.extra = extra;
        //set button
        cloneCommand.buttonTxt = buttonTxt;
        cloneCommand.buttonCommand = buttonCommand;
        cloneCommand.c = c.Clone() as LoadMenuCommand;
        
        
        return cloneCommand;
    }

    public override void _OnLevelWasLoaded()
    {
        //was load with additive
        if(state == CommandState.Do)
        {
            OnDone();
        }
        else if(state == CommandState.UnDo)
        {
            OnUndoDone();
        }
    }

    private void _onButton()
    {
        if(buttonCommand!=string.Empty)
            sender.SendMessage(buttonCommand);
        UnDo();
    }
    /*******************************CALLBACKS************************/
    public void OnButton()
    {
        //close this without the stack
        manager.PopLastCommand();
        // The pop comes first, so the manager's stack no longer holds this command when UnDo
        // destroys it; an empty buttonCommand skips the SendMessage to the sender.
        _onButton();
    }
}
