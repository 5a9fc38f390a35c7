using UnityEngine;
using System.Collections.Generic;

// The door of the start garage: the cars of the race wait behind it and it opens when the race starts.
public class DoorTrigger : MonoBehaviour
{
    public List<MonoBehaviour> occupants = new List<MonoBehaviour>();
    public bool isOpen = false;

    public void AddOccupant(MonoBehaviour occupant)
    {
        if (occupant != null && !occupants.Contains(occupant))
        {
            occupants.Add(occupant);
        }
    }

    public void OpenDoor()
    {
        if (isOpen)
        {
            return;
        }
        isOpen = true;
        if (animation != null)
        {
            animation.Play();
        }
    }

    // A car that has driven out of the garage is no longer behind the door.
    void OnTriggerExit(Collider other)
    {
        for (Transform t = other.transform; t != null; t = t.parent)
        {
            foreach (MonoBehaviour occupant in occupants)
            {
                if (occupant != null && occupant.transform == t)
                {
                    occupants.Remove(occupant);
                    return;
                }
            }
        }
    }
}
