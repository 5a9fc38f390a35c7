/*
 * Draws one chat row and handles the buttons that act on it, for both plain messages and gift or
 * rent requests and offers. SetItem takes a MessageReply and picks the shown images, buttons and
 * text from several inputs: the payload kind, the request type, the Accepted, Rejected and
 * Canceled flags, and whether the sender is the local profile. Each button handler checks the
 * connection and local preconditions, marks the message in progress with the current server
 * revision, and calls WizardExtender. It then clears oldItem and calls SetItem again, so the same
 * object is redrawn. Start subscribes to the profile's mute event and OnDestroy removes that
 * subscription.
 */
using UnityEngine;
using static LorleMex.Wizard;
using System;
using System.Linq;
using LorleMex;

public class ChatItemGui : MonoBehaviour {

	public UILabelDynamic nameLabel;
	public UILabelDynamic chatLabel;
	public UITextureDynamic leagueImage;
	public UITextureDynamic faceTexture;
	public UILabelDynamic timeLabel;

	public UITextureDynamic fuelGiftImage;
	public UITextureDynamic nosGiftImage;
	public MeshRenderer carGiftImage;

	public UITextureDynamic driverImage;

	public UITextureDynamic goldIcon;
	public UILabelDynamic goldLabel;
	
	public Action claimButton;
	public Action goldClaimButton;
	public Action rejectButton;
	public Action cancelButton;
	public Action sendButton;
	public Action userInfoAction;

	public UITextureDynamic userInfoImage;

	UIDraggableRoot draggable = null;
	private LorleMex.Wizard.MessageReply item;

	/// <summary>
	/// Holds the last object given to SetItem, compared by reference. A changed message that is the
	/// same object is skipped unless this is first reset to null.
	/// </summary>
	object oldItem = null;
	
	void Start () {
		claimButton.OnClicked += onClaimClicked;
		goldClaimButton.OnClicked += onClaimClicked;
		if(rejectButton != null)
			rejectButton.OnClicked += onRejectClicked;
		cancelButton.OnClicked += onCancelClicked;
		sendButton.OnClicked += onSendClicked;
		userInfoAction.OnClicked += onUserInfoClicked;

		WizardManager.Current.Profile.OnMute += onMuteChanged;

	}

	void OnDestroy()
	{
		// While the application quits, the unsubscribe is skipped rather than reaching into
		// WizardManager.Current.
		if(!WizardManager.ApplicationIsQuiting)
		{
			WizardManager.Current.Profile.OnMute -= onMuteChanged;
		}
	}
	/// <summary>
	/// Returns the gold cost shown on the rent claim button. It returns 0 when there is no item,
	/// payload or rent, or when the rent has neither a driver nor a car.
	/// </summary>
	int getRentGoldClaimCost()
	{
		if(item == null || item.Payload == null || item.Payload.Rent == null)
		{
			return 0;
		}

		if(item.Payload.Rent.Driver != null)
		{
			string category = item.Payload.Rent.Driver.GetCategory();
	
			// The substring checks run in this order and the first match wins, so a "Wolfpack"
			// category gives 3. A category matching none of them falls through to 0.
			if (category.Contains("Sniper")){ return 1;}
			if (category.Contains("Scorpion")){ return 2;}
			if (category.Contains("Wolfpack")){ return 3;}
			if (category.Contains("Venom")){ return 4;}
			if (category.Contains("Hunter")){ return 5;}
		}else if(item.Payload.Rent.Car != null)
		{
			// A rented car costs its Hood plus one, so Hood 0 gives 1 and Hood 2 gives 3.
			return item.Payload.Rent.Car.Hood + 1;
		}
		
		return 0;
	}

	

