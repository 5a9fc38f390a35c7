/*
 * Holds the private chat list and its messages. Each time the panel is enabled, it stops the clan
 * controller's LoadClanPrivateChatRoutine and starts it again with 4f, so only one copy runs at a
 * time.
 */
using System.Collections.Generic;
using LorleMex;
using UnityEngine;

public class ClanPrivateChatGui : MonoBehaviour
{
	public UIDraggableRoot chatList;
	
	ClanGui clanGui;
	public List<Wizard.MessageReply> Messages = new List<Wizard.MessageReply>();
	
	void Start ()
	{
		clanGui = ClanGui.Instanse;
	}
	
	void OnEnable()
	{
		if(clanGui == null)
		{
			clanGui = ClanGui.Instanse;
		}
		clanGui.StopCoroutine("LoadClanPrivateChatRoutine");
		clanGui.StartCoroutine("LoadClanPrivateChatRoutine", 4f);
	}
}
