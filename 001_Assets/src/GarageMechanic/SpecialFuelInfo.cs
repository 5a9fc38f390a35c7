using UnityEngine;

// Add this script to a button object and select method like
// onClick from UIButton
// and drop this button containing script to StateManager
// or anywhere in the scene
public class SpecialFuelInfo : MonoBehaviour
{

	public string		name;
	public string 		desc;
	public int			races;
	public int			price;

	[HideInInspector]
	public bool			isActivated = false;
	private SpecialFuelJobManager	specialFuelManager;
	void Start(){
		utiles.findChildByName<UILabelDynamic>(transform, "priceLabel").TextKey = price.ToString();
	}
	private void Activate()
	{
		isActivated = true;
		Debug.Log (name+" : "+races+ " -> Activate");
		if (specialFuelManager == null)
			specialFuelManager = (SpecialFuelJobManager)FindObjectOfType(typeof(SpecialFuelJobManager));
		
		if (specialFuelManager != null)
		{
			if (desc.Length == 0)
				specialFuelManager.descLabel.TextKey = "Buy special fuel for " + races.ToString() + " race(s)";
			else
				specialFuelManager.descLabel.TextKey = desc;
			
			specialFuelManager.Init();
		}
	}
	
	
	private void DeActivate()
	{
		isActivated = false;
	}
	
}