	void SetItem(System.Object _item){
		// The draggable is cached on the first call, before the duplicate check, so it is looked
		// up once per component.
		if(draggable == null){
			UIDragRoot drag = gameObject.GetComponent<UIDragRoot>();
			draggable = drag.draggable;
		}
	
		if(oldItem == _item)
		{
			return;
		}

		oldItem = _item;

		// The cast throws InvalidCastException if the argument is not a MessageReply.
		item = (LorleMex.Wizard.MessageReply)_item;

		if(WizardManager.Current.Profile.MutedFriends.Contains(item.Name))
		{
			userInfoImage.File = "chat/speaker_disable";
		}else
		{
			userInfoImage.File = "chat/speaker";
		}

		LorleMex.ProfileV0 prof = WizardManager.Current.Profile;

		// Only payloads carrying a gift or a rent get buttons and built-up text. Anything else
		// falls to the final else, which shows the raw message.
		if(item.Payload != null && (item.Payload.Gift != null || item.Payload.Rent != null))
		{
			// The cancel button is hidden up front. The branches below show it again only for the
			// local player's own open offer or request.
			cancelButton.gameObject.SetActive(false);

			// The parent of the gift images is the shared container. Each image inside it is
			// switched on separately below.
			fuelGiftImage.transform.parent.gameObject.SetActive(true);
			fuelGiftImage.Refresh();

			Gift giftInfo = item.Payload.Gift;
			Rent rentInfo = item.Payload.Rent;

			fuelGiftImage.gameObject.SetActive(giftInfo != null && giftInfo.Fuel > 0);
			fuelGiftImage.Refresh();
			nosGiftImage.gameObject.SetActive(giftInfo != null && giftInfo.Nos > 0);
			nosGiftImage.Refresh();

			// The car image is shown for a gift with a product id, or for a rent carrying a car.
			carGiftImage.gameObject.SetActive((giftInfo != null && !string.IsNullOrEmpty(giftInfo.CarItemPrdID)) || ( rentInfo != null && rentInfo.Car != null));
			if(carGiftImage.gameObject.activeSelf)
			{
				if(giftInfo != null && !string.IsNullOrEmpty(giftInfo.CarItemPrdID))
				{
					// The market car is copied, tuned with setupTune on the copy, and stored on
					// the message. Later redraws of this message then reuse it instead of
					// rebuilding it.
					if(item.cashedCar == null)
					{
						LorleMex.ProfileV0.Market.Item marketCar = prof.MarketPlace.GetItem(giftInfo.CarItemPrdID);
						CarV0 car = (CarV0) marketCar.Data;
						
						car = car.CreateCopy();
						CarItem.setupTune(prof, car, -1);
						item.cashedCar = car;
					}
					item.cashedCar.SetCarImageTo(carGiftImage);
				}else if(rentInfo != null && rentInfo.Car != null)
				{
					rentInfo.Car.SetCarImageTo(carGiftImage);
				}
			}

			// This reads item.Payload.Rent.Driver only after checking rentInfo, which is the same
			// Rent object.
			driverImage.gameObject.SetActive(rentInfo != null && item.Payload.Rent.Driver != null);
			driverImage.Refresh();
			if(driverImage.gameObject.activeSelf)
			{
				driverImage.File = item.Payload.Rent.Driver.GetIcon();
			}


			// The label defaults to the gift wording and switches to the rent wording for the four
			// rent request types.
			string megaRequestType = "_t gift t_";
			
			if(item.Payload.RequestType == RequestType.OfferClanRent || item.Payload.RequestType == RequestType.OfferPrivateRent ||
			  item.Payload.RequestType == RequestType.ClanRentRequest || item.Payload.RequestType == RequestType.PrivateRentRequest)
			{
				
				
				megaRequestType = "_t rent t_";
			}
			string itemText = string.Empty;
			
			// itemText comes from the first case that applies. For a gift that is the car product,
			// then fuel, then nos. For a rent it is the car's market name, then the driver
			// category. It stays empty if none applies.
			if(item.Payload.Gift != null)
			{
				if(!string.IsNullOrEmpty(item.Payload.Gift.CarItemPrdID))
				{
					LorleMex.ProfileV0.Market.Item mItem = WizardManager.Current.Profile.MarketPlace.GetItem(item.Payload.Gift.CarItemPrdID);
					itemText = "_t " + mItem.Name + " t_";
				}else if(item.Payload.Gift.Fuel > 0){
					itemText = "_t Fuel t_";

				}else if(item.Payload.Gift.Nos > 0){
					itemText = "_t Nos t_";
				}
			}else if(item.Payload.Rent != null)
			{
				if(item.Payload.Rent.Car != null)
				{
					LorleMex.ProfileV0.Market.Item mItem = WizardManager.Current.Profile.MarketPlace.GetItem(item.Payload.Rent.Car.Key);
					itemText = "_t " + mItem.Name + " t_";
				}else if(item.Payload.Rent.Driver != null)
				{
					itemText = "_t " + item.Payload.Rent.Driver.GetCategory() + " t_";
				}
			}

			string To = item.Payload.RequestTo;
			string From = item.Payload.Actor;

			// The four clan request types append " clan" to the recipient shown in the text.
			if(item.Payload.RequestType == RequestType.OfferClanGift || item.Payload.RequestType == RequestType.ClanRentRequest ||
			   item.Payload.RequestType == RequestType.OfferClanRent || item.Payload.RequestType == RequestType.ClanGiftRequest)
			{
				To += " clan";
			}

			string fromName = item.Nickname;
			
			fromName = "_s " + fromName + " s_";
			To = "_s " + To + " s_";
			From = "_s" + From + "s_";

			// This branch handles the four offer types, where the send button is never used.
			if(item.Payload.RequestType == RequestType.OfferClanGift ||
			   item.Payload.RequestType == RequestType.OfferClanRent || item.Payload.RequestType == RequestType.OfferPrivateGift ||
			   item.Payload.RequestType == RequestType.OfferPrivateRent){

				sendButton.gameObject.SetActive(false);

				// Rent offers are claimed with the gold button, labelled with
				// getRentGoldClaimCost. Gift offers use the plain claim button. Either one appears
				// only on another player's offer that is not yet accepted, rejected or canceled.
				if(item.Payload.RequestType == RequestType.OfferClanRent || item.Payload.RequestType == RequestType.OfferPrivateRent)
				{
					claimButton.gameObject.SetActive(false);
					goldClaimButton.gameObject.SetActive(item.Name != prof.Name && !item.Payload.Accepted && !item.Payload.Rejected && !item.Payload.Canceled);

					if(goldClaimButton.gameObject.activeSelf)
					{
						utiles.findChildByName<UILabelDynamic>(goldClaimButton, "goldLabel").TextKey = getRentGoldClaimCost().ToString();
						// BroadcastMessage calls Update on every component in the button's
						// hierarchy right away, so the newly activated button refreshes now
						// instead of waiting a frame.
						goldClaimButton.BroadcastMessage("Update");
					}


				}else{
					claimButton.gameObject.SetActive(item.Name != prof.Name && !item.Payload.Accepted && !item.Payload.Rejected && !item.Payload.Canceled);
					if(claimButton.gameObject.activeSelf)
					{
						claimButton.BroadcastMessage("Update");
					}
					goldClaimButton.gameObject.SetActive(false);
				}

				if(rejectButton != null)
				{
					rejectButton.gameObject.SetActive(item.Name != prof.Name && !item.Payload.Accepted && !item.Payload.Rejected && !item.Payload.Canceled);
					if(rejectButton.gameObject.activeSelf)
					{
						rejectButton.BroadcastMessage("Update");
					}
				}
			   


				// The wording depends on whether the local profile sent the message. The first
				// flag that is true, in the order Accepted, Rejected, Canceled, chooses the
				// sentence, and an open offer falls to the last case.
				if(item.Name != prof.Name)
				{
					if(item.Payload.Accepted)
					{
						chatLabel.TextKey = From + "_t claimed the t_ \n" +  megaRequestType + itemText + "_t from t_" + fromName; 
					}else if(item.Payload.Rejected)
					{
						chatLabel.TextKey = From + "_t rejected the t_ \n" + megaRequestType +  itemText + "_t from t_" + fromName;
					}else if(item.Payload.Canceled)
					{
						chatLabel.TextKey = fromName + "_t canceled the t_ \n" +  megaRequestType +  itemText + "_t to t_" + To;
					}else
					{
						chatLabel.TextKey = fromName + "_t sent the t_" +  megaRequestType + " \n" +  itemText + "_t to t_" + To;
					}
				}else
				{
					if(item.Payload.Accepted)
					{
						chatLabel.TextKey = From + "_t claimed the t_ \n" + megaRequestType +" " +  itemText + "_t from t_" + fromName;
					}else if(item.Payload.Rejected)
					{
						chatLabel.TextKey = From + "_t rejected the t_ \n" + megaRequestType + " " +itemText + "_t from t_" + fromName;
					}else if(item.Payload.Canceled)
					{
						chatLabel.TextKey = "_t You canceled the t_ \n" + megaRequestType +" " +  itemText + "_t tot_" + To;
					}else
					{
						chatLabel.TextKey = "_t You sent the t_ "+megaRequestType + " \n" + itemText + "_t tot_" + To ;
						cancelButton.gameObject.SetActive(true);
						cancelButton.BroadcastMessage("Update");
					}
				}
			}else if(item.Payload.RequestType == RequestType.ClanGiftRequest || item.Payload.RequestType == RequestType.PrivateGiftRequest ||
			         item.Payload.RequestType == RequestType.ClanRentRequest || item.Payload.RequestType == RequestType.PrivateRentRequest)
			{
				if(item.Name != prof.Name){
					if(item.Payload.Accepted)
					{
						chatLabel.TextKey = fromName + "_t request t_" + itemText + "_t for t_" + megaRequestType + "\n _t is sent by t_" + From;
					}else if(item.Payload.Rejected)
					{
						chatLabel.TextKey = fromName + "_t request rejected t_" + itemText + "_t from t_ \n" + From + "_t for t_" + megaRequestType;
					}else if(item.Payload.Canceled)
					{
						chatLabel.TextKey = fromName + "_t canceled the request t_" + megaRequestType + "_toft_ \n" + itemText + "_t from t_" +  To;
					}else{
						chatLabel.TextKey = fromName + "_t is requesting t_" + megaRequestType + "_t of t_ \n" + itemText + "_t from t_" + To;
					}
				}else
				{
					if(item.Payload.Accepted)
					{
						chatLabel.TextKey = "_t You sent the request t_" + megaRequestType + " \n" + itemText + "_t tot_" + To;
					}else if(item.Payload.Rejected)
					{
						chatLabel.TextKey = "_t Your request t_" + itemText + "_t for t_ \n" + megaRequestType + " _t rejected by t_" + To;
					}else if(item.Payload.Canceled)
					{
						chatLabel.TextKey = "_t You canceled the request t_ \n" + itemText + " _t for t_ " + megaRequestType + "_t from t_" + To;
					}else{
						chatLabel.TextKey = "_t You request t_"+ itemText + "_t from t_ \n" + To + "_t for t_" + megaRequestType;
						cancelButton.gameObject.SetActive(true);
						cancelButton.BroadcastMessage("Update");
					}
				}

				sendButton.gameObject.SetActive(item.Name != prof.Name && !item.Payload.Accepted && !item.Payload.Rejected && !item.Payload.Canceled);
				if(sendButton.gameObject.activeSelf)
				{
					sendButton.BroadcastMessage("Update");
				}

				claimButton.gameObject.SetActive(false);
				goldClaimButton.gameObject.SetActive(false);

				if(rejectButton != null){
					rejectButton.gameObject.SetActive(false);
				}
			}
		}
		else{
			fuelGiftImage.transform.parent.gameObject.SetActive(false);
			chatLabel.TextKey = item.Message;
		}


		nameLabel.TextKey = item.Nickname;

        // For the local player's own messages, the shown name is replaced by the profile's
        // Facebook name.
        if (WizardManager.Current.Profile.Name.Equals(item.Name))
        {
            nameLabel.TextKey = WizardManager.Current.Profile.GetMyFacebookName();
        }
		LorleMex.GameRules.Leauge league = LorleMex.GameRules.GetLeagueByID(item.League);
		leagueImage.File = league.Icon;

		item.SetPhotoTo(faceTexture);
		faceTexture.Refresh();
		
		// item.Time is treated as UTC. For example, 30 seconds ago shows "Now", 90 seconds shows
		// "1 min ago", 5 minutes shows "5 mins ago", 3 hours shows only the local time, and more
		// than a day adds the date.
		TimeSpan ago = DateTime.UtcNow.Subtract(item.Time);
		if(ago.Days > 0){
			timeLabel.TextKey = item.Time.ToLocalTime().ToShortTimeString() + ", " + item.Time.ToLocalTime().ToShortDateString();
		}else if(ago.Hours > 0){
			timeLabel.TextKey = item.Time.ToLocalTime().ToShortTimeString();
		}else if(ago.Minutes > 0){
			if(ago.Minutes > 1)
			{
				timeLabel.TextKey = ago.Minutes.ToString() + " mins ago";
			}else
			{
				timeLabel.TextKey = ago.Minutes.ToString() + " min ago";
			}
		}else
		{
			timeLabel.TextKey = "Now";
		}



		// This check runs last, so an in-progress message overrides the text and every action
		// button set above.
		if(item.inProgress)
		{
			chatLabel.TextKey = "In process...";
			cancelButton.gameObject.SetActive(false);
			claimButton.gameObject.SetActive(false);
			goldClaimButton.gameObject.SetActive(false);
			sendButton.gameObject.SetActive(false);
			if(rejectButton != null){
				rejectButton.gameObject.SetActive(false);
			}
			goldClaimButton.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Dragging or clicking the row closes all four ClanGui popups.
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		hide();
	}
	
	void OnClick()
	{
		hide();
	}
	
	/// <summary>
	/// Accepts an offered gift or rent. A fuel gift is refused while the tank is at MaxFuel. A car
	/// is refused when its market Level minus one exceeds the last unlocked hood; for example,
	/// Level 4 gives 3, which blocks a player whose last unlocked hood is 2.
	/// </summary>
	void onClaimClicked(Action self, object data)
	{
		LorleMex.ProfileV0 prof = WizardManager.Current.Profile;
		

		if( !TelvabexGUI.MainGui.CheckInternetConnection())
		{		
			GuiManager.ShowOKMessage2("Oops!","Check your internet connection and try again","Ok", null,"Generic/dialogues/pr_manager","OKmessageButton");
			return;
		}

		if(item.Payload != null)
		{
			if(item.Payload.Gift != null)
			{
				if(item.Payload.Gift.Fuel > 0)
				{
					if (WizardManager.Current.Profile.Fuel >= WizardManager.Current.Profile.MaxFuel)
					{
						GuiManager.ShowOKMessage2("Full","Your tank is full, claim it later","OK",null,"Generic/dialogues/pr_manager","OKmessageButton");
						return;
					}
				}


				if(!string.IsNullOrEmpty(item.Payload.Gift.CarItemPrdID))
				{
					LorleMex.ProfileV0.Market.Item mitem = prof.MarketPlace.GetItem(item.Payload.Gift.CarItemPrdID);
					
					if(mitem.Level - 1 > prof.GetLastUnlockedHood())
					{
						GuiManager.ShowOKMessage2("Oops!","You haven't unlocked this teir to use this car.","OK",null,"Generic/dialogues/pr_manager","OKmessageButton");
						return;
					}
				}
			}

		if(item.Payload != null)
		{
			if(item.Payload.Rent != null)
			{
				if(item.Payload.Rent.Car != null)
				{
					if(!string.IsNullOrEmpty(item.Payload.Rent.Car.Key))
					{
						LorleMex.ProfileV0.Market.Item mitem = prof.MarketPlace.GetItem(item.Payload.Rent.Car.Key);
						if(mitem.Level - 1 > prof.GetLastUnlockedHood())
						{
							GuiManager.ShowOKMessage2("Oops!","You haven't unlocked this teir to use this car.","OK",null,"Generic/dialogues/pr_manager","OKmessageButton");
							return;
						}
					}
				}
			}
		}
		

		}

		// The message is marked in progress and Accepted is set locally before the redraw, so the
		// row immediately shows its pending state.
		item.serverRevision = WizardManager.Current.Profile.ServerRevision;
		item.inProgress = true;
		WizardExtender.RequestAccepted(WizardManager.Current, item.Payload.RequestId, true);
		item.Payload.Accepted = true;
		oldItem = null;
		SetItem(item);
	}

	/// <summary>
	/// Rejects the offer. It follows the same steps as claiming, but sends false and sets Rejected
	/// locally.
	/// </summary>
	void onRejectClicked(Action self, object data)
	{

		if( !TelvabexGUI.MainGui.CheckInternetConnection())
		{		
			GuiManager.ShowOKMessage2("Oops!","Check your internet connection and try again","Ok", null,"Generic/dialogues/pr_manager","OKmessageButton");
			return;
		}

		item.serverRevision = WizardManager.Current.Profile.ServerRevision;
		item.inProgress = true;
		WizardExtender.RequestAccepted(WizardManager.Current, item.Payload.RequestId, false);
		item.Payload.Rejected = true;
		oldItem = null;
		SetItem(item);
	}

	/// <summary>
	/// Withdraws the local player's own offer or request. Unlike claim and reject, no payload flag
	/// is set here, so the row shows only the in-progress state.
	/// </summary>
	void onCancelClicked(Action self, object data)
	{

		if( !TelvabexGUI.MainGui.CheckInternetConnection())
		{		
			GuiManager.ShowOKMessage2("Oops!","Check your internet connection and try again","Ok", null,"Generic/dialogues/pr_manager","OKmessageButton");
			return;
		}

		item.serverRevision = WizardManager.Current.Profile.ServerRevision;
		item.inProgress = true;
		WizardExtender.CancelRequest(WizardManager.Current, item.Payload.RequestId);
		oldItem = null;
		SetItem(item);
	}
	
	/// <summary>
	/// Fulfils another player's request from the local inventory. Fuel or nos needs a stock above
	/// zero. A car gift needs a matching car in GiftingCars, and if none is found the player is
	/// offered a purchase handled by onBuy and onCancel. A rent request needs an owned, unrented
	/// car or driver.
	/// </summary>
	void onSendClicked(Action self, object data)
	{

		if( !TelvabexGUI.MainGui.CheckInternetConnection())
		{		
			GuiManager.ShowOKMessage2("Oops!","Check your internet connection and try again","Ok", null,"Generic/dialogues/pr_manager","OKmessageButton");
			return;
		}

		LorleMex.ProfileV0 prof = WizardManager.Current.Profile;
		if(item.Payload.Gift != null)
		{
			if(item.Payload.Gift.Fuel > 0)
			{
				if(WizardManager.Current.Profile.Fuel <= 0)
				{
					GuiManager.ShowOKMessage2("Not Enough","You don't have enough fuel","OK",null,"Generic/dialogues/pr_manager","OKmessageButton");
					return;
				}
				item.serverRevision = WizardManager.Current.Profile.ServerRevision;
				item.inProgress = true;
				WizardExtender.RequestAccepted(WizardManager.Current, item.Payload.RequestId, true);
				oldItem = null;
				SetItem(item);
			}else if(item.Payload.Gift.Nos > 0)
			{
				if(WizardManager.Current.Profile.Nitro <= 0)
				{
					GuiManager.ShowOKMessage2("Not Enough","You don't have enough nos","OK",null,"Generic/dialogues/pr_manager","OKmessageButton");
					return;
				}
				item.serverRevision = WizardManager.Current.Profile.ServerRevision;
				item.inProgress = true;
				WizardExtender.RequestAccepted(WizardManager.Current, item.Payload.RequestId, true);
				oldItem = null;
				SetItem(item);
			}else if(!string.IsNullOrEmpty(item.Payload.Gift.CarItemPrdID))
			{

				string carItemPID = item.Payload.Gift.CarItemPrdID;
				
				LorleMex.CarV0 giftCar = prof.Garage.GiftingCars.FirstOrDefault(carItemPID);
				if(giftCar != null)
				{

					item.serverRevision = WizardManager.Current.Profile.ServerRevision;
					item.inProgress = true;
					WizardExtender.RequestAccepted(WizardManager.Current, item.Payload.RequestId, true);
					oldItem = null;
					SetItem(item);
				}else
				{
					GuiManager.ShowMessageTwoButtons2("Oops!","You dont have this car in your gift inventory, whould you like to buy it?","Yes","No",onBuy,onCancel,"Generic/dialogues/pr_manager");
					
				}
			}
		}else if(item.Payload.Rent != null)
		{
			if(item.Payload.Rent.Car != null)
			{
				LorleMex.CarV0 rentingCar = null;
				// The first garage car with the requested key that is not already rented is
				// chosen.
				for(int i = 0; i < prof.Garage.Cars.Count; i++)
				{
					CarV0 _c = prof.Garage.Cars[i];
					if(_c.Key == item.Payload.Rent.Car.Key && !_c.IsRented())
					{
						rentingCar = _c;
						break;
					}
				}
				if(rentingCar != null)
				{
					
					// A snapshot of the car is taken with the profile and sent together with the
					// car object itself in the new Rent.
					CarSnapshot carSnapShot = rentingCar.GetSnapshot(prof);
					
					Rent carRent = new Rent(){
						Car = carSnapShot,
						CarV0 = rentingCar
					};

					item.serverRevision = WizardManager.Current.Profile.ServerRevision;
					item.inProgress = true;
					WizardExtender.RequestAccepted(WizardManager.Current, item.Payload.RequestId, true);

					// The request is accepted and then answered with a private rent offer to the
					// requester, using the request's ExpiresAt. A matching local private message
					// is also added to the clan chat.
					WizardExtender.OfferPrivateRent(WizardManager.Current, item.Name, carRent, item.ExpiresAt);
					ClanGui.Instanse.AddPrivateMessage(item.Name, null, carRent, item.ExpiresAt, RequestType.OfferPrivateRent);
					oldItem = null;
					SetItem(item);
				}else
				{
					GuiManager.ShowOKMessage2("Ops!","You dont have this car to rent it, buy it from market","OK",null,"Generic/dialogues/pr_manager","OKmessageButton");
				}
			}else if(item.Payload.Rent.Driver != null)
			{
				LorleMex.DriverItemV0 rentingDriver = null;
				string cat = item.Payload.Rent.Driver.GetCategory();
	
				for(int i = 0; i < prof.Garage.Drivers.Count; i++)
				{
					DriverItemV0 _c = prof.Garage.Drivers[i];
					// A driver must match both the category and the upgrade level of the requested
					// driver and must not be rented.
					if(_c.category == cat && _c.level == item.Payload.Rent.Driver.Level && !_c.IsRented())
					{
						rentingDriver = _c;
						break;
					}
				}
				
				if(rentingDriver != null)
				{
					WizardExtender.RequestAccepted(WizardManager.Current, item.Payload.RequestId, true);
					
					Rent carRent = new Rent(){
						Driver = rentingDriver.GetSnapshot()
					};

					item.serverRevision = WizardManager.Current.Profile.ServerRevision;
					item.inProgress = true;

					WizardExtender.OfferPrivateRent(WizardManager.Current, item.Name, carRent, item.ExpiresAt);
					ClanGui.Instanse.AddPrivateMessage(item.Name, null, carRent, item.ExpiresAt, RequestType.OfferPrivateRent);
					oldItem = null;
					SetItem(item);
				}else
				{
					// If no driver qualifies, this lookup by category alone separates the case of
					// owning no such driver from the case of owning it at a different level.
					rentingDriver = prof.Garage.Drivers.FirstOrDefault(item.Payload.Rent.Driver.GetCategory());
					if(rentingDriver == null)
						GuiManager.ShowOKMessage2("Ops!","You dont have this driver to rent it, buy it from market","OK",null,"Generic/dialogues/pr_manager","OKmessageButton");
					else
						GuiManager.ShowOKMessage2("Ops!","You dont have this driver with requested upgrade level to rent it, upgrade it","OK",null,"Generic/dialogues/pr_manager","OKmessageButton");
				}
			}
		}
	}

	void onUserInfoClicked(Action self, object data)
	{
		// Hands this message to the report popup before showing it.
		ClanGui.Instanse.reportPopup.Msg = item;
		ClanGui.Instanse.reportPopup.gameObject.SetActive(true);
	}


	/// <summary>
	/// Closes the purchase dialog by destroying its root object. The market item's Category is set
	/// to GiftingCar before it is passed to BuyUtil.BuyCar, with onSucceed and onFailed as
	/// callbacks.
	/// </summary>
	void onBuy(Action self, object data){
		DestroyImmediate(self.transform.root.gameObject,true);
		LorleMex.ProfileV0.Market.Item carItem = WizardManager.Current.Profile.MarketPlace.GetItem(item.Payload.Gift.CarItemPrdID);
		carItem.Category = LorleMex.ProfileV0.Market.Category.GiftingCar;
		BuyUtil.BuyCar(carItem, onSucceed, onFailed);
	}
	void onCancel(Action self, object data){
		DestroyImmediate(self.transform.root.gameObject,true);
	}



	void hide(){
		ClanGui.Instanse.player_Popup.gameObject.SetActive(false);
		ClanGui.Instanse.reportPopup.gameObject.SetActive(false);
		ClanGui.Instanse.clanOfferPopup.gameObject.SetActive(false);
		ClanGui.Instanse.clanRequestPopup.gameObject.SetActive(false);
	}

	/// <summary>
	/// Refreshes the speaker icon when the mute list changes. Before the first SetItem there is no
	/// item, so nothing is done.
	/// </summary>
	void onMuteChanged()
	{
		if(item == null)
		{
			return;
		}
		if(WizardManager.Current.Profile.MutedFriends.Contains(item.Name))
		{
			userInfoImage.File = "chat/speaker_disable";
		}else
		{
			userInfoImage.File = "chat/speaker";
		}
	}

	/// <summary>
	/// After a purchase, this checks the gifting inventory again and accepts the request if the car
	/// is now there. Otherwise it shows the buy prompt again.
	/// </summary>
	void onSucceed(){
		string carItemPID = item.Payload.Gift.CarItemPrdID;
		
		LorleMex.CarV0 giftCar = WizardManager.Current.Profile.Garage.GiftingCars.FirstOrDefault(carItemPID);
		if(giftCar != null)
		{
			item.serverRevision = WizardManager.Current.Profile.ServerRevision;
			item.inProgress = true;
			WizardExtender.RequestAccepted(WizardManager.Current, item.Payload.RequestId, true);
			oldItem = null;
			SetItem(item);
		}else
		{
			GuiManager.ShowMessageTwoButtons2("Oops!","You dont have this car in your gift inventory, whould you like to buy it?","OK","No",onBuy,onCancel,"Generic/dialogues/pr_manager");
			
		}
	}
	void onFailed(){
	}
}
