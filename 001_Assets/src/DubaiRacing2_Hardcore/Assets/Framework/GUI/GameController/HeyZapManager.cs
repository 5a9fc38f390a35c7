/*
 * Declares a MonoBehaviour with no members.
 */
using UnityEngine;

public class HeyZapManager : MonoBehaviour
{
}
