/*
 * Extension methods on LorleMex.Wizard that turn game actions (purchases, deliveries, driver
 * training, friend and clan requests, logging, rewarded videos) into V0_ action objects. Each
 * method fills an action with its arguments and passes it to go.DefaultActionV0, returning that
 * call's bool. Only RequestAccepted can return false without calling it, and StartTraining and
 * FinishTraining also change the profile's money first. One static field, shared by every wizard
 * instance, gates request acceptance by server revision.
 */
using UnityEngine;
using LorleMex;
using System;
using LitJson;

public static class WizardExtender
{
	/// <summary>
	/// Server revision at which RequestAccepted last went through. It is shared by all calls and
	/// all Wizard instances, and starts at 0.
	/// </summary>
	static int lastAcceptRevision = 0;
	
	//Snapshot
	public static bool CreateProfileSnapshot(this LorleMex.Wizard go)
	{
		// The snapshot action is built from the wizard's own current Profile.
		return go.DefaultActionV0(new V0_ProfileSnapshot(go.Profile));
	}

	public static bool SetCarNumberPlate(this LorleMex.Wizard go, int carIndex, int numberPlateIndex)
	{
		return go.DefaultActionV0(new V0_ApplyCarNumber
		{
			CarIndex = carIndex, NumberPlateIndex = numberPlateIndex
		});
	}

	public static bool BuyFuel(this LorleMex.Wizard go, double fuel)
	{
		// The fuel amount is passed on as given, with no local check against the profile.
		return go.DefaultActionV0(new V0_BuyFuel { Fuel = fuel });	
	}

	public static bool BuyGems(this LorleMex.Wizard go, int gems, string transactionIdentifier, string transactionReciept)
	{
		// The store transaction identifier and receipt are passed on unchanged with the gem count.
		// BuyMoney below does the same with a money amount.
		return go.DefaultActionV0(new V0_BuyGems
		{
			Gems = gems, TransactionIdentifier = transactionIdentifier, TransactionReceipt = transactionReciept
		});
	}
	public static bool BuyMoney(this LorleMex.Wizard go, double money, string transactionIdentifier, string transactionReciept)
	{
		return go.DefaultActionV0(new V0_BuyMoney
		{
			Money = money, TransactionIdentifier = transactionIdentifier, TransactionReceipt = transactionReciept
		});					
	}
	
	public static bool BuyShield(this LorleMex.Wizard go, System.DateTime creationDate, LorleMex.ProfileV0.Shield.ShieldType type, int gems)
	{
		return go.DefaultActionV0(new V0_BuyShield
		{
			CreatedAt = creationDate, ShieldType = type, Gems = gems
		});		
	}
	
    public static bool ChangePrimaryCar( this LorleMex.Wizard go, int carIndex )
    {
        return go.DefaultActionV0( new V0_ChangePrimaryCar { Car = carIndex });
    }
	
	public static bool ChangeTutorial(this LorleMex.Wizard go, double amount, double addmoney, int addgems)
	{
		// Amount, AddMoney and AddGems go into the action as given. IncreaseTutorial further down
		// builds a similar action that also carries AddNitro.
		return go.DefaultActionV0(new V0_ChangeTutorial { Amount = amount, AddMoney = addmoney, AddGems = addgems});
	}
  	
	public static bool ClaimClanReward(this LorleMex.Wizard go)
	{
		return go.DefaultActionV0(new ClaimClanReward());
	}

	public static bool RecieveGift(this LorleMex.Wizard go, int id, int type, string senderName, string payload, bool accept)
	{
		// Date is stamped with UtcNow when this call builds the action, not a time from the gift
		// itself. ClaimRequest below fills the same fields into a V0_ClaimRequest.
		return go.DefaultActionV0(new V0_ClaimGift
		{
			RequestID = id,
			Type = type,
			SenderName = senderName,
			Payload = payload,
			Accepted = accept,
			Date = System.DateTime.UtcNow
		});
	}

	public static bool ClaimRequest(this LorleMex.Wizard go, int id, int type, string senderName, string payload, bool accept)
	{
		return go.DefaultActionV0(new V0_ClaimRequest
		{
			RequestID = id,
			Type = type,
			SenderName = senderName,
			Payload = payload,
			Accepted = accept,
			Date = System.DateTime.UtcNow
		});
	}
	
