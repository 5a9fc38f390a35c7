using UnityEngine;

public class PaggingButtonClick : MonoBehaviour {

    public GameObject targetObject;
    public UIGridSelected grid;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnClick()
    {
        grid.Selected.SendMessage("OnUnSelectItem");
        grid.ForceSelected(targetObject);
    }
}
