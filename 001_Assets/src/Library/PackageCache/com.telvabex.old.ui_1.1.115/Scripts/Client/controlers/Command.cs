/*
 * Command base component: a trigger (awake, start, press, click) calls Do, which clones the
 * command and hands the clone to a shared Manager for its stack, history and execution, while
 * follow-up commands run on done or undo done. CommandsPool holds CreatePrefabCommand entries
 * under a pool rule (replace last, replace all or stack), tracks the links between entries that
 * depend on each other, and can restore a named snapshot. CommandsRoot keeps the command clones
 * alive across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

// part1
[System.Serializable]
public class AddToPoolProperty
{
	/// <summary>
	/// How a command enters a pool; None makes ProcessDo ignore it.
	/// </summary>
	public enum AddType
	{
		None,
		ReplaceLast,
		ReplaceAll,
		AddStack
	}
	public AddType addType;
	public string poolName = string.Empty;
	/// <summary>
	/// Holds the first create name of the pool entry this command must follow; replaceLast compares
	/// it with create[0].
	/// </summary>
	public string dependsOn = string.Empty;
}

public class Command : MonoBehaviour 
{
	public enum TriggerType
	{
		None,
		OnAwake,
		OnStart,
		OnPress,
		OnClick,
		OnEnable
	}

	public enum CommandState
	{
		None,
		Do,
		IsDoing,
		Done,
		UnDo,
		IsUndoing,
		UnDoDone
	}
	
	public  static Command Empty = new Command();
	
	public TriggerType trigger;
	public bool isEmpty;
	public List<Command> onDoneCommands = new List<Command>();
	public List<Command> onUnDoneCommands = new List<Command>();
	
	/// <summary>
	/// Set to Do when run, UnDo when undone and UnDoDone when the undo finishes.
	/// </summary>
	public CommandState state;
	
	protected Manager _manager;
	public string progress = string.Empty; /// used to tell the user what is being done, or to give value for non-done task
	public string data = string.Empty; /// give more specific data to tell about the status of the done status

	public Manager manager
	{
		get { return _manager;}
		set { _manager = value;}
	}

	public bool addToStack = true;
	public bool undoOnEscape = true;
	public bool addToHistory = true;
	// sounds
	public AudioClip doAudio;
	public AudioClip undoAudio;
	public bool freezUser;
	public bool ableToCancel;

	// part 2

	public AddToPoolProperty addToPoolProperty = new AddToPoolProperty();

	// part 3

	public virtual void Awake()
	{
		// Both Awake and Start make sure a Manager exists before any trigger fires, since Do needs
		// one.
		if(manager == null)
		{
			Init();
		}

		if(trigger == TriggerType.OnAwake)
		{
			Do();
		}
	}

	public virtual void Start()
	{
		if(manager == null)
		{
			Init();
		}
		
		if(trigger == TriggerType.OnStart)
		{
			Do();
		}
	}

	public virtual void Stop()
	{

	}

    public virtual void Pause()
    {

    }

    public virtual void Resume()
    {

    }

	void Init()
	{
		
		// Uses the first Manager in the scene, otherwise instantiates the "manager" prefab from
		// Resources.
		manager = FindObjectOfType(typeof(Manager)) as Manager;
		if(manager == null)
		{
			GameObject managerPrefab = (GameObject)Resources.Load("manager",typeof(GameObject));
			GameObject managerObject =(GameObject) Instantiate(managerPrefab);
			manager = managerObject.GetComponent<Manager>();
		}
	}

	/// <summary>
	/// An empty command does nothing; otherwise state and progress are reset before the manager is
	/// involved.
	/// </summary>
	public virtual void Do()
	{
		if(isEmpty)
		{
			return ;
		}
		state = CommandState.Do;
		progress = string.Empty;
		
		if(manager == null)
		{
			Init();
		}

        if (manager)
        {
            // The manager gets a clone, not this component, so the same trigger can run again
            // while an earlier run is still tracked; subclasses override Clone to copy their own
            // fields.
            Command c = Clone();
            if (addToStack)
            {
                manager.AddCommandToStack(c);
            }
            if (addToHistory)
            {
                manager.AddCommandToHistory(c);
            }

            manager.DoingCommand(c);
        }
    }

    void OnPress(bool isPressed)
    {
        if (trigger != TriggerType.OnPress)
        {
            return;
        }

        if (isPressed)
        {
            Do();
        }
    }

	// if the property is on click
	void OnClick()
	{
		if(trigger == TriggerType.OnClick)
		{
			Do();
		}
	}

	public virtual void Active()
	{

	}

	public virtual void Cancel()
	{

	}
	
	public virtual void UnDo()
	{
		state = CommandState.UnDo;
		if(manager != null)
		{
			// Undo passes this component itself to the manager, not a clone.
			manager.UnDoingCommand(this);
		}
	}
	
	public virtual void _OnLevelWasLoaded()
	{}

	public virtual void OnDone()
	{
		// Each follow-up command runs its own Do, so it is cloned and queued in turn.
		for(int i = 0; i < onDoneCommands.Count ;i++)
		{
			onDoneCommands[i].Do();
		}
	}

	public virtual void OnUndoDone()
	{
		state = CommandState.UnDoDone;
		for(int i = 0; i < onUnDoneCommands.Count ;i++)
		{
			onUnDoneCommands[i].Do();
		}
	}

	/// <summary>
	/// The base version logs an error and returns a blank Command parented under a CommandsRoot,
	/// which is created if the scene has none.
	/// </summary>
	public virtual Command Clone()
	{
		Debug.LogError("you should override this");
		
		CommandsRoot cr = FindObjectOfType(typeof(CommandsRoot)) as CommandsRoot;
		if(cr == null)
		{
			GameObject obj = new GameObject();
			obj.name = "commandsRoot";
			cr = obj.AddComponent<CommandsRoot>() as CommandsRoot;
		}

		GameObject cloneObj = new GameObject();
		cloneObj.name = "commandClone";
		cloneObj.transform.parent = cr.transform;

		Command c = cloneObj.AddComponent<Command>();
		c.manager = manager;

		return c;
	}
	
	/// <summary>
	/// The follow-up lists are assigned, so the copy shares the same List objects with c; isEmpty,
	/// freezUser, ableToCancel and addToPoolProperty are not copied.
	/// </summary>
	public void CloneBaseFrom(Command c)
	{
		manager = c.manager;
		trigger = c.trigger;
		state = c.state;

		data = c.data;
		progress = c.progress;
		
		addToStack = c.addToStack;
		addToHistory = c.addToHistory;
		undoOnEscape = c.undoOnEscape;

		// sounds
		doAudio = c.doAudio;
		undoAudio = c.undoAudio;

		onDoneCommands = c.onDoneCommands;
		onUnDoneCommands = c.onUnDoneCommands;
	}
}

// part 4
internal class CommandsPoolUndo
{
	public string undoName;
	public CommandsPool poolState;
}

[System.Serializable]
public class CommandsPool
{
	public string name = string.Empty;

	/// <summary>
	/// Flags that the pool is being restored from an undo state.
	/// </summary>
	private bool instanceIsUndo; // i.e: i'm restroting undo state
	private List<CommandsPoolUndo> undoList = new List<CommandsPoolUndo>();
	private List<CreatePrefabCommand> commands = new List<CreatePrefabCommand>();
		
	/// <summary>
	/// The private constructor means instances cannot be created with new outside this class.
	/// </summary>
	private CommandsPool()
	{}

	// props 

	public bool InstanceIsUndo
	{
		get { return instanceIsUndo;}
		set { instanceIsUndo = value;}
	}

	public List<CreatePrefabCommand> Commands
	{
		get { return commands;}
		set { commands = value;}
	}
	// methods

	public void ProcessDo(CreatePrefabCommand c)
	{
		switch(c.addToPoolProperty.addType)
		{
		case AddToPoolProperty.AddType.ReplaceLast:
			replaceLast(c);
			break;
		case AddToPoolProperty.AddType.ReplaceAll:
			replaceAll(c);
			break;
		case AddToPoolProperty.AddType.AddStack:
			addStack(c);
			break;
		}
	}

	public void ProcessUnDo(CreatePrefabCommand c)
	{		
		// Only the first dependency is unlinked; once that entry has no dependents left it is
		// undone too, so chains unwind one link per undo.
		if(c.dependsOn.Count > 0)
		{
			CreatePrefabCommand  dep = c.dependsOn[0];
			dep.dependingMe.Remove(c);
			c.dependsOn.Remove(dep);
			if(dep.dependingMe.Count == 0)
			{
				dep.UnDo();
			}
		}
	}

	/// <summary>
	/// With undo true each entry is undone, otherwise just stopped; both lists are emptied
	/// afterwards either way.
	/// </summary>
	public void Clear(bool undo)
	{
		for(int i = 0; i < commands.Count; i++)
		{
			CreatePrefabCommand cmd = commands[i];
			if(undo)
			{
				cmd.UnDo();
			}
			else
			{
				cmd.Stop();
			}
		}
		commands.Clear();
		undoList.Clear();
	}

	void replaceLast(CreatePrefabCommand c)
	{
		int lastIndex = commands.Count - 1;
		
		if(lastIndex >= 0)
		{
			CreatePrefabCommand last = commands[lastIndex];
			// If the new command depends on the current last entry, it is linked and takes its
			// slot, and the old entry is not stopped because it is still needed.
			if(commands[lastIndex].create[0] == c.addToPoolProperty.dependsOn)
			{
				c.dependsOn.Add(commands[lastIndex]);
				commands[lastIndex].dependingMe.Add(c);
				commands[lastIndex] = c;

			}
			else
			{
				// remove the dependance for the last command
				if(last.dependsOn.Count > 0)
				{
					// Otherwise the old entry's dependency is passed to the new command when both
					// depend on the same create name, and stopped when not.
					CreatePrefabCommand  dep = last.dependsOn[0];
					dep.dependingMe.Remove(last);
					last.dependsOn.Remove(dep);
					if(c.addToPoolProperty.dependsOn == dep.create[0])
					{
						dep.dependingMe.Add(c);
						c.dependsOn.Add(dep);
					}
					else
					{
						dep.Stop();
					}
				}
				// The replaced entry is stopped and the new command takes its slot, so the pool
				// length stays the same.
				commands[lastIndex].Stop();
				commands[lastIndex] = c;
			}
		}
		else
		{
			commands.Add(c);
		}
		
	}
	void replaceAll(CreatePrefabCommand c)
	{
		for(int i = 0; i < commands.Count; i++)
		{
			// Every entry is stopped before the list is emptied, leaving c as the only entry.
			commands[i].Stop();
		}
		
		commands.Clear();
		
		commands.Add(c);
	}
	
	void addStack(CreatePrefabCommand c)
	{
		commands.Add(c);
	}

	public void PopLastUndo()
	{
		if(undoList.Count > 0)
		{
			undoList.RemoveAt(undoList.Count - 1);
		}
	}

	public void Undo(string undoName)
	{
		// Searches newest first; with saved states A, B, C, Undo("B") drops C, puts B's commands
		// back, removes B, leaves A and runs Do on each restored command.
		for(int i = (undoList.Count - 1); i >= 0; i--)
		{
			if(undoList[i].undoName == undoName)
			{
				if( i < undoList.Count - 1) // if not last one
				{
					undoList.RemoveRange(i + 1, undoList.Count - i - 1);
				}
				commands.Clear();
				serverUtiles.AddRange<CreatePrefabCommand>(commands,undoList[i].poolState.Commands);

				undoList.RemoveAt(i);
				for(int c = 0; c < commands.Count; c++)
				{
					commands[c].Do();
				}
                break;
            }
        }
    }
}

/// <summary>
// Sleeper class that waits in scene when commands are created.
// the creation of commands are rely on objects that already exists in the scene.
// often the command class are class that were not associated with the scene (they are not components).
// to not lost them they need to stay in scene, but if they are components, then the pointer location on them
// are always lost. therefor i group(parent) all of them into one object that not clear on scene change.
/// </summary>
public class CommandsRoot : MonoBehaviour 
{
	/// <summary>
	/// DontDestroyOnLoad keeps this object and the command clones parented under it when a new
	/// scene loads.
	/// </summary>
	void Start () 
	{
		DontDestroyOnLoad(this);
	}
}
