/*
 * Runs the number plate screen, where four menu entries switch between the Apply, Custom, Vip and
 * MyNumbers jobs. On enable it moves the garage camera. A moment later it wires each menu Action,
 * chosen by a substring of its name, into radio group 111, then repositions the list and clicks
 * the Apply entry. On disable it hides all jobs and removes those click handlers. Each switch
 * handler deactivates and hides the other three jobs and their "bg_d" highlight before showing its
 * own.
 */
using UnityEngine;
using System.Collections;

public class NumberCustomizationManager : MonoBehaviour 
{
	public UITable ItemList;
	public UICamera DraggableCamera;
	public GameObject[] Menu;
	/// <summary>
	/// Guards Activate so that re-enabling while already active does not load items twice;
	/// DeActivate clears it.
	/// </summary>
	private bool isActivated = false;
	public NumberJobApply ApplyJob;
	public NumberJobCustom CustomJob;
	public NumberJobVip VipJob;
	public NumberJobMyNumbers MyNumbersJob;
	/// <summary>
	/// The Apply menu entry, which Reposition clicks; if several names contain "No.Apply", the last
	/// one wins.
	/// </summary>
	Action firstActivatedAction;

	void Start ()
	{
	}

	void Activate ()
	{
		if(!isActivated) {
			// LoadItems runs after a 0.01 second delay rather than inside OnEnable.
			Invoke("LoadItems",0.01f);
			isActivated = true;
			var garageCameraManager = FindObjectOfType(typeof(GarageCameraManager)) as GarageCameraManager;
			if(garageCameraManager) {
				// Moves to the plate camera over one second.
				garageCameraManager.SwitchToCamera("NumberplateCamera", 1.0f, CameraTransitionType.Moving);
			}
		}
	}

	void DeActivate ()
	{
		isActivated = false;
		if (ApplyJob != null) {
			ApplyJob.gameObject.SetActive(false);
		}
		
		if (CustomJob != null) {
			CustomJob.gameObject.SetActive(false);
		}
		
		if (VipJob != null) {
			VipJob.gameObject.SetActive(false);
		}
		
		if (MyNumbersJob != null) {
			MyNumbersJob.gameObject.SetActive(false);
		}
		// Removes the click handler that LoadItems added, chosen by the same name tests in the
		// same order.
		for (int i =0; i < Menu.Length; i++) 
		{
			GameObject item = Menu[i];
			Action action = item.GetComponent<Action>();
			if (action == null) continue;
			if (Menu[i].name.Contains ("No.Apply")) {
				action.OnClicked -= NoApply;
			}else if(Menu [i].name.Contains ("No.Custom")){
				action.OnClicked -= StartNoCustomCoRoutine;
			}else if(Menu [i].name.Contains ("No.Vip")){
				action.OnClicked -= NoVip;
			}else if(Menu [i].name.Contains ("No.MyNumbers")){
				action.OnClicked -= NoMyNumbers;
			}
		}
	}

	void OnEnable ()
	{
		Activate();
	}

	void OnDisable ()
	{
		DeActivate();
	}

	void LoadItems ()
	{
		for (int i =0; i < Menu.Length; i++) 
		{
			GameObject item = Menu[i];
			Action action = item.GetComponent<Action> ();
			// Menu objects without an Action get one, so every entry can join the radio group.
			if (action == null) {
				action = item.AddComponent<Action>();
			}
			// The tests run in this order, so a name containing more than one key takes the first
			// match; entries matching none still join the group.
			if (Menu[i].name.Contains ("No.Apply")) {
				action.OnClicked += NoApply;

				firstActivatedAction = action;
			}else if(Menu [i].name.Contains ("No.Custom")){
				action.OnClicked += StartNoCustomCoRoutine;
			}else if(Menu [i].name.Contains ("No.Vip")){
				action.OnClicked += NoVip;
			}else if(Menu [i].name.Contains ("No.MyNumbers")){
				action.OnClicked += NoMyNumbers;
			}			
			action.fadeOnClick = false;
			// All entries share radio group 111 and can be unselected; the lambdas below show or
			// hide each entry's "bg_d" child on select and unselect.
			action.radiobuttonGroup = 111;
			action.enableRadioUnselect = true;

			action.OnSelect += (self, data) => {
				Transform selectedTransform = utiles.findChildByName<Transform>(self.gameObject, "bg_d");
				if(selectedTransform != null)
				{
					selectedTransform.gameObject.SetActive(true);
				}
			};
			action.OnUnselected += (self, data) => {
				Transform selectedTransform = utiles.findChildByName<Transform>(self.gameObject, "bg_d");
				if(selectedTransform != null)
				{
					selectedTransform.gameObject.SetActive(false);
				}
			};			
		}
		// Tells the draggable camera object to reload; there is no error if nothing handles
		// Reload.
		DraggableCamera.gameObject.SendMessage("Reload", SendMessageOptions.DontRequireReceiver);
		// Repositioning is delayed another 0.01 seconds after the wiring.
		Invoke ("Reposition", 0.01f);
	}
	
	void Reposition()
	{
		ItemList.Reposition();
		// The draggable camera is enabled only after the list is laid out.
		DraggableCamera.gameObject.camera.enabled = true;

		if(firstActivatedAction != null) {
			// Triggers a click on the Apply entry, if LoadItems found one.
			firstActivatedAction.OnClick ();
		}
	}
	
