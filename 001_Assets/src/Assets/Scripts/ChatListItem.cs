/*
 * Plain data holder for one chat list entry; the constructor sets nothing.
 */
using UnityEngine;
using static LorleMex.Wizard;

public class ChatListItem {
	public string name;
	public string league;
	public string facePhoto;
	/// <summary>
	/// Starts as a single space rather than empty.
	/// </summary>
	public string text = " ";

	public ChatListItem()
	{
	}
}
