/*
 * Popup of clan request choices for a car, a driver, fuel or nos. The car choice opens a second
 * dialog where gift, rent or cancel each close this popup and destroy that dialog's root object;
 * the gift and rent paths open car selection for the last unlocked hood with different flags and
 * lists. Fuel and nos requests go to the server at once with a two-hour expiry, and the same
 * request is added locally to the clan messages.
 */
using UnityEngine;

public class ClanRequestPopup : MonoBehaviour
{
    public UILabelDynamic playerNameLabel;

    public Action requestCarButton;
    public Action requestDriverButton;
    public Action requestFuelButton;
    public Action requestNosButton;

    void Start()
    {
        requestCarButton.OnClicked += onRequestCarClicked;
        requestDriverButton.OnClicked += onRequestDriverClicked;
        requestFuelButton.OnClicked += onRequestFuelClicked;
        requestNosButton.OnClicked += onRequestNosClicked;
    }

    void OnDisable()
    {
    }

    void onRequestCarClicked(Action sender, object data)
    {
        // The three captions and handlers are passed in pairs: Gift goes to onGiftCarClicked, Rent
        // to onRentCarClicked, Cancel to onCancel.
        GuiManager.ShowOfferMessage("You now request this as :", "DELIVERY GUY", "Generic/dialogues/character_01",
            "Request gift from your clan team", "Gift", onGiftCarClicked,
            "Request rent from your clan team", "Rent", onRentCarClicked,
            "*Rent works only for single event.", "Cancel", onCancel);
        gameObject.SetActive(false);
    }
    void onGiftCarClicked(Action sender, object data)
    {
        // Gift shows only the garage cars returned for giving at the player's last unlocked hood
        // level.
        int lvl = WizardManager.Current.Profile.GetLastUnlockedHood();
        ClanGui.Instanse.ShowCarsSelection(false, true, null, WizardManager.Current.Profile.Garage.GetAllGiftingCars(lvl), false, lvl);
        gameObject.SetActive(false);
        // sender is a button inside the offer dialog, so its transform root is the dialog object,
        // which is destroyed after the choice.
        Destroy(sender.transform.root.gameObject);
    }
    void onRentCarClicked(Action sender, object data)
    {
        int lvl = WizardManager.Current.Profile.GetLastUnlockedHood();
        // Rent passes false and a null car list instead of the gift list, leaving selection of
        // rentable cars to ShowCarsSelection.
        ClanGui.Instanse.ShowCarsSelection(false, false, null, null, false, lvl);
        gameObject.SetActive(false);
        Destroy(sender.transform.root.gameObject);
    }
    void onCancel(Action sender, object data)
    {
        gameObject.SetActive(false);
        Destroy(sender.transform.root.gameObject);
    }

    void onRequestDriverClicked(Action sender, object data)
    {
        // Drivers have no gift or rent step; the driver selection opens directly.
        ClanGui.Instanse.ShowDriversSelection(false, null, null);
        gameObject.SetActive(false);
    }
    void onRequestFuelClicked(Action sender, object data)
    {
        // Asks the clan for one unit of fuel; CarItemPrdID is empty because no car is involved,
        // and the request expires two hours from now in UTC.
        WizardExtender.RequestClanGift(WizardManager.Current, ClanGui.Instanse.myClanId, new LorleMex.Wizard.Gift() { CarItemPrdID = string.Empty, Fuel = 1 }, System.DateTime.UtcNow.AddHours(2));
        gameObject.SetActive(false);

        // add the request it posts because server dosn't brodcast back message to sender
        ClanGui.Instanse.AddClanMessage(ClanGui.Instanse.myClanId, new LorleMex.Wizard.Gift() { CarItemPrdID = string.Empty, Fuel = 1 }, null, System.DateTime.UtcNow.AddHours(2), LorleMex.Wizard.RequestType.RequestClanGift);
    }
    void onRequestNosClicked(Action sender, object data)
    {
        // Same as the fuel request but for one nos, with the same two-hour UTC expiry.
        WizardExtender.RequestClanGift(WizardManager.Current, ClanGui.Instanse.myClanId, new LorleMex.Wizard.Gift() { CarItemPrdID = string.Empty, Nos = 1 }, System.DateTime.UtcNow.AddHours(2));
        gameObject.SetActive(false);

        // add the request it posts because server dosn't brodcast back message to sender
        ClanGui.Instanse.AddClanMessage(ClanGui.Instanse.myClanId, new LorleMex.Wizard.Gift() { CarItemPrdID = string.Empty, Nos = 1 }, null, System.DateTime.UtcNow.AddHours(2), LorleMex.Wizard.RequestType.RequestClanGift);
    }
}
