/*
 * Wires eight offer and request buttons for cars, drivers, Nos and fuel to click handlers.
 * Offering a car loads the MyCars prefab, sets it to show cars with the driver hidden at the last
 * unlocked hood, and subscribes onOfferCarSelected. That handler reads the chosen car from the
 * garage and destroys the selection screen's root. The other seven handlers have empty bodies.
 */
using UnityEngine;
using LorleMex;
using static LorleMex.Wizard;
using TelvabexGUI_NS;

// Here are messages and buttons to send and recieve gifts
public class GiftClanGui : MonoBehaviour
{
    // Offer buttons
    public Action offerCarButton;
    public Action requestCarButton;
    public Action offerDriverButton;
    public Action requestDriverButton;
    public Action offerNosButton;
    public Action requestNosButton;
    public Action offerFuelButton;
    public Action requestFuelButton;


    void Start()
    {
        offerCarButton.OnClicked += onOfferCarClicked;
        requestCarButton.OnClicked += onRequestCarClicked;
        offerDriverButton.OnClicked += onOfferDriverClicked;
        requestDriverButton.OnClicked += onRequestDriverClicked;
        offerNosButton.OnClicked += onOfferNosClicked;
        requestNosButton.OnClicked += onRequestNosClicked;
        offerFuelButton.OnClicked += onOfferFuelClicked;
        requestFuelButton.OnClicked += onRequestFuelClicked;
    }

    void onOfferCarClicked(Action self, object data)
    {
        // Loaded by name from Resources; the instance is renamed so it does not carry the
        // "(Clone)" suffix.
        GameObject myCarsPrefab = (GameObject)Resources.Load("MyCars", typeof(GameObject));
        GameObject instance = (GameObject)Instantiate(myCarsPrefab);
        instance.name = "MyCars";
        MyCars myCars = instance.GetComponent<MyCars>();
        myCars.insertToSlot = -1;
        myCars.OnCarSelected += onOfferCarSelected;
        ProfileV0 profile = WizardManager.Current.Profile;

        myCars.ShowCarWithEmptyDriver = true;
        myCars.HideDriver = true;
        myCars.guiHood = profile.GetLastUnlockedHood();
    }

    void onOfferCarSelected(Action self, object data)
    {
        ProfileV0 profile = WizardManager.Current.Profile;

        // data is a Vector2 whose x holds the car's garage index, truncated to an int by the cast.
        Vector2 vec = (Vector2)data;
        int carIndexInGarage = (int)vec.x;

        CarV0 car = profile.Garage.Cars[carIndexInGarage];

        // Destroys the root of the sender's hierarchy at once; the true flag also permits
        // destroying assets.
        DestroyImmediate(self.transform.root.gameObject, true);
    }

    void onRequestCarClicked(Action self, object data)
    {

    }

    void onOfferDriverClicked(Action self, object data)
    {

    }

    void onRequestDriverClicked(Action self, object data)
    {

    }

    void onOfferNosClicked(Action self, object data)
    {

    }

    void onRequestNosClicked(Action self, object data)
    {

    }

    void onOfferFuelClicked(Action self, object data)
    {

    }

    void onRequestFuelClicked(Action self, object data)
    {

    }
}
