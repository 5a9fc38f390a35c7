/*
 * Shows one achievement as a row in a draggable list and lets the player claim its reward. Start
 * wires the claim button to onClaimClicked and loads the gold sound. SetItem fills the labels,
 * progress bar and background from an achievement record, tints the title and decides whether
 * claiming is allowed. A click passes the stored key to WizardManager, hides the button, plays the
 * sound and shows a message with the reward.
 */
using UnityEngine;

public class AchievementInfo : MonoBehaviour
{

	[HideInInspector]
	public string key;
	[HideInInspector]
	public string name;
	[HideInInspector]
	public string description;
	[HideInInspector]
	public string imageBG;
	[HideInInspector]
	public bool isCompleted = false;
	[HideInInspector]
	public int xp = 0;
	[HideInInspector]
	public int money = 0;
	[HideInInspector]
	public int star = 0;
	
	public UITextureDynamic moneyIcon;
	public UITextureDynamic Background;
	public UILabelDynamic Title;
	public UILabelDynamic Desc;
	public UILabelDynamic Value;
	public UILabelDynamic Rewards;
	public UILabelDynamic CountToDo;
	public UISlider Progress;
	public Action ClaimButton;
	AudioClip collectGold;

	// Use this for initialization
	void Start ()
	{
		// The button carries the achievement key, so the click handler receives it as its data
		// argument.
		ClaimButton.Data = key;
		ClaimButton.OnClicked += new Action.OnClickedHandler(onClaimClicked);
		collectGold = Resources.Load("collectGold", typeof(AudioClip)) as AudioClip; 
	}


	void OnSelectItem(){}
	void OnUnSelectItem(){}
	private UIDraggableRoot draggable;
	private object oldItem;
	private Color invisibleColor = new Color(0, 0, 0, 0);
	private void SetItem ( object item )
	{
		// The drag root's draggable is looked up once and cached, because SetItem needs its item
		// list to find this row's position.
		if (draggable == null) 
		{
			UIDragRoot dragRoot = gameObject.GetComponent<UIDragRoot>();
			draggable = dragRoot.draggable;
		}

		// If the item is the one already shown, nothing is rebuilt.
		if( oldItem == item )
			return;

		bool isRTL = false;
		if (Translations.CurrentLanguage == LanguageCode.AR)
			isRTL = true;


		oldItem = item;
		LorleMex.Achievement data = (LorleMex.Achievement)item;

		key = data.Key;
		ClaimButton.Data = key;

		Desc.FixArabic = isRTL;
		Desc.TextKey = data.InGameDesc;
		Rewards.TextKey = ((int)data.Gold).ToString();
		// Progress is the fraction done; for example, 3 of 10 gives 0.3.
		Progress.sliderValue = ((float)data.Count / (float)data.CountToDo);
		int currentCount = (int)data.Count;
		int totalCount = (int)data.CountToDo;
		CountToDo.TextKey = currentCount.ToString() + "/" + totalCount.ToString(); 

		Background.File = data.image;
		Background.ChangeWidthToAspectRatio();

		bool enableClaim = false;
		Color selectedColor = new Color(1,1,1,1);

		// Rows at even positions (0, 2, ...) get a tinted title and odd rows stay white.
		int index = draggable.Items.IndexOf(item);
		if (index % 2 == 0)
			selectedColor = new Color(240.0f/256.0f, 165/256.0f, 26.0f/256.0f, 1);

		// Once the achievement is complete, its title colour replaces the row tint. The button
		// becomes active only if the reward is still unclaimed.
		if (data.Count >= data.CountToDo)
		{
			selectedColor = new Color(102.0f/256.0f, 250.0f/256.0f, 51.0f/256.0f, 1);
			if (!data.Claimed)
				enableClaim = true;
		}

		if (enableClaim)
		{
				ClaimButton.collider.enabled = enableClaim;
				ClaimButton.gameObject.GetComponentInChildren<UITextureDynamic>().TextureColor = Color.white;
				ClaimButton.gameObject.GetComponentInChildren<UILabelDynamic>().TextKey = "claim";
			}
			else
			{
				// The button stays in place but is made transparent with a blank label, and its
				// collider is turned off so clicks do nothing.
				ClaimButton.collider.enabled = enableClaim;
				ClaimButton.gameObject.GetComponentInChildren<UITextureDynamic>().TextureColor = invisibleColor;
				ClaimButton.gameObject.GetComponentInChildren<UILabelDynamic>().TextKey = " ";
			}

		Title.TextKey = data.Desc;
		Title.color = selectedColor;
	}

	private void onClaimClicked (Action self, object data)
	{
		string key = (string)data;
		WizardManager.Current.ClaimAchievement(key);
		// The button is disabled right away so this row can't claim the same reward twice.
		self.collider.enabled = false;
		self.gameObject.GetComponentInChildren<UITextureDynamic>().TextureColor = invisibleColor;
		self.gameObject.GetComponentInChildren<UILabelDynamic>().TextKey = " ";

		Manager.PlayOneShotSound(collectGold);
		// Rewards.TextKey still holds the gold amount that SetItem wrote.
		GuiManager.ShowOKMessage2("Congratulations!", "You have claimed _s[E3A115]" + Rewards.TextKey + " s_Gold_s[E3A115]s_", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);

	}
}
