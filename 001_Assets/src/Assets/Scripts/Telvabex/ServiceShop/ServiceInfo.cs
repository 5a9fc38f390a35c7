/*
 * Holds one service offer's price, race count and description. Start writes the price into a child
 * label. Activate marks the offer chosen, pushes its description to the scene's ServiceJobManager
 * and then calls that manager's Init.
 */
using UnityEngine;


public class ServiceInfo : MonoBehaviour 
{
	public string name;
	public string desc;
	public int races;
	public int price;
	
	[HideInInspector]
	public bool isActivated;
	
	private ServiceJobManager serviceManager;
	
	public ServiceInfo()
	{
	}
	
	void Start () 
	{
		// A price of 250 shows as "$250".
		utiles.findChildByName<UILabelDynamic>(transform, "priceLabel").TextKey = "$" + price.ToString();
	}
	
	private void Activate()
	{
		isActivated = true;
		Debug.Log(name + " : " + races.ToString() + " -> Activate");
	
		if(serviceManager == null)
		{
			// The manager is looked up once and cached; if the scene has none, the rest is
			// skipped.
			serviceManager = (ServiceJobManager)FindObjectOfType(typeof(ServiceJobManager));
		}
		if(serviceManager != null)
		{
			// An empty desc falls back to a race-count text, e.g. 3 races gives "Service car for 3
			// races".
			if(desc.Length == 0)
			{
				serviceManager.descLabel.TextKey = "Service car for " + races.ToString() + " races";
			}
			else
			{
				serviceManager.descLabel.TextKey = desc;	
			}
			
			
			serviceManager.anyButtonActivate = true;
			serviceManager.Init();	
		}
	}
	
	private void DeActivate()
	{
		isActivated = false;
		Debug.Log(name + " : " + races.ToString() + " -> DeActivate");
	}
}
