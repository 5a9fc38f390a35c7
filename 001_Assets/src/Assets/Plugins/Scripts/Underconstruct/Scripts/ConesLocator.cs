/*
 * Hands out cone placements one at a time from numbered child transforms, giving each one's
 * position and up vector. On start it removes itself unless the simulator exists with dynamic
 * events on, then becomes the static instance and stores the cone count in the game profile.
 */
using UnityEngine;

public class ConesLocator : MonoBehaviour {

    private int getCount() {
        int i = 0;
        // Counts children named "1", "2" and so on in order, stopping at the first gap; with
        // children 1, 2 and 4 the result is 2.
        while (transform.Find((i+1).ToString()))
        {
            i++;
        }
        return i;
    }
    public int currentCone = 0;
    public static ConesLocator instance = null;

    public bool getNextCone(ref Vector3 pointOnMesh, ref Vector3 pointOnMeshNormal)
    {
        // Cones are read in name order starting at "1"; once no child has the next name it returns
        // false and does not advance.
        Transform tr = transform.Find((currentCone+1).ToString());
        if (tr == null)
            return false;
        Debug.LogError("Con Location is " + currentCone);
        currentCone++;
        pointOnMesh = tr.position;
        pointOnMeshNormal = tr.up;
        return true;
    }
	// Use this for initialization
	void Start () {
        if (TelvabexSimulator.Instance == null)
        {
            Destroy(gameObject);
            return;
        }
        if (!TelvabexSimulator.Instance.DynamicEvents)
        {
            Destroy(gameObject);
            return; 
        }
        instance = this;
        var profile = WizardManager.Current.Profile;
        profile.CurrentGame.ConeNumber = getCount();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
