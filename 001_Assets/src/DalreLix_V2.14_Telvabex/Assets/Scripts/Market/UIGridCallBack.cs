using UnityEngine;

// Put on each page of a market list: when the page's UIGridSelected selects it, the market is told with
// OnPageSelection.
public class UIGridCallBack : MonoBehaviour
{
    public string functionName = "OnPageSelection";

    void OnSelectItem()
    {
        SendMessageUpwards(functionName, SendMessageOptions.DontRequireReceiver);
    }
}
