/*
 * Shows one market car entry. SetItem caches the drag root's draggable on its first call and
 * returns early when the data equals oldData. Otherwise it shows the car's readable name and
 * image.
 */
using UnityEngine;
using LorleMex;

public class GiftingCarItem : MonoBehaviour
{
    public UILabelDynamic name;
    public MeshRenderer image;

    UIDraggableRoot draggable;
    object oldData;
    public ProfileV0.Market.Item item;

    void Start()
    {
    }

    /// <summary>
    /// data must be a ProfileV0.Market.Item whose Data is a CarV0, or the casts throw.
    /// </summary>
    void SetItem(object data)
    {
        if (draggable == null)
        {
            UIDragRoot draggableRoot = gameObject.GetComponent<UIDragRoot>();
            draggable = draggableRoot.draggable;
        }
        if (oldData == data) return;

        item = (ProfileV0.Market.Item)data;

        CarV0 car = (CarV0)item.Data;
        name.TextKey = car.ReadableName;
        car.SetCarImageTo(image);
        
    }

}
