/// <summary>
/// On start, finds the scene object named DebugTopviewCamera, keeps it in the shared static field
/// with its camera switched off, caches the scene's CarMain, and adds the debug GUI component only
/// for developer-log profiles outside final release builds.
/// </summary>
public class AIDebugController : UnityEngine.MonoBehaviour
{
    public static UnityEngine.GameObject debugCamera;
    public bool showGUI = false;
    public UnityEngine.GameObject newTarget = null;
	public CarMain carMain = null;
	
	private void Start() 
	{
	    debugCamera = UnityEngine.GameObject.Find("DebugTopviewCamera");

        if (debugCamera) debugCamera.camera.enabled = false;

		carMain = UnityEngine.Object.FindObjectOfType(typeof(CarMain)) as CarMain;

        if (WizardManager.Current.Profile.DeveloperLog && !Manager.FinalRelease)
        {
		    gameObject.AddComponent<AIDebugControllerGUI>();
        }
	}
    public bool[] carSetting = new bool[20].Populate(() => false);
}
