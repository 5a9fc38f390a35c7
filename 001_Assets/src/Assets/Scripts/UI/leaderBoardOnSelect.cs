using UnityEngine;

public class leaderBoardOnSelect : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    void OnSelectItem()
    {

    }

    void OnUnSelectItem()
    {

    }
}
