/*
 * Shows one driver in a clan profile list: its icon and, while the driver is rented, a countdown
 * to RentedAt plus Config.GoldForDeliveryInMin minutes. SetItem stores the driver, sets the icon
 * and shows the countdown once, and Update then recomputes the same countdown about once per
 * second for as long as a driver is set.
 */
using UnityEngine;

public class ClanProfileDriverGui : MonoBehaviour 
{
    public UITextureDynamic image;
    public UILabelDynamic coolDownLabel;

    UIDraggableRoot draggable;
    object oldItem;
    public LorleMex.DriverItemV0 driver;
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
        // The drag root is looked up only on the first SetItem; d is used without a check, so a
        // UIDragRoot must be on this GameObject.
        if (draggable == null)
        {
            UIDragRoot d = gameObject.GetComponent<UIDragRoot>();
            draggable = d.draggable;
        }
        if (oldItem == item) return;
        driver = (LorleMex.DriverItemV0)item;
        image.File = driver.GetIcon();

        if (coolDownLabel != null)
        {
            if (driver.IsRented())
            {
                System.DateTime endTime = driver.RentedAt.AddMinutes(Config.GoldForDeliveryInMin);
                System.TimeSpan timeLeft = endTime - System.DateTime.UtcNow;
                // Minutes and Seconds are parts of the remaining span, joined without padding,
                // e.g. 2 min 5 s gives "2 : 5".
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
        // Update does nothing until SetItem has given a driver, and nothing at all when no
        // cooldown label is wired.
        if (driver == null) return;
        if (coolDownLabel == null)
        {
            return;
        }

        elapsed += Time.deltaTime;
        // The one-second gate limits the label rebuild to about once per second instead of every
        // frame.
        if (elapsed > 1f)
        {
            elapsed = 0f;

            if (driver.IsRented())
            {
                System.DateTime endTime = driver.RentedAt.AddMinutes(Config.GoldForDeliveryInMin);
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
