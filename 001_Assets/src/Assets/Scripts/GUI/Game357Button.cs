/*
 * Unity message handlers for start, update, click and item selection, all with empty bodies.
 */
using UnityEngine;
using LorleMex;

public class Game357Button : MonoBehaviour
{
	void Start()
	{
        
    }
	
	void Update()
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
