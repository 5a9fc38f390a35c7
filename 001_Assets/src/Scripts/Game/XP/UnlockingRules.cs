/*
 * Holds one inspector-set integer, the XP amount required for unlocking.
 */
using UnityEngine;

public class UnlockingRules : MonoBehaviour
{
	public int requiredXP;

	void Start ()
	{
	}
}
