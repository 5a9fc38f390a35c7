/*
 * Runs the clan chat panel. Start wires the buttons and input once. Each enable clears the list
 * and has the shared ClanGui restart its chat-loading coroutine. Sending posts the typed text as
 * JSON in a form to the profile server, and a successful post reloads the chat the same way. The
 * offer and request buttons close the other popups and then toggle their own, but only when the
 * player's clan id is positive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClanChatGui : MonoBehaviour
{
	public UILabelDynamic nameLabel;
	public UIInput chatText;
	public UILabelDynamic chatTextTip;
	public UILabelDynamic errorLabel;
	public Action chatSendButton;
	public Action offerButton;
	public Action requestButton;
	public UIDraggableRoot chatList;
	/// <summary>
	/// Set in Start and again in OnEnable if still null, because Unity calls OnEnable before Start
	/// on first activation.
	/// </summary>
	private ClanGui clanGui;
	public List<LorleMex.Wizard.MessageReply> Messages = new List<LorleMex.Wizard.MessageReply>();

	private void Start()
	{
		chatSendButton.OnClicked += onChatSendClicked;
		chatText.OnSelected += onChatTextSelected;
		offerButton.OnClicked += onOfferClicked;
		requestButton.OnClicked += onRequestClicked;
		clanGui = ClanGui.Instanse;
	}

	private void OnEnable()
	{
		if (clanGui == null)
		{
			clanGui = ClanGui.Instanse;
		}
		chatList.Items = null;
		// Stopping by name first keeps a single load coroutine running. Hosting it on ClanGui
		// means disabling this panel does not stop it.
		clanGui.StopCoroutine("LoadClanChatRoutine");
		clanGui.StartCoroutine("LoadClanChatRoutine", 4f);
		nameLabel.TextKey = WizardManager.Current.Profile.NickName;
	}

	private void onOfferClicked(Action self, object data)
	{
		clanGui.reportPopup.gameObject.SetActive(false);
		clanGui.clanRequestPopup.gameObject.SetActive(false);
		clanGui.offerDriver.gameObject.SetActive(false);
		clanGui.offerCar.gameObject.SetActive(false);
		clanGui.buyGiftingCar.gameObject.SetActive(false);
		clanGui.player_Popup.gameObject.SetActive(false);
		// A clan id of zero or below shows the join-clan message and leaves this popup as it was.
		if (clanGui.myClanId <= 0)
		{
			GuiManager.ShowOKMessage2("Ops!", "Join Clan first", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
			return;
		}
		bool activeSelf = clanGui.clanOfferPopup.gameObject.activeSelf;
		clanGui.clanOfferPopup.gameObject.SetActive(!activeSelf);
	}

	private void onRequestClicked(Action self, object data)
	{
		clanGui.clanOfferPopup.gameObject.SetActive(false);
		clanGui.offerDriver.gameObject.SetActive(false);
		clanGui.offerCar.gameObject.SetActive(false);
		clanGui.buyGiftingCar.gameObject.SetActive(false);
		clanGui.player_Popup.gameObject.SetActive(false);
		if (clanGui.myClanId <= 0)
		{
			GuiManager.ShowOKMessage2("Ops!", "Join Clan first", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
			return;
		}
		bool activeSelf = clanGui.clanRequestPopup.gameObject.activeSelf;
		clanGui.clanRequestPopup.gameObject.SetActive(!activeSelf);
	}

	private void onChatSendClicked(Action self, object data)
	{
		if (ClanGui.Instanse.myClanId <= 0)
		{
			// Without a clan, the send button acts as a click on the clan search button, and
			// nothing is posted.
			ClanGui.Instanse.clanSearchButton.OnClick();
			return;
		}
		StopCoroutine("PostClanMessageRoutine");
		StartCoroutine("PostClanMessageRoutine");
	}

	private void onChatTextSelected()
	{
		chatTextTip.gameObject.SetActive(false);
	}

	private IEnumerator PostClanMessageRoutine()
	{
		// Text such as "   " trims to length 0, so it is cleared and no request is made.
		if (chatText.text.Trim().Length > 0)
		{
			LorleMex.Wizard.PostMessageRequest req = new LorleMex.Wizard.PostMessageRequest();
			req.ToClan = true;
			req.Message = chatText.text;
			// Only the visible label is blanked here; chatText.text itself is emptied once the
			// server reply carries no error.
			chatText.label.text = string.Empty;
			Debug.Log("Client  : post message req " + LitJson.JsonMapper.ToJson(req));
			WWWForm form = new WWWForm();
			form.AddField("name", WizardManager.Current.Profile.Name);
			form.AddField("req", LitJson.JsonMapper.ToJson(req));
			WWW www = new WWW(Config.ProfileServerUrl + "/Api/PostMessage", form);
			// Suspends until the WWW request completes.
			yield return www;
			Debug.Log("Server : post message reply " + www.text);
			// Transport failures show the connection hint, while reply errors or unparsable
			// replies are only logged.
			if (www.error == null)
			{
				errorLabel.gameObject.SetActive(false);
				try
				{
					LorleMex.Wizard.PostMessageReply postMessageReply = LitJson.JsonMapper.ToObject<LorleMex.Wizard.PostMessageReply>(www.text);
					if (postMessageReply.Error == null)
					{
						chatText.text = string.Empty;
						clanGui.StopCoroutine("LoadClanChatRoutine");
						clanGui.StartCoroutine("LoadClanChatRoutine", 4f);
						// The input is reselected only while the clan chat button is active, so
						// typing can continue.
						if (ClanGui.Instanse.clanChatButton.IsActive)
						{
							chatText.selected = true;
						}
					}
					else
					{
						Debug.LogError(postMessageReply.Error);
					}
				}
				catch (Exception ex)
				{
					Debug.LogError(ex.Message + "request result is : " + www.text);
				}
			}
			else
			{
				Debug.LogError(www.error);
				errorLabel.TextKey = "Recheck your internet connection";
				errorLabel.gameObject.SetActive(true);
			}
		}
		else
		{
			chatText.text = string.Empty;
		}
	}
}
