/*
 * Handles the OnUserDataChanged message only by logging an error; Start is empty.
 */
using UnityEngine;
using LorleMex;

public class GarageOnProfileChanged : MonoBehaviour
{
    void Start()
    {
    }
    void OnUserDataChanged()
    {
        Debug.LogError("fix this");
    }
}
