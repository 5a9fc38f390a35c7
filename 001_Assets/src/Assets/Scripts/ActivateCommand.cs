/*
 * Command that switches the child objects of listed targets on or off, and switches them back on
 * UnDo. Do and UnDo walk activateList in the same order: each entry's target gets an
 * ActivateCommandReceiver if it lacks one, receives OnActivateCommand with the state, and then has
 * its direct children set to that state. UnDo sends and applies the negated flag. Clone builds a
 * new ActivateCommand on its own GameObject under a shared CommandsRoot. An OnPress message with
 * isPressed true runs Do.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivateCommand : Command
{
    public List<Activate> activateList;

    public override void Do()
    {
        base.Do();
        
        for (int i = 0; i < activateList.Count; i++)
        {
            Activate ac = activateList[i];
            GameObject g = ac.obj;
            // The assigned obj wins. objectName is looked up only when obj is unset, and
            // GameObject.Find returns active objects only. If neither yields an object, g stays
            // null and GetComponent throws.
            if (g == null)
                g = GameObject.Find(ac.objectName);

            ActivateCommandReceiver r = g.GetComponent<ActivateCommandReceiver>();
            // SendMessage requires a receiver by default and logs an error when no component has
            // the method. The added ActivateCommandReceiver supplies an OnActivateCommand, so the
            // message always finds one.
            if (r == null)
                g.AddComponent<ActivateCommandReceiver>();
            g.SendMessage("OnActivateCommand", ac.activate);
            
            if (ac.recursively)
            {
                // Iterating a Transform yields its direct children, so each child of g is switched
                // while g keeps its own active state.
                foreach (Transform t in g.transform)
                {
                    t.gameObject.SetActive(ac.activate);
                }
            }
            else
            {
                foreach (Transform t in g.transform)
                {
                    t.gameObject.SetActive(ac.activate);
                }
            }
        }
    }

    public override void UnDo()
    {
        base.UnDo();

        for (int i = 0; i < activateList.Count; i++)
        {
            Activate ac = activateList[i];
            GameObject g = ac.obj;
            if (g == null)
                g = GameObject.Find(ac.objectName);

            ActivateCommandReceiver r = g.GetComponent<ActivateCommandReceiver>();
            if (r == null)
                g.AddComponent<ActivateCommandReceiver>();
            // The same steps as Do, but with !ac.activate: an entry that turned children on in Do
            // turns them off here.
            g.SendMessage("OnActivateCommand", !ac.activate);

            if (ac.recursively)
            {
                foreach (Transform t in g.transform)
                {
                    t.gameObject.SetActive(!ac.activate);
                }
            }
            else
            {
                foreach (Transform t in g.transform)
                {
                    t.gameObject.SetActive(!ac.activate);
                }
            }
        }

    }

    public override Command Clone()
    {

        // All clones share one CommandsRoot parent, which is created on first use when the scene
        // has none.
        CommandsRoot commandsRoot = FindObjectOfType(typeof(CommandsRoot)) as CommandsRoot;

        if (commandsRoot == null)
        {
            commandsRoot = (new GameObject { name = "commandsRoot" }).AddComponent<CommandsRoot>();
        }

        GameObject clone = new GameObject();
        clone.name = "commandClone";
        clone.transform.parent = commandsRoot.transform;
        
        ActivateCommand cl = clone.AddComponent<ActivateCommand>();
        cl.CloneBaseFrom(this);

        // The clone gets a new list instance, filled from this command's activateList through
        // serverUtiles.AddRange.
        cl.activateList = new List<Activate>();
        serverUtiles.AddRange(cl.activateList, activateList);

        return cl;
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
            Do();
    }

    void OnActivateCommand(bool state) // to detect activate;
    {
    }


    [System.Serializable]
    public class Activate
    {
        public string objectName;
        public GameObject obj; 
        public bool activate;
        public bool recursively;
    }
}
