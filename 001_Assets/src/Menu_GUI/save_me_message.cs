/*
 * Runs a ten-second countdown dialog that lets the player pay gems to continue or skip. Awake
 * routes OK to onSaveMeClicked and both skip and timer expiry to OnSaveMeTimerFinished, Start
 * hooks the child buttons named Button and Button1, and Update ticks game-scaled seconds unless
 * Pause is set. When gems run short the countdown is paused and a store purchase offered, whose
 * result events clear Pause again. On expiry or skip the session eliminates the car given by
 * UserId and CarIndex or ends the game.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LorleMex; using GameLogic = LorleMex.GameLogic;
using PelriVio;

public class SaveMeMessage : MonoBehaviour {
	
	public System.Action OnTimerFinished;
	public System.Action OnOk;
	public System.Action onSkip;
	public UILabel cashLabel;
	public UILabel addLabel;
	public UILabel timer;
	public AudioClip weCanDoItSound;
	public AudioClip okSound;
	public AudioClip skipSound;
	/// <summary>
	/// While true Update returns early, freezing the countdown.
	/// </summary>
	public bool Pause = false;
	public Action animation;
	
	private float elapsed = 0;
	private int currentTime = 10;
	
	void Awake(){
		
		OnOk += onSaveMeClicked;
		onSkip += OnSaveMeTimerFinished;
		OnTimerFinished +=OnSaveMeTimerFinished;
		
		
		
	}
	
	
	/// <summary>
	/// Each time the dialog is shown the count restarts at 10.
	/// </summary>
	void OnEnable(){
		currentTime = 10;
		timer.text = currentTime.ToString();
		if(GameSessionManager.Current != null && GameSessionManager.Current.GameStarted)
		{
			Manager.PlayOneShotSound(weCanDoItSound);
		}
	}
	
	void OnDisable(){
	}
	
	// Use this for initialization
	void Start () {
		// Update reads GameSessionManager.Current every frame, so with no session the component
		// turns itself off before wiring anything.
		if(GameSessionManager.Current == null)
		{
			enabled = false;
			return;
		}
		
		timer.text = currentTime.ToString();
		
		Action okButton = utiles.findChildByName<Action>(gameObject,"Button");
		okButton.OnClicked += new Action.OnClickedHandler(onOkClicked);
		
		Action skipButton = utiles.findChildByName<Action>(gameObject,"Button1");
		skipButton.OnClicked +=new Action.OnClickedHandler(onSkipClicked);
		
		animation.OnAnimationEnded += new Action.OnClickedHandler(OnAnimationDone);
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Pause){
			return;
		}
		
		float GameTimeSpeed = GameSessionManager.Current.GameTimeSpeed;
		
		elapsed = elapsed + Time.deltaTime * GameTimeSpeed;
		// Example: with GameTimeSpeed 0.5 a tick takes two real seconds; at the tenth tick the
		// count reaches 0 and OnTimerFinished fires instead of updating the label.
		if (elapsed > 1.0f){
			elapsed = 0;
				currentTime--;
				if (currentTime <= 0) {
				if(OnTimerFinished != null)
					OnTimerFinished();
				return;
					}
					
				timer.text = currentTime.ToString();
				
		}
	}

	void onOkClicked(Action self, object data){
		
		Manager.PlayOneShotSound(okSound);
		if(OnOk != null)
			OnOk();
		
	}
	
	void onSkipClicked(Action self, object data){
		
		Manager.PlayOneShotSound(skipSound);
		if(onSkip != null)
			onSkip();
		
	}
	
	void OnAnimationDone(Action self, object data){
		
		StartCoroutine(GCCollect());
		
	}
	
	/// <summary>
	/// WaitForSeconds uses scaled time, so the collection runs one game-time second after the
	/// animation ends.
	/// </summary>
	IEnumerator GCCollect(){
		yield return new WaitForSeconds(1.0f);
        GC.Collect();
	}
	
	#region - Save me handling -
	
	public void onSaveMeClicked(){
		GameSession game = GameSessionManager.Current;
		ProfileV0 profile = WizardManager.Current.Profile;
		
        int saveMeGoldPrice = game.GetSaveMeGoldPrice();
		// Gems already spent this game count against the balance; example: 30 gems with 10 used
		// and a price of 25 leaves 20, so the purchase path is taken.
		if(profile.Gems - game.GetGemsUsedInGame() < saveMeGoldPrice)
        {			
			
			SaveMeMessage saveMeObj = game.SaveMeObject;
			if(saveMeObj != null)
			{
				// Pausing keeps the timer from expiring while the purchase dialogs are open.
				saveMeObj.Pause = true;
				
			}
			string productID = "DRGold_50";
			
			if(GoogleInAppManager.GetProductByID(productID) != null)
			{
				int value2 = GoogleInAppManager.GetValueOfInApp(productID);
			
				string price = GoogleInAppManager.GetProductByID(productID).price;
				GuiManager.ShowIngameMessageTwoButtons("No Enough Gold","You need more Gold. Buy " + value2.ToString() +  " Gold for " + price + "?",
				                      "Cancel","Buy",onCancel,onBuy);
			}
			else
			{
					GuiManager.ShowOKMessage2("No Product",
					             "You may have problem in you app Acount",
					             "OK",onResume,"Generic/dialogues/pr_manager",
					             "OKmessageButton",false,null);
			}
       }
       else
       {
			game.HideSaveMeMessage(true);
			
			
       }
	}
	
	void onResume(Action self, object data){
		GameSession game = GameSessionManager.Current;

		game.Paused = false;

	}
	void Ok(Action self, object data){
		
		Pause = false;
	}

	void onCancel(Action self, object data){
		
		// self is the clicked button, so its root is the two-button dialog.
		DestroyImmediate(self.transform.root.gameObject,true);
		Pause = false;
		
		
		
	}
	
	void onBuy(Action self, object data){
		
		string productID = "DRGold_50";
		
		GoogleInAppManager iapManager  = UnityEngine.Object.FindObjectOfType(typeof(GoogleInAppManager)) as GoogleInAppManager;
		if ( iapManager == null )
		{
			// create the IAP manager.
			GameObject managerObj = new GameObject( "InAppManager" );
			iapManager = managerObj.AddComponent<GoogleInAppManager>();
		}
		
		// Handlers are attached before the purchase starts so its result is caught; each handler
		// detaches both, so one attempt leaves none behind.
		GoogleIABManager.purchaseSucceededEvent += purchaseSuccessful;
		GoogleIABManager.purchaseFailedEvent += purchaseFailed;
		
		iapManager.IH_purchaseProduct(productID,false);
		
		DestroyImmediate(self.transform.root.gameObject,true);
		
		GuiManager.ShowMessage(gameObject,"Processing ...");
	}
	
	
	void purchaseSuccessful (  GooglePurchase transaction  )
	{
		GoogleIABManager.purchaseSucceededEvent -= purchaseSuccessful;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailed;
		
		// The lookup finds whichever SaveMeMessage is in the scene, not necessarily this instance.
		SaveMeMessage saveMeObj = UnityEngine.Object.FindObjectOfType(typeof(SaveMeMessage))as SaveMeMessage;
		if(saveMeObj != null)
		{
			saveMeObj.Pause = false;
		}
			
		GuiManager.DestroyMessage();
		
	}
	
	void purchaseFailed ( string error, int response  )
	{
		GoogleIABManager.purchaseSucceededEvent -= purchaseSuccessful;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailed;

		SaveMeMessage saveMeObj = UnityEngine.Object.FindObjectOfType(typeof(SaveMeMessage))as SaveMeMessage;
		if(saveMeObj != null)
		{
			saveMeObj.Pause = false;
		}
			
		GuiManager.DestroyMessage();
		
	}
	#endregion
	
	/// <summary>
	/// Returns how many more cones the top of the garage-based ranking has than the main player;
	/// leader 12 and player 9 give 3. The ranking must not be empty, since index 0 is read.
	/// </summary>
	public int getConeDiff()
	{
		GameSession game = GameSessionManager.Current;
		
		List<PlayerDataSnapshot> ranking = game.Snapshot.GetGarageBasedRanking();
        int dif = ranking[0].ConeCollected.Length - game.MainPlayer.ConeCollected.Count;
            
        return dif;
		
	}
	
	
	public void OnSaveMeTimerFinished()
	{
		GameSession game = GameSessionManager.Current;
		
		GamePropertyV0 property = game.Property.ToLastVersion();

		// In Elimination games UserId and CarIndex name the car removed, so they must be set
		// before the timer runs out.
		if(property.Logic == GameLogic.Elimination){
			game.HideSaveMeMessage(false);
			game.EliminateCar(UserId, CarIndex);
		}
		else{
		
			game.HideSaveMeMessage(false);
			game.FinishGame(false);
		}
	}
	
	public int UserId;
	public int CarIndex;
}
