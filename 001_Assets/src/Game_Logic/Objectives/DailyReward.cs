/*
 * Shows a strip of daily reward slots and pays out the reward when the claim button is clicked.
 * SetupReward looks up each day's NOS amount from AdManager, draws every slot in its greyed style,
 * then redraws the first days slots as active and puts today's amount on the claim button.
 * Clicking claim grants that amount as nitro and destroys the whole dialog.
 */
using System;
using UnityEngine;
using LorleMex;

public class DailyRewardGUI : MonoBehaviour {
	public GameObject[] RewardDays;
	public Action ClaimButton;
	
	int nosRewarded;
	public DailyRewardGUI()
	{	
	}
	
	void Start()
	{
		ClaimButton.OnClicked += CollectDailyReward;
	}
	
	void SetupReward(int days)
	{
		nosRewarded = AdManager.GetDailyRewardNos(days);
		for(int i = 0; i < RewardDays.Length; ++i)
		{
			DisableReward(RewardDays[i],AdManager.GetDailyRewardNos(i + 1));
		}
		// Example: days 3 with seven slots leaves slots 0 to 2 active and 3 to 6 greyed; days
		// beyond the slot count log an error and stop.
		for(int i = 0; i < days; ++i)
		{
			if(i >= RewardDays.Length)
			{
				Debug.LogError("Not enough rewards gui");
				break;
			}
			EnableReward(RewardDays[i],AdManager.GetDailyRewardNos(i + 1));
		}
		
		utiles.findChildByName<UILabel>(ClaimButton,"nosLabel").text = nosRewarded.ToString();
	}
	
	void EnableReward(GameObject reward, int dailyNos)
	{
		utiles.findChildByName<UITextureDynamic>(reward,"dailybonus_bg").File = "Generic/dialogues/daily_bonusBG";
		utiles.findChildByName<UITextureDynamic>(reward,"daily_nos").File = "Generic/dialogues/daily_NOS";
		utiles.findChildByName<UILabel>(reward,"dailyNOS").text = "NOS _s " + dailyNos +  "s_";
	}
	
	
	void DisableReward(GameObject reward, int dailyNos)
	{
		utiles.findChildByName<UITextureDynamic>(reward,"dailybonus_bg").File = "Generic/dialogues/daily_bonusBG_D";
		utiles.findChildByName<UITextureDynamic>(reward,"daily_nos").File = "Generic/dialogues/daily_NOS_D";
		utiles.findChildByName<UILabel>(reward,"dailyNOS").text = "NOS _s" + dailyNos +  "s_";
	}
	void CollectDailyReward(Action self, object data){
		
		Debug.Log("Collect Nos");
		
		WizardManager.Current.RewardNitro(nosRewarded);
		
		Destroy(self.transform.root.gameObject);
	}
	
}
