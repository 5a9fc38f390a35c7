/*
 * Runs an AI car in a straight drag race toward a target. On each tick the car's yaw is snapped to
 * the target's, and RaceMode sets the inputs: in mode 1 the car drives on throttle, and in other
 * positive modes it coasts with the handbrake on. Collecting a second cone switches the car to
 * mode 2.
 */
using UnityEngine;

[System.Serializable]
public class DragRaceAI:AICarItem {
    #region vars
    protected Rigidbody rigidbody;
    public Transform mOvrideDest;
    
    /// <summary>
    /// Starts at -1, so the first cone brings it to 0 and the second one ends the run.
    /// </summary>
    int overallConeCollected =-1;
    #endregion
    #region utils
    public override void ConeColleted () {
        overallConeCollected++;
        if(overallConeCollected>0) {
            RaceMode = 2;
        }
        
    }
    public override void Draw (){
        _Draw();
    }
    public override void Init (Rigidbody r) {
        _Init(r);
    }
    
    public override void GetInput (AICarItem.InputParameters input) {
        _GetInput (input);
    }
    #endregion
    #region methods
    protected void _Draw () {
        if(OvrideDest) {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(transform.position,OvrideDest.position);
        }
    }
    protected void _Init (Rigidbody r) {
        rigidbody  = r;
        transform = r.transform;
    }
    #endregion
    #region get/setters
    public override Transform OvrideDest {
        get { return mOvrideDest; }
        set {
            if (mOvrideDest != value) {
                mOvrideDest = value;
            }
        }
    }
    #endregion
    #region updater
    protected void _GetInput (AICarItem.InputParameters input) {
        if(OvrideDest) {
            // Only yaw is copied from the target, so the car always points straight down its lane
            // and steering stays zero.
            Vector3 eulerAngle = transform.eulerAngles;
            eulerAngle.y = OvrideDest.eulerAngles.y;
            transform.eulerAngles = eulerAngle;
        }
        if(RaceMode>0) {
        // Speed along the car's facing, multiplied by 3.6 (m/s to km/h).
        float speed = Vector3.Dot(rigidbody.velocity,transform.forward )*3.6f;
        input.steering   = 0f;
        
        if(DragShiftAccurecy==100f&&DragLaunch==100f) {
            input.throttle   = (RaceMode == 1)?1:0;
        }else {
            // Throttle is cut once the speed reaches 50 + DragShiftAccurecy × (0.5 +
            // DragLaunch/200); with 50 and 100 that is 100 km/h.
            input.throttle   = (RaceMode == 1)?(speed<50+DragShiftAccurecy*(0.5f+DragLaunch/200f)?1:0):0;
        }
        input.brake      = 0f;
        input.handBrake  = (RaceMode == 1)?0:1;
        }
    }
    #endregion

}
