using UnityEngine;
using System;
using System.Collections;
using System.Linq;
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
			string code = GameRules.NumberPlateCode(number);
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
			select.SetupNumber(number);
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
		WizardManager.Current.LastDiffRevisionLock = -1;
	}
}
