/*
 * Fetches server offers for the end-game screen once the tutorial is finished, keeps those the
 * player can use, and after a cool-down shows one at random. GetOffer posts the platform and
 * language, filters the reply and hands the list to SetupOffers, which picks an offer and starts
 * DownloadImage. The panel opens only after the image loads. Both coroutines share the timeLimit
 * and error fields, and the cool-down timestamp is static, so it is shared by every instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static LorleMex.Wizard;
using static LorleMex.ProfileV0.Market;

public class OfferGui : MonoBehaviour 
{
	public GameObject rootGui;
	public UITextureDynamic image;
	public Action buyButton;
	public Action closeButton;
	public Animation offerPanel;

	private string error;
	private OfferRecord currentOffer;
	/// <summary>
	/// Minutes that must pass between two shown offers.
	/// </summary>
	private int offerInterval = 15;
	/// <summary>
	/// Seconds left before a request is given up; it counts down once per second while waiting.
	/// </summary>
	private float timeLimit = 5;
	
	void Awake ()
	{
		// The panel stays hidden until an offer image has loaded.
		SetState(false);
		if(WizardManager.Current.Profile.TutorialFinished)
		{
			StartCoroutine(GetOffer());
		}
	}
	
	void Start ()
	{
		buyButton.OnClicked += onBuy;
		closeButton.OnClicked += onClose;
	}
	IEnumerator GetOffer()
	{	
		WWWForm form = new WWWForm ();
		form.AddField ("platform", "android");
		form.AddField ("language", Application.systemLanguage.ToString());
		WWW www = new WWW (Config.ProfileServerUrl+"/Api/GetOffers", form);
		// A limit of zero or less waits for the request with no timeout.
		if(timeLimit <= 0)
		{
			yield return www;
			error = www.error;
		}
		else
		{
			while (!www.isDone) 
			{
				timeLimit--;
				yield return new WaitForSeconds(1);
				if(timeLimit <= 0) break;
			}
			
			// Example: with 5 seconds and no reply, timeLimit reaches 0 after five waits and the
			// error becomes "time limit".
			if(timeLimit <= 0) error = "time limit";
			else error = www.error;
		}
		
		if (string.IsNullOrEmpty (error)) 
		{
			Debug.Log("OfferGui : " + www.text);
			try 
			{
				GetOfferReply reply = LitJson.JsonMapper.ToObject<GetOfferReply> (www.text);
				if (
					reply != null && 
					reply.Offers != null)
				{
					var offers = new List<OfferRecord>();
					// Items up to one level above the last unlocked hood are allowed; an ads offer
					// skips this check.
					var myUnlockedHood = WizardManager.Current.Profile.GetLastUnlockedHood() + 1;
					for(var i = 0; i < reply.Offers.Length; i++)
					{
						if(string.Equals(reply.Offers[i].ProductID, "ads", System.StringComparison.OrdinalIgnoreCase)) 
						{
							offers.Add (reply.Offers[i]);
						}
						else 
						{
							var item = WizardManager.Current.Profile.MarketPlace.GetItem(reply.Offers[i].ProductID);
							if(item != null) {
								if(item.Level <= myUnlockedHood) {
									offers.Add(reply.Offers[i]);
								} else {
									Debug.Log(item.Key + " level : " + item.Level + " where my hood level is " + myUnlockedHood);
								}
							} else {
								Debug.LogError("No item exist : " + reply.Offers[i].ProductID);
							}
						}
					}

					SetupOffers(offers);
				}
			} 
			catch (System.Exception e) 
			{
				Debug.LogException(e);
			}
		} 
		else 
		{
			Debug.LogError("OfferGui : " + error);
		}
	}

	private static System.DateTime lastOfferTime = System.DateTime.MinValue;
	void SetupOffers(List<OfferRecord> offers)
	{
		if(offers.Count == 0) {
			Debug.Log("No offers");
			return;
		}

		// With lastOfferTime at DateTime.MinValue the first call passes; later calls within 15
		// minutes only log.
		if(System.DateTime.Now.Subtract(lastOfferTime).TotalMinutes >= offerInterval) {
			lastOfferTime = System.DateTime.Now;
			var index = Random.Range(0, offers.Count);
			currentOffer = offers[index];
			if(string.Equals(currentOffer.ProductID, "ads", System.StringComparison.OrdinalIgnoreCase)) 
			{
				// An ads offer has nothing to buy, so the buy button is hidden.
				buyButton.gameObject.SetActive(false);
			}
			else
			{
				buyButton.gameObject.SetActive(true);
			}
			Debug.Log("Current offer : " + currentOffer.ProductID);
			StartCoroutine(DownloadImage(currentOffer.ImageUrl));
		} else {
			Debug.Log("offer cool down time running");
		}
	}
	
	void onBuy(Action self, object data)
	{
		SetState(false);
		if(string.IsNullOrEmpty(currentOffer.ProductID)) return;
		Debug.Log("OfferGui : onBuy");
		Item item = WizardManager.Current.Profile.MarketPlace.GetItem(currentOffer.ProductID);
		if(item != null) 
		{
			BuyUtil.BuyCar(item, onSucceed, onFailed, false);
		}
		else
		{
			Debug.LogError("Item not found : " + currentOffer.ProductID);
		}
	}
	
	void onSucceed()
	{
		SetState(false);
	}
	
	void onFailed()
	{
		SetState(false);
	}
	
	void onClose(Action self, object data)
	{
		SetState(false);
	}
	
	IEnumerator DownloadImage(string url)
	{
		// The image gets its own 10 second budget, overwriting whatever GetOffer left.
		timeLimit = 10;
		WWW www = new WWW(Config.ProfileServerUrl + url);
		if(timeLimit <= 0)
		{
			yield return www;
			error = www.error;
		}
		else
		{
			while (!www.isDone) 
			{
				timeLimit--;
				yield return new WaitForSeconds(1);
				if(timeLimit <= 0) break;
			}
			
			if(timeLimit <= 0) error = "time limit";
			else error = www.error;
		}
		
		if (string.IsNullOrEmpty (error)) 
		{
			image.SetTexture(www.texture);
			SetState(true);
		} 
		else 
		{
			Debug.LogError(error);
		}
	}
	
	void SetState(bool state)
	{
		if(state) 
		{
			rootGui.SetActive(true);
			offerPanel.Play("offer_gui_open");
		}
		else 
		{
			rootGui.SetActive(false);
		}
	}
}
