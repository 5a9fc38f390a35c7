/// <summary>
/// Forwards Unity's OnGUI calls to the WizardManager on the same GameObject, when one is attached.
/// </summary>
public class WizardManagerGUI : UnityEngine.MonoBehaviour
{
	private WizardManager owner;
	
	private void Awake()
	{
		owner = gameObject.GetComponent<WizardManager>();
	}
	
	private void OnGUI()
	{
		if(owner != null)
			owner.OnGUIRender();
	}
}
