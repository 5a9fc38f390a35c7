/*
 * Holds a service card's NGUI widgets and binds one ServiceInfo2 to them, so the card's slider and
 * service button act for that service.
 */
using UnityEngine;

public class ServiceCard : MonoBehaviour {
    public UISlider serviceProgress;
    public UILabelDynamic serviceTitle;
    public UILabelDynamic serviceDescription;
    public UILabelDynamic servicePrice;
    public UILabelDynamic serviceTime;
    public UIButton serviceButton;
    public UIButton laterButton;

	// Use this for initialization
	void Start () {
	
	}

    public void SetService(ServiceInfo2 sInfo)
    {
        sInfo.progressSlider = serviceProgress;
        UIButtonMessage uim = serviceButton.GetComponent<UIButtonMessage>();
        // NGUI's UIButtonMessage sends functionName to this target, so pressing the button calls
        // StartTimer on the bound service.
        uim.target = sInfo.gameObject;
        uim.functionName = "StartTimer";
    }
}