	public static bool Delivery(this LorleMex.Wizard go, V0_Delivery.ItemType type, int index, int gems, System.DateTime deliverAt)
	{
		// The three delivery methods share V0_Delivery and differ only in how they name the item.
		// This one sets Index, BundleDelivery sets a string Key instead, and UpgradeDelivery sets
		// both CarIndex and Index. Each one stores the enum type as an int.
		return go.DefaultActionV0(new V0_Delivery
		{
			Type = ((int)type),
			Index = index,
			Gems = gems,
			DeliverAt = deliverAt,
		});
	}
	
	public static bool BundleDelivery(this LorleMex.Wizard go, V0_Delivery.ItemType type, string key, int gems, System.DateTime deliverAt)
	{
		return go.DefaultActionV0(new V0_Delivery
		{
			Type = ((int)type),
			Key = key,
			Gems = gems,
			DeliverAt = deliverAt,
		});
	}
	
	public static bool UpgradeDelivery(this LorleMex.Wizard go, V0_Delivery.ItemType type, int carIndex, int index, int gems, System.DateTime deliverAt)
	{
		return go.DefaultActionV0(new V0_Delivery
		{
			Type = ((int)type),
			Index = index,
			CarIndex = carIndex,
			Gems = gems,
			DeliverAt = deliverAt,
		});
	}
	
	public static bool StartTraining(this LorleMex.Wizard go, int driverIndex)
	{
        // The driver is looked up by the same index the action carries, so the local money change
        // and the action refer to the same driver.
        V0_DriverTraining stName = new V0_DriverTraining();
		stName.DriverIndex = driverIndex;
        LorleMex.DriverItemV0 driver = go.Profile.Garage.Drivers[stName.DriverIndex];
        // Money is deducted here, and the money-changed event fired, before the action is passed
        // on. If trainingCost is above Money, nothing is deducted, but the action is still passed
        // on. Example: Money 500 and cost 200 leaves 300; Money 100 and cost 200 leaves 100.
        if(driver.trainingCost <= go.Profile.Money){
            go.Profile.Money -= driver.trainingCost;
            go.Profile.OnMoneyChangedFire();
        }
		return go.DefaultActionV0(stName);
	}
	
    public static bool FinishTraining(this LorleMex.Wizard go, int driverIndex)
    {
        V0_DriverTraining stName = new V0_DriverTraining();
        stName.DriverIndex = driverIndex;
        LorleMex.DriverItemV0 driver = go.Profile.Garage.Drivers[stName.DriverIndex];
        // Same steps as StartTraining: the same action type, the same conditional deduction and
        // event, and then the action is passed on.
        if(driver.trainingCost <= go.Profile.Money){
            go.Profile.Money -= driver.trainingCost;
            go.Profile.OnMoneyChangedFire();
        }
        return go.DefaultActionV0(stName);
    }
    
	public static bool IncreaseTutorial(this LorleMex.Wizard go, double amount, double addmoney, int addgems, double addNitro)
	{
		return go.DefaultActionV0(new V0_IncreaseTutorial { Amount = amount, AddMoney = addmoney, AddGems = addgems, AddNitro = addNitro});
	}
	
	public static bool InviteFriends(this LorleMex.Wizard go, string myfacebookId, string[] friend_ids)
	{
		return go.DefaultActionV0(new V0_InviteFriends{ MyFacebookID = myfacebookId, Friends = friend_ids });
	}

	public static bool Log(this LorleMex.Wizard go, string type)
	{
		return go.DefaultActionV0(new V0_Log { Type = type});
	}

	/// <summary>
	/// The Log overloads differ only in which of Msg, Str and Int they set. Fields a given overload
	/// leaves out keep whatever value a new V0_Log gives them.
	/// </summary>
	public static bool Log(this LorleMex.Wizard go, string type, string msg)
	{
		return go.DefaultActionV0(new V0_Log { Type = type, Msg = msg});
	}

	public static bool Log(this LorleMex.Wizard go, string type, string msg, string str)
	{
		return go.DefaultActionV0(new V0_Log { Type = type, Msg = msg, Str = str});
	}

	public static bool Log(this LorleMex.Wizard go, string type, string msg, int _int)
	{
		return go.DefaultActionV0(new V0_Log { Type = type, Msg = msg, Int = _int });
	}

	public static bool Log(this LorleMex .Wizard go, string type, string msg, string str, int _int)
	{
		return go.DefaultActionV0(new V0_Log() { Type = type, Msg = msg, Str = str, Int = _int });
	}
    
	public static bool MuteFriend(this LorleMex.Wizard go, string id)
	{
		return go.DefaultActionV0(new V0_MuteFriend() { ID = id });
	}
	
