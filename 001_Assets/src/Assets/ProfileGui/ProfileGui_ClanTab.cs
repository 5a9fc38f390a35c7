/*
 * Drives a profile screen's clan tab, where three tab buttons switch which one of four panels
 * (clan, create, search, top) is active. On enable it wires the buttons and runs a coroutine that
 * asks the profile server for the player's clan id via /Api/MyClan, fetches that clan's details
 * via /Api/ViewClan and stores them in myclan. UpdateMyClanBtn then rebinds and relabels the third
 * button to show that clan or open the create panel. The backToClanPage and backToTopPage flags
 * record which tab led to the clan view, so leaving a clan or pressing back returns to the
 * matching page.
 */
using UnityEngine;
using System.Collections;
using static LorleMex.Wizard;

public class ProfileGui_ClanTab : MonoBehaviour
{
 	public GameObject currentPage ;
	public Color currentColor ;
	public Color defaultColor ;
	
	private Action searchClanTabBtn ;
	private Action topClansTabBtn ;
	private Action myClanTabBtn ;
	
	private ViewClanReply myclan = null;
	private bool myClanExists = false;
	
	private bool backToClanPage;
	private bool backToTopPage;
	
	
	public Transform clanPanel ;
	public Transform createPanel ;
	public Transform searchPanel ;
	public Transform topPanel ;

	
	/// <summary>
	/// Called from every OnEnable. Resetting myClanExists to false makes the next UpdateMyClanBtn
	/// treat onCreateTabClick as the handler to remove, while the button starts bound to
	/// onMyClanTabClick with the "Create" label.
	/// </summary>
	private void InitButtons() {
		myClanExists = false;
		searchClanTabBtn = utiles.findChildByName<Action>(gameObject, "SearchClanTabButton");
		searchClanTabBtn.Data = this;
		searchClanTabBtn.OnClicked += onSearchTabClick;
		
		topClansTabBtn  = utiles.findChildByName<Action>(gameObject, "TopClansTabButton");
		topClansTabBtn.Data = this;
		topClansTabBtn.OnClicked += onTopClansTabClick;
		
		myClanTabBtn = utiles.findChildByName<Action>(gameObject, "MyClanTabButton");
		
		myClanTabBtn.Data = this;
		
		myClanTabBtn.OnClicked += onMyClanTabClick;
		myClanTabBtn.gameObject.GetComponentInChildren<UILabelDynamic>().TextKey="Create";
		
	}
	
	/// <summary>
	/// Removes the handler that matches the old myClanExists value, recomputes it from myclan, then
	/// adds the matching handler and label. Call it after every change to myclan so the button
	/// agrees with the loaded clan.
	/// </summary>
	private void UpdateMyClanBtn() {
		if(myClanExists)
			myClanTabBtn.OnClicked -= onMyClanTabClick;
		else
			myClanTabBtn.OnClicked -= onCreateTabClick;
		myClanExists = myclan != null;
		if (myClanExists) 
			myClanTabBtn.OnClicked += onMyClanTabClick;
		else
			myClanTabBtn.OnClicked += onCreateTabClick;
		myClanTabBtn.gameObject.GetComponentInChildren<UILabelDynamic>().TextKey=myClanExists?"My Clan":"Create";
	}
	
	
	
	
	
	void Start ()
	{
		
	}
	
	void OnEnable ()
	{
		InitButtons();
		StartCoroutine(ReloadMyClan());
	}
	
	private void onCreateTabClick (Action self, object data)
	{
		searchPanel.gameObject.SetActive(false);	
		topPanel.gameObject.SetActive(false);	
		clanPanel.gameObject.SetActive(false);	
		createPanel.gameObject.SetActive(true);	
	}
	
	/// <summary>
	/// Falls back to the create panel while no clan is loaded. Setting backToClanPage makes a later
	/// back press close the whole profile GUI instead of switching tabs.
	/// </summary>
	private void onMyClanTabClick (Action self, object data)
	{
		if(myclan == null) {
			onCreateTabClick(null, null);
			return;
		}
		
		createPanel.gameObject.SetActive(false);	
		searchPanel.gameObject.SetActive(false);	
		topPanel.gameObject.SetActive(false);	
		clanPanel.gameObject.SetActive(true);	
		
		ProfileGui_ClanTab_Clan clan = clanPanel.gameObject.GetComponentInChildren<ProfileGui_ClanTab_Clan>();
		clan.SetClan(myclan, true);
		backToClanPage = true;
		backToTopPage = false;
	}
	
	private void onSearchTabClick (Action self, object data)
	{
		topPanel.gameObject.SetActive(false);	
		createPanel.gameObject.SetActive(false);	
		clanPanel.gameObject.SetActive(false);	
		searchPanel.gameObject.SetActive(true);	
		backToClanPage = false;
		backToTopPage = false;
	}
	
	private void onTopClansTabClick (Action self, object data)
	{

		createPanel.gameObject.SetActive(false);	
		clanPanel.gameObject.SetActive(false);	
		searchPanel.gameObject.SetActive(false);	
		topPanel.gameObject.SetActive(true);	
		backToClanPage = false;
		backToTopPage = true;
	}
	
	void OnDestroy ()
	{
	
	}
	
	private void SetDefaultColor ()
	{
		myClanTabBtn.gameObject.GetComponentInChildren<UILabel>().color = defaultColor;
		searchClanTabBtn.gameObject.GetComponentInChildren<UILabel>().color = defaultColor;
		topClansTabBtn.gameObject.GetComponentInChildren<UILabel>().color = defaultColor;
	}
	
