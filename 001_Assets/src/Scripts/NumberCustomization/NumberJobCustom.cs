/*
 * Suggests plate numbers for sale as the player types, and holds the plate-list helpers that the
 * other number jobs use too. While active, a coroutine polls the input every frame. Whenever the
 * text changes, it asks the profile server for suggestions and refills the list. Fill and AddPlate
 * build the list entries. DoBuy waits for the revision lock, then posts a purchase with the
 * profile's pending diff and applies the diff the server returns.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using LorleMex;
using LitJson;

public class NumberJobCustom : MonoBehaviour
{
	public UIInput numberInput;
	public UITable ItemList;
	private bool isActivated = false;

	public void Activate()
	{
		if(isActivated)
			return;
		isActivated = true;
		StartCoroutine(SuggestLoop());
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

	IEnumerator SuggestLoop()
	{
		// Starts as null so the first pass always sends a request, even when the input is empty.
		string lastNumber = null;
		while(true)
		{
			string desiredNumber = numberInput.text;
			if(desiredNumber != lastNumber)
			{
				lastNumber = desiredNumber;
				var form = new WWWForm();
				form.AddField("name", WizardManager.Current.Profile.Name);
				form.AddField("number", GameRules.COUNTRIES[0] + "_" + desiredNumber);

				var ww = new WWW(Config.ProfileServerUrl + "/Api/SuggestANumbers", form);
				yield return ww;

				if(ww.error == null)
				{
					try
					{
						var reply = JsonMapper.ToObject<Wizard.SuggestedReply>(ww.text);
						if(reply.error == null && reply.numbers != null)
							fill(reply.numbers);
					}
					catch(Exception e)
					{
						Debug.LogException(e);
					}
				}
				else
				{
					Debug.LogError(ww.error);
					// After a failed request the loop pauses five seconds before polling again.
					yield return new WaitForSeconds(5);
				}
			}
			// Waits one frame between polls.
			yield return null;
		}
	}

	void fill(Wizard.NumberPlate[] numbers)
	{
		clear();
		Fill(this, ItemList, numbers);
	}

	// The number plates for sale, each with its buy button, in a job's list.
	public static void Fill(MonoBehaviour job, UITable list, Wizard.NumberPlate[] numbers)
	{
		foreach(Wizard.NumberPlate numPl in numbers)
		{
			NumberPlateSelect select = AddPlate(list, numPl.number);
			if(select == null)
				continue;
			select.SetupNumberPlate(numPl);
			// The purchase runs as a coroutine on the job that owns the list, so stopping that
			// job's coroutines also stops it.
			select.OnBuyEvent += (sender) => job.StartCoroutine(DoBuy(sender.NumberPlate));
		}
		list.Reposition();
	}

	// A plate of the number's country added to a job's list; null when the game has no plate for it.
	public static NumberPlateSelect AddPlate(UITable list, string number)
	{
		// Looks up the plate type by the code GameRules derives from the number. A missing type or
		// prefab returns null, and callers skip that number.
		string code = GameRules.NumberPlateCode(number);
		GameRules.NumberPlate plate = GameRules.NUMBERPLATES.FirstOrDefault(n => n.Code == code);
		if(plate == null)
			return null;

		GameObject prefab = (GameObject)Resources.Load(plate.MenuPrefab, typeof(GameObject));
		if(prefab == null)
			return null;

		GameObject go = (GameObject)Instantiate(prefab);
		go.transform.parent = list.transform;
		go.transform.localPosition = Vector3.zero;
		// Parenting under the table keeps the world scale, so the prefab's own local scale is put
		// back.
		go.transform.localScale = prefab.transform.localScale;
		return go.GetComponent<NumberPlateSelect>();
	}

	static IEnumerator DoBuy(string numberPlate)
	{
		Manager.Instance.ShowLoading("Number plate buying", false, false, false);
		// Polls once a second until no other buy or sell holds the revision lock.
		while(WizardManager.Current.LastDiffRevisionLock != -1)
		{
			yield return new WaitForSeconds(1);
		}
		var form = new WWWForm();
		form.AddField("name", WizardManager.Current.Profile.Name);
		form.AddField("number", numberPlate);
		form.AddField("diff", WizardManager.Current.LastDiff());
		var ww = new WWW(Config.ProfileServerUrl + "/Api/BuyNumber", form);
		yield return ww;
		if(ww.error == null)
		{
			try
			{
				var reply = JsonMapper.ToObject<Wizard.BuyNumberPlateReply>(ww.text);
				// A good reply merges its diff into the profile; a server error is shown to the
				// player.
				if(reply.error == null)
					WizardManager.Current.ApplyDiff(reply.diff, true);
				else
					GuiManager.ShowOKMessage2("Number plate", reply.error, "OK", null);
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
		Manager.Instance.HideLoading("Number plate buying");
		// The lock is released whatever the outcome, which lets a waiting buy or sell go ahead.
		WizardManager.Current.LastDiffRevisionLock = -1;
	}
}
