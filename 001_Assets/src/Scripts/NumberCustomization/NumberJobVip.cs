/*
 * Fetches the unique plate numbers from the profile server once per activation. It lists them for
 * sale through NumberJobCustom.Fill, which wires the buy buttons. A failed request, an unreadable
 * reply or a server error is logged and leaves the list empty.
 */
using UnityEngine;
using System;
using System.Collections;
using LorleMex;
using LitJson;

public class NumberJobVip : MonoBehaviour
{
	public UITable ItemList;
	private bool isActivated = false;

	public void Activate()
	{
		if(isActivated)
			return;
		isActivated = true;
		StartCoroutine(GetVip());
	}

	public void DeActivate()
	{
		isActivated = false;
		StopAllCoroutines();
		// Stopping the coroutine first keeps a late reply from filling the list after it is
		// cleared.
		foreach(Transform child in ItemList.transform)
		{
			Destroy(child.gameObject);
		}
	}

	IEnumerator GetVip()
	{
		var form = new WWWForm();
		form.AddField("name", WizardManager.Current.Profile.Name);

		var ww = new WWW(Config.ProfileServerUrl + "/Api/UniqueNumbers", form);
		yield return ww;

		if(ww.error != null)
		{
			Debug.LogError(ww.error);
			yield break;
		}

		Wizard.UniqueNumbersReply reply = null;
		try
		{
			reply = JsonMapper.ToObject<Wizard.UniqueNumbersReply>(ww.text);
		}
		catch(Exception e)
		{
			Debug.LogException(e);
			yield break;
		}

		if(reply.error != null || reply.numbers == null)
		{
			Debug.LogError(reply.error);
			yield break;
		}

		NumberJobCustom.Fill(this, ItemList, reply.numbers);
	}
}
