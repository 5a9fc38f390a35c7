/*
 * Lists the plates the player owns; clicking one sets it on the primary car, and the assign
 * animation plays only when that succeeds. Activate fills the list once, until DeActivate empties
 * it.
 */
using UnityEngine;
using LorleMex;

public class NumberJobApply : MonoBehaviour
{
	public UITable ItemList;
	private bool isActivated = false;

	public void Activate()
	{
		if(isActivated)
			return;
		isActivated = true;

		ProfileV0 profile = WizardManager.Current.Profile;
		for(int i = 0; i < profile.Garage.NumberPlates.Count; i++)
		{
			string number = profile.Garage.NumberPlates[i];
			NumberPlateSelect select = NumberJobCustom.AddPlate(ItemList, number);
			if(select == null)
				continue;
			select.SetupNumber(number);
			// Copied on each pass so that every handler keeps its own index into NumberPlates,
			// even when numbers without a plate type are skipped.
			int plateIndex = i;
			select.OnClickEvent += (sender) => apply(sender, plateIndex);
		}
		ItemList.Reposition();
	}

	public void DeActivate()
	{
		isActivated = false;
		foreach(Transform child in ItemList.transform)
		{
			Destroy(child.gameObject);
		}
	}

	void apply(NumberPlateSelect sender, int plateIndex)
	{
		int carIndex = WizardManager.Current.Profile.Garage.PrimaryCar;
		if(WizardExtender.SetCarNumberPlate(WizardManager.Current, carIndex, plateIndex))
		{
			sender.PlayNumberPlateAssignAnimation();
		}
	}
}