	/// <summary>
	/// Only stores the reply, so the tab button keeps its old binding and label until
	/// UpdateMyClanBtn runs.
	/// </summary>
	public void MyClan (ViewClanReply reply)
	{
		myclan = reply;
		currentPage = null;
		
	
	}
	
	/// <summary>
	/// Shows any clan with the flag set to false, unlike the player's own clan. The back flags are
	/// left unchanged, so back returns to whichever tab was last chosen.
	/// </summary>
	public void ViewClan(ViewClanReply reply)
	{
		createPanel.gameObject.SetActive(false);	
		searchPanel.gameObject.SetActive(false);	
		topPanel.gameObject.SetActive(false);	
		clanPanel.gameObject.SetActive(true);	
		
		ProfileGui_ClanTab_Clan clan = clanPanel.gameObject.GetComponentInChildren<ProfileGui_ClanTab_Clan>();
		clan.SetClan(reply, false);
	}
	
	public void OnClanLeave()
	{
		// GetComponent only looks at clanPanel itself, not its children, so nothing happens unless
		// the component sits on that object.
		ProfileGui_ClanTab_Clan clan = clanPanel.gameObject.GetComponent<ProfileGui_ClanTab_Clan>();
		if(clan != null)
		{
			myclan = null;
			UpdateMyClanBtn();
			// Leaving from the own-clan view lands on the create panel, because the player now has
			// no clan.
			if (backToClanPage) {
				onCreateTabClick(null, null);
			}
			else if(backToTopPage)
				onTopClansTabClick(null, null);
			else
					onSearchTabClick(null, null);
		}
		
	}
	
	public void OnClanJoin () {
		StartCoroutine(ReloadMyClan());
	}
	
	public void LoadClan (int clanID) {
		// Cancels any pending ReloadMyClan or earlier load, so their later panel switches cannot
		// replace the clan shown here.
		StopAllCoroutines();
		StartCoroutine(LoadClanCoroutine(clanID));
	}
	/// <summary>
	/// First refreshes the player's own clan so the tab button is current, then fetches clanID and
	/// shows it through ViewClan. On a network error no clan is shown, and a server-side error is
	/// only logged.
	/// </summary>
	public IEnumerator LoadClanCoroutine (int clanID) {
		WWWForm form = new WWWForm();
		form.AddField("name", WizardManager.Current.Profile.Name);
		
		WWW www = new WWW(Config.ProfileServerUrl + "/Api/MyClan", form);
		yield return www;
		if (www.error == null) {
			
			MyClanReply reply = null;

			reply = LitJson.JsonMapper.ToObject<MyClanReply>(www.text);
			// A parsed reply with a null error field counts as success, and its clan_id drives the
			// details request.
			if(reply != null && reply.error == null){
				WWWForm form2 = new WWWForm();
				form2.AddField("name", WizardManager.Current.Profile.Name);
				form2.AddField("clan_id", reply.clan_id);
				WWW www2 = new WWW(Config.ProfileServerUrl + "/Api/ViewClan", form2);
				yield return www2;
				if (www2.error == null) {
					myclan = LitJson.JsonMapper.ToObject<ViewClanReply>(www2.text);
					if(myclan.error != null) {
						Debug.LogWarning(myclan.error);
						myclan = null;
					}
				}
			}
		}
		// Runs even when a request failed. In that case myclan keeps its previous value, unless
		// the second reply reported an error and cleared it.
		UpdateMyClanBtn();
		
		
		
		WWWForm form3 = new WWWForm();
		form3.AddField("name", WizardManager.Current.Profile.Name);
		
		form3.AddField("clan_id", clanID);
		WWW www3 = new WWW(Config.ProfileServerUrl + "/Api/ViewClan", form3);
		yield return www3;
		if (www3.error == null) {
			
			ViewClanReply clan = LitJson.JsonMapper.ToObject<ViewClanReply>(www3.text);
			if(clan.error != null) {
				Debug.LogWarning(clan.error);
				clan = null;
			}
			else
				ViewClan(clan);
		}
	}
	
	/// <summary>
	/// Same two-step lookup as above, started on enable and after joining a clan. It ends by
	/// opening the own-clan panel or the create panel.
	/// </summary>
	public IEnumerator ReloadMyClan () {
		WWWForm form = new WWWForm();
		form.AddField("name", WizardManager.Current.Profile.Name);
		
		WWW www = new WWW(Config.ProfileServerUrl + "/Api/MyClan", form);
		yield return www;
		if (www.error == null) {
			
			MyClanReply reply = null;
			
			
			reply = LitJson.JsonMapper.ToObject<MyClanReply>(www.text);
			if(reply != null && reply.error == null){
				WWWForm form2 = new WWWForm();
				form2.AddField("name", WizardManager.Current.Profile.Name);
				form2.AddField("clan_id", reply.clan_id);
				WWW www2 = new WWW(Config.ProfileServerUrl + "/Api/ViewClan", form2);
				yield return www2;
				if (www2.error == null) {
					myclan = LitJson.JsonMapper.ToObject<ViewClanReply>(www2.text);
					if(myclan.error != null) {
						Debug.LogWarning(myclan.error);
						myclan = null;
					}
				}
			}
		}
		UpdateMyClanBtn();

		
		if(myClanExists) 
			onMyClanTabClick(null, null);
		else
			onCreateTabClick(null, null);
	}
	
	public void OnViewClanBack ()
	{
		// backToClanPage means the clan view was the player's own tab, so back closes the profile
		// GUI, found by type, if one exists.
		if (backToClanPage) {
			ProfileGui gui = FindObjectOfType(typeof(ProfileGui)) as ProfileGui;
			if(gui != null)
				gui.DoClose();
		} else if (backToTopPage)
			onTopClansTabClick (null, null);
		else
			onSearchTabClick (null, null);
	}
}
