/*
 * Opens the shop panel when the attached Action button is clicked, unless an object named
 * "InAppPanel" already exists.
 */
using UnityEngine;

public class InAppPurchaseManager : MonoBehaviour 
{		
    /// <summary>
    /// Requires an Action component on the same GameObject.
    /// </summary>
    void Awake()
    {
        Action button = GetComponent<Action>();
        button.OnClicked += OnShopButton;
    }

    public void OnShopButton(Action self, object data)
    {        		
        GameObject shopObj = GameObject.Find("InAppPanel");
        if (shopObj != null)
			return;

			CreatePrefabCommand.Do(new string[] { "InAppPanel" }, AddToPoolProperty.AddType.AddStack, "MainMenuView");
    }
}
