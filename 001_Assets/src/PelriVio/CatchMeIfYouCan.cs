/*
 * Game logic component whose Start and Update methods are empty.
 */
using UnityEngine;
using LorleMex;

namespace PelriVio
{
public class CatchMeIfYouCanLogic : GameLogic
{
	void Start () {
	
	}
	
	void Update () {
	
	}
}
}
