using UnityEngine;
using System;
using System.Collections;
using System.Linq;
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

		foreach(Wizard.NumberPlate numPl in reply.numbers)
		{
			string code = GameRules.NumberPlateCode(numPl.number);
			GameRules.NumberPlate plate = GameRules.NUMBERPLATES.FirstOrDefault(n => n.Code == code);
			if(plate == null)
				continue;

			GameObject prefab = (GameObject)Resources.Load(plate.MenuPrefab, typeof(GameObject));
			if(prefab == null)
				continue;

			GameObject go = (GameObject)Instantiate(prefab);
			go.transform.parent = ItemList.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = prefab.transform.localScale;

			NumberPlateSelect select = go.GetComponent<NumberPlateSelect>();
			select.SetupNumberPlate(numPl);
			select.OnBuyEvent += (sender) => StartCoroutine(DoBuy(sender.NumberPlate));
		}
		ItemList.Reposition();
	}

	IEnumerator DoBuy(string numberPlate)
	{
		Manager.Instance.ShowLoading("Number plate buying", false, false, false);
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
		WizardManager.Current.LastDiffRevisionLock = -1;
	}
}
