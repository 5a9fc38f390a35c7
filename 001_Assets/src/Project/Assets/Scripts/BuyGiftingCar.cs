/*
 * Panel for buying a car as a gift for a clan member. FillWithGiftingCars fills carssList with
 * copies of the market cars, recategorised as GiftingCar, keeping those that cost gold or are
 * bought in-app. Start wires each list item's Action to onCarClicked and the close button to
 * onCloseClicked. A car click passes that item to BuyUtil.BuyCar, whose success or failure
 * callback hides the panel. With ShowInventry set, success and closing reopen ClanGui's car
 * selection for Member.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyGiftingCar :  MonoBehaviour
{
    public UIDraggableRoot  carssList;
    public Action           closeButton;



    LorleMex.Wizard.ClanMemberReply         member;
    public LorleMex.Wizard.ClanMemberReply  Member { get {return member;} set {member=value;} }
    
    
    public bool     ShowInventry = false;
    
    LorleMex.ProfileV0.Market.Item      item;
    LorleMex.CarV0                      car;


    // Use this for initialization
    void Start() 
    {
        // Only the GuiItems present at Start get the click handler; items in each need an Action
        // component.
        UIDragRoot[] items = carssList.GuiItems;

        for (int i = 0; i < items.Length; i++)
        {
            items[i].GetComponent<Action>().OnClicked+=new Action.OnClickedHandler(onCarClicked);
        }



        closeButton.OnClicked+=new Action.OnClickedHandler(onCloseClicked);

    }




    public void FillWithGiftingCars()
    {
        LorleMex.ProfileV0          profile = WizardManager.Current.Profile;

        List<LorleMex.ProfileV0.Market.Item>       allCars     = profile.MarketPlace.GetAllItemsByCategory(LorleMex.ProfileV0.Market.Category.Car);
        List<LorleMex.ProfileV0.Market.Item>       availableCars  = new List<LorleMex.ProfileV0.Market.Item>();

        for (int i = 0; i < allCars.Count; i++)
        {
            // Category and Data are changed on the result of CreateCopy, not on the item held in
            // the marketplace list.
            LorleMex.ProfileV0.Market.Item item = allCars[i].CreateCopy();
            item.Category = LorleMex.ProfileV0.Market.Category.GiftingCar;

            // Item.Data must hold a CarV0 here; the copy is tuned and stored back into the copied
            // item.
            LorleMex.CarV0 car = (LorleMex.CarV0)item.Data;
            car = car.CreateCopy();
            LorleMex.CarItem.setupTune(profile, car, -1);
            item.Data = car;

                // A car with Gold 50 is listed whatever its flags; a car with Gold 0 is listed
                // only when BuyFromInApp is true.
                if (item.Gold > 0)
                {
                    availableCars.Add(item);
                }
                else
                {
                    if (car.BuyFromInApp)
                        availableCars.Add(item);
                }
        }

        carssList.Items = availableCars;
    }


    private void onCarClicked(Action self, object data)
    {
        GiftingCarItem tempItem = self.GetComponent<GiftingCarItem>();
        // The chosen item is kept in the field and passed on to BuyUtil.BuyCar.
        this.item = tempItem.item;
        BuyUtil.BuyCar(item, new System.Action(onSucceed), new System.Action(onFailed), true);
    }

    private void onSucceed()
    {
        if (ShowInventry)
        {
            ClanGui.Instanse.ShowCarsSelection(true, true, member, WizardManager.Current.Profile.Garage.GiftingCars.ToList(),true);
        }
        gameObject.SetActive(false);
    }

    private void onFailed()
    {
        gameObject.SetActive(false);

    }

    private void onCloseClicked(Action self, object data)
    {
        // The panel is hidden before the car selection is reopened.
        gameObject.SetActive(false);
        if (ShowInventry)
        {
            ClanGui.Instanse.ShowCarsSelection(true, true, member, WizardManager.Current.Profile.Garage.GiftingCars.ToList(),true);
        }
    }
}
