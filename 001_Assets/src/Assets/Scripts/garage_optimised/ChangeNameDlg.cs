/*
 * Runs a dialog for choosing a new garage nickname, checking each typed name with the profile
 * server before allowing a rename. Update compares the input text to the last value it saw and
 * starts an UpdateMessage coroutine for every change, so several requests can be in flight at
 * once. Each reply shows a colored message and toggles the rename button. The button applies
 * garageNameValue through WizardManager and then destroys the dialog.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;
using static LorleMex.Wizard;

public class ChangeNameDlg : MonoBehaviour {


	private UILabelDynamic garageNameInput;
	private Action renameBtn;
	
	private string garageNameValue = "";
	// Use this for initialization
	void Start () {
		Action backBtn = utiles.findChildByName<Action>(gameObject,"ChangeNameBackButton");
		backBtn.Data = this;
		backBtn.OnClicked += onClose;

		garageNameInput = utiles.findChildByName<UILabelDynamic>(gameObject,"garageNameInput");
		garageNameInput.TextKey = WizardManager.Current.Profile.NickName;
		
		renameBtn  = utiles.findChildByName<Action>(gameObject,"RenameButton");
		renameBtn.Data = this;
		renameBtn.OnClicked += onRenameClick;
		
		// The rename button stays hidden until a server reply reports the current name as
		// available.
		renameBtn.gameObject.SetActive(false);
		
	}
	
	// Update is called once per frame
	void Update () {
		if(garageNameValue != garageNameInput.TextKey) {
			garageNameValue = garageNameInput.TextKey;		
			StartCoroutine(UpdateMessage(garageNameValue));
		}
	}

	IEnumerator UpdateMessage(string name)
	{
		WWWForm form = new WWWForm();
		form.AddField("nickname", name);
		WWW www = new WWW(Config.ProfileServerUrl + "/Api/IsNickNameAvailable", form);
		yield return www;
		// A reply for a name the user has since edited is dropped, so only the newest text can
		// enable the button.
		if (name != garageNameValue) yield break;
		if (www.isDone)  {
			try{
			LorleMex.Wizard.IsNickNameAvailableReply reply = JsonMapper.ToObject<LorleMex.Wizard.IsNickNameAvailableReply>(www.text);
				if(reply.error == null){
					GuiManager._ShowMessage(reply.message, 5f, reply.available ? Color.green : Color.red);
					renameBtn.gameObject.SetActive(reply.available);
				}else{
					GuiManager._ShowMessage(reply.error, 5f, Color.red);
					renameBtn.gameObject.SetActive(false);
				}

			}catch(Exception e){
				Debug.LogException(e);
				GuiManager._ShowMessage("can't reach game server,\ngarage name might be not unique.", 5f, Color.red);
			}
		}else{
			GuiManager._ShowMessage("can't reach game server,\ngarage name might be not unique.", 5f, Color.red);
			renameBtn.gameObject.SetActive(false);
		}
	
	}

	public void DoClose()
	{
		onClose(null, null);
	}
	
	private void onClose(Action self, object data)
	{
		DestroyImmediate(gameObject,true);
	}
	
	private void onRenameClick(Action self, object data)
	{
		// garageNameValue is the last text Update saw, which is the name the latest availability
		// check was started for.
		WizardManager.Current.ChangeNickName(garageNameValue);
		DestroyImmediate(gameObject,true);
	}
}
