/*
 * Lists the plates the player owns, each with a sell button. A sale waits for the revision lock to
 * be free, then posts the plate and the profile's pending diff to the profile server. It applies
 * the returned diff and rebuilds the list from the updated garage. Errors are only logged, and the
 * loading indicator stays up for the whole sale.
 */
using UnityEngine;
using System;
using System.Collections;
using LorleMex;
using LitJson;

public class NumberJobMyNumbers : MonoBehaviour
{
	public UITable ItemList;
	private bool isActivated = false;

	public void Activate()
	{
		if(isActivated)
			return;
		isActivated = true;
		reload();
	}

	public void DeActivate()
	{
		isActivated = false;
		StopAllCoroutines();
		clear();
	}

	void clear()
	{
		foreach(Transform child in ItemList.transform)
		{
			Destroy(child.gameObject);
		}
	}

	void reload()
	{
		clear();
		foreach(string number in WizardManager.Current.Profile.Garage.NumberPlates)
		{
			NumberPlateSelect select = NumberJobCustom.AddPlate(ItemList, number);
			if(select == null)
				continue;
			select.SetupNumber(number);
			// The sale runs on this component, so DeActivate's StopAllCoroutines cancels a sale
			// that is still waiting.
			select.OnSellEvent += (sender) => StartCoroutine(DoSell(sender.NumberPlate));
		}
		ItemList.Reposition();
	}

	IEnumerator DoSell(string numberPlate)
	{
		Manager.Instance.ShowLoading("Number plate selling", false, false, false);
		while(WizardManager.Current.LastDiffRevisionLock != -1)
		{
			yield return new WaitForSeconds(1);
		}
		var form = new WWWForm();
		form.AddField("name", WizardManager.Current.Profile.Name);
		form.AddField("number", numberPlate);
		form.AddField("diff", WizardManager.Current.LastDiff());
		var ww = new WWW(Config.ProfileServerUrl + "/Api/SellNumber", form);
		yield return ww;
		if(ww.error == null)
		{
			try
			{
				var reply = JsonMapper.ToObject<Wizard.SellNumberPlateReply>(ww.text);
				if(reply.error == null)
				{
					WizardManager.Current.ApplyDiff(reply.diff, true);
					reload();
				}
				else
				{
					Debug.LogError(reply.error);
				}
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
		}
		else
		{
			Debug.LogError(ww.error);
		}
		Manager.Instance.HideLoading("Number plate selling");
		// Released on every outcome so that queued buys and sells can proceed.
		WizardManager.Current.LastDiffRevisionLock = -1;
	}
}
