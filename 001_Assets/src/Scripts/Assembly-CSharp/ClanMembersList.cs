/*
 * Gives an array of clan members to the child drag list as its items, then calls Drag with a zero
 * offset. The clan argument is not read.
 */
using LorleMex;
using UnityEngine;

public class ClanMembersList : MonoBehaviour 
{		
	public GameObject ItemTemplate;
	
	void OnEnable ()
	{
	}
	
	public void FillWith(Wizard.ClanMemberReply[] members,  Wizard.ViewClanReply clan)
	{						
		UIDraggableRoot droot = gameObject.GetComponentInChildren<UIDraggableRoot>();
		droot.Items = members;
		droot.Drag(Vector2.zero);
	}
}
