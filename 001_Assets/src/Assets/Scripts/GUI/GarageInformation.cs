/*
 * Holds an id plus lock and notification UI references for a garage entry; every method, including
 * the Unity message handlers, has an empty body.
 */
using UnityEngine;
using LorleMex;

public class GarageInformation : MonoBehaviour
{
    public int id;
    public UITexture locked;
    public UITexture notification;
    public UILabel notificationLabel;

    void Start()
    {
    }


    public void UpdateNotification()
    {
    }

    void Update()
    {
    }

    void UpdateTorunmentNotification()
    {

    }

    void OnClick()
    {

    }

    void OnSelectItem()
    {
    }

    void OnUnSelectItem()
    {

    }
}
