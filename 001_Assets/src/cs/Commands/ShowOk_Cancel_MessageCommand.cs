/*
 * Shows a two-button confirmation popup: it adds a LoadMenuCommand to the sender that loads the
 * ok_cancel_message prefab additively, then writes the message into the popup and points its OK
 * and Cancel buttons at the OnOk and OnCancel callbacks. Show runs the load, marks the command as
 * done and fills the elements, and _OnLevelWasLoaded repeats the fill while the state is Do.
 * Either callback pops this command from the manager and sends the matching okCommand or
 * cancelCommand name to the sender when it is not empty. UnDo then closes the popup and destroys
 * both the loader and this component.
 */
using UnityEngine;
//this is a thin wrapper class for the load menu command 
//use it so you know you are always loading the right scene
public class ShowOk_Cancel_MessageCommand : Command
{
    public enum MessageType
    {
        None,
        FromPlayerPref
    };

    public string okTxt = string.Empty;
    public string cancelTxt = string.Empty;
    public string okCommand = string.Empty;
    public string cancelCommand = string.Empty;
    public MessageType type;
    public string message;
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
        c.Start();
        // addToStack false keeps the loader off the command stack, loadAdditive keeps the current
        // scene loaded, and disableOldCameras false leaves its cameras rendering under the popup.
        c.addToStack = false;
        c.menuScene = "ok_cancel_message";
        c.loadAdditive = true;
        c.additiveDestroy = new string[] {"ok_cancel_message"};
        c.disableOldCameras = false;
        c.loadType = LoadMenuCommand.LoadType.Prefab; 
        
        c.Do();
        base.Do();
        // OnDone runs directly after c.Do, so it fills the elements that are in the scene at that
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
        // base.OnDone runs first; then every ok_cancel_message_element in the scene gets the
        // sender and the setup for its role.
        base.OnDone();
        //set text by type
        ok_cancel_message_element[] list = (ok_cancel_message_element[])(FindObjectsOfType(typeof(ok_cancel_message_element)));
        for (int i = 0; i < list.Length; i++)
        {
            list[i].Sender = sender;
            if( list[i].type == ok_cancel_message_element.ElementType.Message )
            {
                list[i].GetComponent<UILabelDynamic>().TextKey = message;
                    
            }
            else
                if ( list[i].type == ok_cancel_message_element.ElementType.OkButton )
            {
                // Each button's txt is set to the name of its callback below, OnOk here and
                // OnCancel for the cancel button.
                list[i].txt = "OnOk";
            }
            else if( list[i].type == ok_cancel_message_element.ElementType.CancelButton )
            {
                list[i].txt = "OnCancel";
            }
        }
    }

    public override void UnDo()
    {
        //close all
        c.UnDo();
        base.UnDo();
        Destroy(c);
        // The loader's UnDo runs before either component is destroyed, so the popup is closed
        // while its loader is still there.
        Destroy(this);
    }

    public override Command Clone()
    {
        //we can only have one instance, without "one press exit" 
        if(c.loadAdditive == true)
        {
            // Show always sets loadAdditive to true, so after Show this returns the existing
            // instance rather than a copy.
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
        ShowOk_Cancel_MessageCommand cloneCommand = obj.AddComponent<ShowOk_Cancel_MessageCommand>();
        // The copy sits on a new commandClone object under a shared commandsRoot, which is created
        // on first need. It takes the base state, type, button texts and commands, and a cloned
        // loader.
        cloneCommand.CloneBaseFrom(this);
        
        //misc
        cloneCommand.type = type;
        //set buttons
        cloneCommand.okTxt = okTxt;
        cloneCommand.cancelTxt = cancelTxt;
        cloneCommand.okCommand = okCommand;
        cloneCommand.cancelCommand = cancelCommand;
        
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

    private void _onOK()
    {
        if(okCommand!=string.Empty)
            sender.SendMessage(okCommand);
        UnDo();
    }
    /*******************************CALLBACKS************************/
    public void OnOk()
    {
        //close this without the stack
        manager.PopLastCommand();
        // Popping first removes this command from the manager's stack before UnDo destroys it. An
        // empty okCommand sends nothing; otherwise the sender receives okCommand through
        // SendMessage.
        _onOK();
        
    }
    
    private void _onCancel()
    {
        if(cancelCommand!=string.Empty)
            sender.SendMessage(cancelCommand);
        UnDo();
    }
    
    public void OnCancel()
    {
        //close this without the stack
        manager.PopLastCommand();
        // Same order as OnOk: pop, send cancelCommand to the sender when it is set, then close.
        _onCancel();
    }
}
