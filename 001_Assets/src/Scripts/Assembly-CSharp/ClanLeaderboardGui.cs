/*
 * Shows the clan leaderboard with a live countdown to the next league reward drop and a claim
 * button. Each time the panel is enabled, it asks the shared clan controller to fetch the top
 * clans and applies Arabic shaping to the five title labels. Start works out the remaining time
 * once and wires up the claim button. Update then subtracts one second at a time and rebuilds the
 * text, and it recomputes the span from the league schedule when the span runs out.
 */
using System;
using UnityEngine;
using LorleMex;

public class ClanLeaderboardGui : MonoBehaviour
{
	public UILabelDynamic rewardTimeLeft;
	public UILabelDynamic firstLabel;
	public UILabelDynamic secondLabel;
	public UILabelDynamic thirdLabel;
	public UILabelDynamic fourthLabel;
	public UILabelDynamic fifthLabel;
	public UILabelDynamic firstTitleLabel;
	public UILabelDynamic secondTitleLabel;
	public UILabelDynamic thirdTitleLabel;
	public UILabelDynamic fourthTitleLabel;
	public UILabelDynamic fifthTitleLabel;

	public Action claimButton;
	public UILabelDynamic claimLabel;
	public GameObject claimObject;
	
	TimeSpan left;
	TimeSpan oneSecondTimeSpan;
	
	float elapsed;

	void OnEnable()
	{
		ClanGui.Instanse.StartCoroutine("GetTopClans");
		// Arabic text needs the label's FixArabic flag, and Set applies the text again with the
		// new setting.
		bool fa = Translations.CurrentLanguage == LanguageCode.ar;
		firstTitleLabel.FixArabic = fa;
		firstTitleLabel.Set();

		secondTitleLabel.FixArabic = fa;
		secondTitleLabel.Set();

		thirdTitleLabel.FixArabic = fa;
		thirdTitleLabel.Set();

		fourthTitleLabel.FixArabic = fa;
		fourthTitleLabel.Set();

		fifthTitleLabel.FixArabic = fa;
		fifthTitleLabel.Set();
	}

	void Start ()
	{         
		oneSecondTimeSpan = new TimeSpan(0, 0, 0, 1);
							
		// The drop time is derived from the current UTC moment, passed as an OLE Automation date.
		DateTime dt = GameRules.LeagueDropTimeForAttackTime(DateTime.UtcNow.ToOADate());
		left = dt - DateTime.UtcNow;	

		claimButton.OnClicked += claimClicked;
	}

	void claimClicked (Action sender, object data)
	{
		claimObject.SetActive(false);
		WizardExtender.ClaimClanReward(WizardManager.Current);
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		
		// Time is counted from frame deltas rather than read again from the clock, so each step
		// removes exactly one second once more than a second of frames has passed.
		if(elapsed > 1.0f)
		{
			elapsed = 0.0f;
			
			left = left.Subtract(oneSecondTimeSpan);
		
			string txt = string.Empty;
			
			if(left.Days > 0)
			{
				txt += left.Days.ToString() + " Days ";
			}
			// Once a larger unit is printed, the smaller units follow even when they are zero. For
			// example, 1 day, 0 h, 5 m, 0 s gives "1 Days 0h 5m 0s", while 3 minutes 7 seconds
			// gives "3m 7s".
			if(left.Hours > 0 || !string.IsNullOrEmpty(txt))
			{
				txt += left.Hours.ToString() + "h ";
			}
			
			if(left.Minutes > 0 || !string.IsNullOrEmpty(txt))
			{
				txt += left.Minutes.ToString() + "m ";
			}
			
			if(left.Seconds > 0 || !string.IsNullOrEmpty(txt))			
			{
				txt += left.Seconds.ToString() + "s";
			}			
			
			// An empty string means no component was positive, so the label keeps its last text
			// while a fresh span is taken.
			if(string.IsNullOrEmpty(txt))
			{
				// reset time, the round has ended.
				DateTime dt = GameRules.LeagueDropTimeForAttackTime(DateTime.UtcNow.ToOADate());
				left = dt - DateTime.UtcNow;
				return;
			}else{
				rewardTimeLeft.TextKey = txt;
			}
		}
	}
}