	public static bool UnMuteFriend(this LorleMex.Wizard go, string id)
	{
		return go.DefaultActionV0(new V0_UnMuteFriend() { ID = id });		
	}
	
	public static bool RefillTank(this LorleMex.Wizard go, int fuelIndex)
	{
        // Only the fuel index is sent. The fill amount is not worked out here.
        V0_RefillTank refillTank = new V0_RefillTank();
        refillTank.FuelIndex = fuelIndex;
        return go.DefaultActionV0(refillTank);
    }
    
    public static bool RequestFriends(this LorleMex.Wizard go, string myfacebookId, string[] friend_ids, int type, string payload)
    {
        // Addressed by the caller's Facebook ID plus friend IDs. RequestAny instead sends friend
        // IDs together with profile IDs and no Facebook ID.
        return go.DefaultActionV0(new V0_Request { MyFacebookID = myfacebookId, Friends = friend_ids, Type = type, Payload = payload});
    }
    
    public static bool RequestAny(this LorleMex.Wizard go, string[] friend_ids, string[] profile_ids, int type, string payload)
    {
        return go.DefaultActionV0(new V0_Request { Friends = friend_ids, Profiles = profile_ids, Type = type, Payload = payload});
    }
    
	public static bool RequestClanGift(this LorleMex.Wizard go, int clanId, LorleMex.Wizard.Gift gift, System.DateTime expiresAt)
    {
        // The clan, private and global Request and Offer methods all build V0_Request and differ
        // only in targeting and RequestType. Clan variants set ClanID, private variants wrap one
        // profile ID in a one-element Profiles array, and global variants set neither. The Offer
        // methods below repeat this shape with the Offer_ request types.
        return go.DefaultActionV0(new V0_Request{ ClanID = clanId, Type = (int)LorleMex.Wizard.RequestType.Gift_Clan, Gift = gift, ExpiresAt = expiresAt });
    }
    
    public static bool RequestClanRent( this LorleMex.Wizard go, int clanId, LorleMex.Wizard.Rent rent, System.DateTime expiresAt )
    {
        return go.DefaultActionV0(new V0_Request{ ClanID = clanId, Type = (int)LorleMex.Wizard.RequestType.Rent_Clan, Rent = rent, ExpiresAt = expiresAt});
    }
    
    public static bool RequestPrivateGift( this LorleMex.Wizard go, string profileId, LorleMex.Wizard.Gift gift, System.DateTime expiresAt )
    {
        return go.DefaultActionV0(new V0_Request{ Profiles = new string[] { profileId }, Type = (int)LorleMex.Wizard.RequestType.Gift_Me, Gift = gift, ExpiresAt = expiresAt });
    }
    
    public static bool RequestPrivateRent( this LorleMex.Wizard go, string profileId, LorleMex.Wizard.Rent rent, System.DateTime expiresAt )
    {
        return go.DefaultActionV0(new V0_Request { Profiles = new string[] { profileId }, Type = (int)LorleMex.Wizard.RequestType.Rent_Me, Rent = rent, ExpiresAt = expiresAt});
    }
    
    public static bool RequestGlobalGift(this LorleMex.Wizard go, LorleMex.Wizard.Gift gift, System.DateTime expiresAt)
    {
        return go.DefaultActionV0(new V0_Request{ Type = (int)LorleMex.Wizard.RequestType.Gift_Friends, Gift = gift, ExpiresAt = expiresAt});
    }
    
    public static bool RequestGlobalRent(this LorleMex.Wizard go, LorleMex.Wizard.Rent rent, System.DateTime expiresAt)
    {
        return go.DefaultActionV0(new V0_Request { Type = (int)LorleMex.Wizard.RequestType.Rent_Friends, Rent = rent, ExpiresAt = expiresAt});
    }
	
	public static bool OfferClanGift(this LorleMex.Wizard go, int clanId, LorleMex.Wizard.Gift gift, System.DateTime expiresAt)
    {
        return go.DefaultActionV0(new V0_Request{ ClanID = clanId, Type = (int)LorleMex.Wizard.RequestType.Offer_Gift_Clan, Gift = gift, ExpiresAt = expiresAt });
    }
    
    public static bool OfferClanRent( this LorleMex.Wizard go, int clanId, LorleMex.Wizard.Rent rent, System.DateTime expiresAt )
    {
        return go.DefaultActionV0(new V0_Request{ ClanID = clanId, Type = (int)LorleMex.Wizard.RequestType.Offer_Rent_Clan, Rent = rent, ExpiresAt = expiresAt});
    }
    
