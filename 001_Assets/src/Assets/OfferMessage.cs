using UnityEngine;

public class OfferMessage : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        
    }


}