	/// <summary>
	/// Opens the Apply job. The other three jobs are deactivated, hidden and lose their "bg_d"
	/// highlight first, then Apply is shown, activated and highlighted. Missing jobs are skipped.
	/// </summary>
	void NoApply(Action self, object data)
	{
		if(CustomJob) 
		{
			CustomJob.DeActivate ();
			CustomJob.gameObject.SetActive(false);
			Transform selectedTransform = utiles.findChildByName<Transform>(CustomJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(false);
			}
		}

		if(VipJob)
		{
			VipJob.DeActivate ();
			VipJob.gameObject.SetActive(false);
			Transform selectedTransform = utiles.findChildByName<Transform>(VipJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(false);
			}
		}

		if(MyNumbersJob)
		{
			MyNumbersJob.DeActivate ();
			MyNumbersJob.gameObject.SetActive(false);
			Transform selectedTransform = utiles.findChildByName<Transform>(MyNumbersJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(false);
			}
		}
	
		Debug.Log ("NoApply");
		if (ApplyJob != null) 
		{
			ApplyJob.gameObject.SetActive(true);
			ApplyJob.Activate ();
			Transform selectedTransform = utiles.findChildByName<Transform>(ApplyJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(true);
			}
		}

	}

	public void StartNoCustomCoRoutine(Action self, object data)
	{
		// Stops every coroutine on this component, so an earlier click's pending switch is dropped
		// and only the latest one runs.
		StopAllCoroutines();
		
		StartCoroutine(showNoCustom());
	}
	IEnumerator showNoCustom()
	{
		// Shows a wait message for one second before switching to the Custom job, then removes it.
		GuiManager.ShowMessage(gameObject, "Please wait");
		yield return new WaitForSeconds(1.0f);
		NoCustom(null, null);
		deleteMsg();
	}
	/// <summary>
	/// Same pattern as NoApply, with Custom as the job to show.
	/// </summary>
	void NoCustom(Action self, object data)
	{
		if(ApplyJob) 
		{
			ApplyJob.DeActivate ();
			ApplyJob.gameObject.SetActive(false);
			Transform selectedTransform = utiles.findChildByName<Transform>(ApplyJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(false);
			}
		}
		
		if(VipJob)
		{
			VipJob.DeActivate ();
			VipJob.gameObject.SetActive(false);
			Transform selectedTransform = utiles.findChildByName<Transform>(VipJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(false);
			}
		}
		
		if(MyNumbersJob)
		{
			MyNumbersJob.DeActivate ();
			MyNumbersJob.gameObject.SetActive(false);
			Transform selectedTransform = utiles.findChildByName<Transform>(MyNumbersJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(false);
			}
		}
		
		Debug.Log ("NoCustom");
		if (CustomJob != null) 
		{
			CustomJob.gameObject.SetActive(true);
			CustomJob.Activate ();
			Transform selectedTransform = utiles.findChildByName<Transform>(CustomJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(true);
			}
		}
	}
	void deleteMsg()
	{
		// Finds the message by the name "PopupMessage" anywhere in the scene; if none exists,
		// nothing happens.
		GameObject msg= GameObject.Find ("PopupMessage");
		if(msg!=null)
		{
			Destroy (msg);
		}
	}
	/// <summary>
	/// Same pattern as NoApply, with Vip as the job to show.
	/// </summary>
	void NoVip(Action self, object data)
	{
		if(ApplyJob) 
		{
			ApplyJob.DeActivate ();
			ApplyJob.gameObject.SetActive(false);
			Transform selectedTransform = utiles.findChildByName<Transform>(ApplyJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(false);
			}
		}
		
		if(CustomJob)
		{
			CustomJob.DeActivate ();
			CustomJob.gameObject.SetActive(false);
			Transform selectedTransform = utiles.findChildByName<Transform>(CustomJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(false);
			}
		}
		
		if(MyNumbersJob)
		{
			MyNumbersJob.DeActivate ();
			MyNumbersJob.gameObject.SetActive(false);
			Transform selectedTransform = utiles.findChildByName<Transform>(MyNumbersJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(false);
			}
		}
		
		Debug.Log ("NoVip");
		if (VipJob != null) 
		{
			VipJob.gameObject.SetActive(true);
			VipJob.Activate ();
			Transform selectedTransform = utiles.findChildByName<Transform>(VipJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Same pattern as NoApply, with MyNumbers as the job to show.
	/// </summary>
	void NoMyNumbers(Action self, object data)
	{
		if(ApplyJob) 
		{
			ApplyJob.DeActivate ();
			ApplyJob.gameObject.SetActive(false);
			Transform selectedTransform = utiles.findChildByName<Transform>(ApplyJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(false);
			}
		}
		
		if(CustomJob)
		{
			CustomJob.DeActivate ();
			CustomJob.gameObject.SetActive(false);
			Transform selectedTransform = utiles.findChildByName<Transform>(CustomJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(false);
			}
		}
		
		if(VipJob)
		{
			VipJob.DeActivate ();
			VipJob.gameObject.SetActive(false);
			Transform selectedTransform = utiles.findChildByName<Transform>(VipJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(false);
			}
		}
		
		
		Debug.Log ("NoMyNumbers");
		if(MyNumbersJob != null)
		{
			MyNumbersJob.gameObject.SetActive (true);
			MyNumbersJob.Activate ();
			Transform selectedTransform = utiles.findChildByName<Transform>(MyNumbersJob.gameObject, "bg_d");
			if(selectedTransform != null)
			{
				selectedTransform.gameObject.SetActive(true);
			}
		}
	}
}
