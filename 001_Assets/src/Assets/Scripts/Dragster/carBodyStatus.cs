using UnityEngine;

public class carBodyStatus : MonoBehaviour {



	public CarMain mainCar=null;
	public CarControl carCtrl=null;
	public UIPanel wfl=null,wfr=null,wrl=null,wrr=null;
	
	public float wheelMaxHealth = 1000f;
	
	// Use this for initialization
	void Start () {
		// Find Wheels
		wfl = utiles.findChildByName<UIPanel>(transform,"WheelFL");
		wfr = utiles.findChildByName<UIPanel>(transform,"WheelFR");
		wrl = utiles.findChildByName<UIPanel>(transform,"WheelRL");
		wrr = utiles.findChildByName<UIPanel>(transform,"WheelRR");
		
		// Get Main Car ( the active car)
		if(mainCar==null)
			mainCar = FindObjectOfType(typeof(CarMain)) as CarMain;
	
		// find the car
		findCarVisual();
	}
	void findCarVisual()
	{
		// find Selected Car
		if(mainCar && mainCar.Cars.Length>0 && mainCar.Cars[0])
		{
			GameObject obj = mainCar.Cars[0].gameObject;
			Debug.Log(obj);
			carCtrl = obj.GetComponent<CarControl>();
		}
	}
	
	// set wheel health ( 0-1) 
	void setWheelHealth(Animation animation,float h)
	{
		// check if its a full health
		if(h == 1.0f)
		{
			// Stop Clip
			string clip = animation.clip.name;
			if(animation.IsPlaying(clip))
			{
				animation.Stop(clip);
			}
			// Play Blink
			clip = "Blink";
			if(!animation.IsPlaying(clip))
			{
				animation.Play(clip);
			}
			return;
		}
		
		// stop blinking
		animation.clip.wrapMode = WrapMode.ClampForever;
		string cname = animation.clip.name;
		
		// Play clip
		if(!animation.IsPlaying(cname))
		{
			animation.Play(cname);

		}
		
		// set time
		animation[cname].normalizedTime = Mathf.Clamp(h, 0, 1f);
		
		// pause video
		animation[cname].speed = 0;
		

		
	
	}
	// Update is called once per frame
	void Update () {
	
		// validate car
		if(carCtrl==null)
		{
			findCarVisual();
			return;
		}
		
		// set wheel fl health
		setWheelHealth(wfl.animation,1f - Mathf.Clamp(carCtrl.WheelFL.health,0,wheelMaxHealth) / wheelMaxHealth);
		setWheelHealth(wfr.animation,1f - Mathf.Clamp(carCtrl.WheelFR.health,0,wheelMaxHealth) / wheelMaxHealth);
		setWheelHealth(wrl.animation,1f - Mathf.Clamp(carCtrl.WheelRL.health,0,wheelMaxHealth) / wheelMaxHealth);
		setWheelHealth(wrr.animation,1f - Mathf.Clamp(carCtrl.WheelRR.health,0,wheelMaxHealth) / wheelMaxHealth);
	}

	
}
