/*
 * On Start, activates the multiplayer_main panel and deactivates five sibling panels, all found by
 * path under Camera/Anchor/Panel; a missing path makes Find return null and throw.
 */
using UnityEngine;


public class MultiplayerMenu : MonoBehaviour
{
    void Start()
    {
        transform.Find("Camera/Anchor/Panel/multiplayer_main").gameObject.SetActive(true);
        transform.Find("Camera/Anchor/Panel/customize").gameObject.SetActive(false);
        transform.Find("Camera/Anchor/Panel/multiplayer_connectionTesting").gameObject.SetActive(false);

        transform.Find("Camera/Anchor/Panel/serverScreen").gameObject.SetActive(false);

        transform.Find("Camera/Anchor/Panel/hostList").gameObject.SetActive(false);


        transform.Find("Camera/Anchor/Panel/name").gameObject.SetActive(false);

    }
}
