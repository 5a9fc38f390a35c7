/*
 * Searches clans by name. The button starts a coroutine that posts the input text to the profile
 * server's GetClans endpoint while a progress object is shown. The returned clans then fill the
 * draggable list, or the server's error text is shown in red for five seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using LorleMex;
using static LorleMex.Wizard;

using LitJson;
using UnityEngine;

public class SearchClanGui : MonoBehaviour
{		
	
	public UIInputDynamic searchClanInput;
	public Action searchClanButton;
	public UIDraggableRoot searchClansList;
	
	private void Start ()
	{
		searchClanButton.OnClicked += delegate(Action self, object d)	
		{
			StartCoroutine(GetClans());
		};
	}
	
	private IEnumerator GetClans ()
	{
		GameObject progress = null;
		progress = ClanGui.ShowProgress ();
		
		string clan_name = searchClanInput.text;
		
		WWWForm form = new WWWForm ();
		form.AddField ("name", clan_name);
		
		WWW www = new WWW (Config.ProfileServerUrl + "/Api/GetClans", form);		
		yield return www;

		// The progress object is removed before the reply is checked, so it also disappears on
		// network or parse failures.
		if (progress)
		{
			Destroy(progress);	
		}


		if (www.error == null)
		{
			try
			{
				GetClansReply reply = JsonMapper.ToObject <GetClansReply> (www.text);
				
				if (reply.error == null)
				{	
					List <ClanRecord> items = new List <ClanRecord> ();
					serverUtiles.AddRange (items, reply.clans);
					
					searchClansList.Items = items;
				}
				else
				{
					GuiManager._ShowMessage (reply.error, 5.0f, Color.red);
				}
			}
			catch (Exception e)
			{
				Debug.LogException (e);
			}
		}
		else
		{
			Debug.LogError (www.error);
		}
	}
}
