/*
 * Shows one car in a clan profile list: its readable name, its image and, while the car is rented,
 * a countdown to RentedAt plus Config.GoldForDeliveryInMin minutes. SetItem fills the row and sets
 * the countdown once, then Update recomputes it about once per second from the car field that
 * SetItem stored, so both places must keep the same formula.
 */
using UnityEngine;

public class ClanProfileCarGui : MonoBehaviour
{
    public UILabelDynamic name;
    public MeshRenderer image;
    public UILabelDynamic coolDownLabel;
    UIDraggableRoot draggable;
    object oldItem;
    public LorleMex.CarV0 car;
    float elapsed = 0f;

    void Start()
    {
        if (coolDownLabel)
        {
            coolDownLabel.TextKey = " ";
        }
    }

    void SetItem(object item)
    {
        // The drag root is fetched once, on the first SetItem; a UIDragRoot must sit on the same
        // GameObject, because d is used without a null check.
        if (draggable == null)
        {
            UIDragRoot d = gameObject.GetComponent<UIDragRoot>();
            draggable = d.draggable;
        }
        // A repeated call with the same object reference returns here, so the name and image are
        // rebuilt only when the row gets a different car.
        if (oldItem == item) return;
        oldItem = item;
        car = (LorleMex.CarV0)item;
        name.TextKey = car.ReadableName;
        car.SetCarImageTo(image);

        if (coolDownLabel)
        {
            if (car.IsRented())
            {
                System.DateTime endTime = car.RentedAt.AddMinutes(Config.GoldForDeliveryInMin);
                System.TimeSpan timeLeft = endTime - System.DateTime.UtcNow;
                // Uses the Minutes and Seconds parts of the span without padding: 4 min 7 s left
                // shows "4 : 7".
                coolDownLabel.TextKey = timeLeft.Minutes + " : " + timeLeft.Seconds;
            }
            else
            {
                coolDownLabel.TextKey = string.Empty;
            }
        }
    }

    void Update()
    {
        // Nothing ticks until SetItem has assigned a car, and rows with no cooldown label never
        // tick.
        if (car == null) return;
        if (coolDownLabel == null)
        {
            return;
        }

        elapsed += Time.deltaTime;
        // elapsed goes back to zero rather than down by one second, so refreshes are spaced by at
        // least one second plus part of a frame.
        if (elapsed > 1f)
        {
            elapsed = 0f;

            if (car.IsRented())
            {
                System.DateTime endTime = car.RentedAt.AddMinutes(Config.GoldForDeliveryInMin);
                System.TimeSpan timeLeft = endTime - System.DateTime.UtcNow;
                coolDownLabel.TextKey = timeLeft.Minutes + " : " + timeLeft.Seconds;
            }
            else
            {
                coolDownLabel.TextKey = string.Empty;
            }
        }
    }
}