    public static bool OfferPrivateGift( this LorleMex.Wizard go, string profileId, LorleMex.Wizard.Gift gift, System.DateTime expiresAt )
    {
        return go.DefaultActionV0(new V0_Request{ Profiles = new string[] { profileId }, Type = (int)LorleMex.Wizard.RequestType.Offer_Gift_Me, Gift = gift, ExpiresAt = expiresAt });
    }
    
    public static bool OfferPrivateRent( this LorleMex.Wizard go, string profileId, LorleMex.Wizard.Rent rent, System.DateTime expiresAt )
    {
        return go.DefaultActionV0(new V0_Request { Profiles = new string[] { profileId }, Type = (int)LorleMex.Wizard.RequestType.Offer_Rent_Me, Rent = rent, ExpiresAt = expiresAt});
    }
    
    public static bool OfferGlobalGift(this LorleMex.Wizard go, LorleMex.Wizard.Gift gift, System.DateTime expiresAt)
    {
        return go.DefaultActionV0(new V0_Request{ Type = (int)LorleMex.Wizard.RequestType.Offer_Gift_Friends, Gift = gift, ExpiresAt = expiresAt});
    }
    
    public static bool OfferGlobalRent(this LorleMex.Wizard go, LorleMex.Wizard.Rent rent, System.DateTime expiresAt)
    {
        return go.DefaultActionV0(new V0_Request { Type = (int)LorleMex.Wizard.RequestType.Offer_Rent_Friends, Rent = rent, ExpiresAt = expiresAt});
    }
    
    public static bool RequestAccepted(this LorleMex.Wizard go, int id, bool accept)  
    {
        // This allows at most one acceptance per server revision, and it reads
        // WizardManager.Current.Profile rather than go.Profile. Example: at revision 5 the first
        // call stores 5 and sends the action. Another call while the revision is still 5 returns
        // false and sends nothing. Once the revision reaches 6, the next call goes through.
        // Because the field starts at 0, a call made while the revision is still 0 also returns
        // false.
        if(lastAcceptRevision == WizardManager.Current.Profile.ServerRevision)
        {
            return false;
        }
        else
        {
            // The revision is stored before DefaultActionV0 runs, so it stays recorded even if
            // that call returns false.
            lastAcceptRevision = WizardManager.Current.Profile.ServerRevision;
        }
        return go.DefaultActionV0(new V0_RequestAccepted{ RequestID = id, Accepted = accept});
    }

    public static bool CancelRequest(this LorleMex.Wizard go, int requestID)
    {
        return go.DefaultActionV0(new V0_RequestCancel{ RequestID = requestID});
    }
    
    public static bool ChangeRequestState(this LorleMex.Wizard go, int requestID, LorleMex.Wizard.RequestState state, string who)
    {
        // The state enum is sent as an int, together with the who string exactly as given.
        return go.DefaultActionV0(new V0_RequestState{ RequestID = requestID, State = ((int)state), Who = who});
    }
    
    public static bool SaveServices( this LorleMex.Wizard go )
	{
        // Only the primary car's service items are sent. PrimaryCar is used as the index into
        // Cars, so it must point at an existing car.
        return go.DefaultActionV0(new V0_SaveService{ ServiceItems = go.Profile.Garage.Cars[go.Profile.Garage.PrimaryCar].ServiceItems});
    }
    
	public static bool UpgradeGarageItem(this LorleMex.Wizard go, int index, int money)
	{
        // DeductMoney is the money amount passed in by the caller and is only placed in the
        // action. No local money change happens here, unlike in the training methods.
        return go.DefaultActionV0( new V0_UpgradeGarageItem{ ItemIndex = index, DeductMoney = money} );
	}

	/*
	* Ad related methods
	*/
    public static bool WatchVideoFuel(this LorleMex.Wizard go, int amount)
    {
        // Date is the UTC time at the moment of the call, and the amount is passed in by the
        // caller.
        return go.DefaultActionV0(new V0_WatchVideoFuel {Amount = amount, Date = System.DateTime.UtcNow });   
    }
    
    public static bool WatchVideoReward(this LorleMex.Wizard go, V0_WatchVideoReward.VideoRewardType rewardType, int amount)
    {
        // The reward type enum is stored as an int, alongside the amount and a UTC timestamp taken
        // at call time.
        return go.DefaultActionV0(new V0_WatchVideoReward {RewardType = (int)rewardType, Amount = amount, Date = System.DateTime.UtcNow });
    }
}
