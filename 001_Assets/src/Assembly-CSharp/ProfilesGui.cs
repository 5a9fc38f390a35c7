/*
 * Drives the profile setup screen. Start finds its controls by child name, fills the language and
 * garage-name labels from the profile, wires the buttons and gives every child of the flagsGroup
 * object a country name as click Data. Update watches the garage-name label and, on each change,
 * starts a request asking the profile server whether the name is free. The language and avatar
 * buttons step through inspector arrays with wraparound and write the result back through
 * WizardManager before refreshing the display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorleMex;
using static LorleMex.Wizard;
using UnityEngine;

public class ProfilesGui : MonoBehaviour 
{
   public string[] languages;
   public string[] avatars;
   public string[] countries;

   private UILabelDynamic languageLabel;

   private UILabelDynamic garageNameInput;

   private UITextureDynamic avatarImage;

   private Action languageButton;
   private Action leftAvatarButton;
   private Action rightAfatarButton;
   private Action renameButton;
   private Action create;

   void Start()
   {
      languageLabel = utiles.findChildByName<UILabelDynamic>(gameObject, "languageLabel");
      languageLabel.TextKey = WizardManager.Current.Profile.CurrentLanguage;

      garageNameInput = utiles.findChildByName<UILabelDynamic>(gameObject, "garageNameInput");
      garageNameInput.TextKey = WizardManager.Current.Profile.NickName;

      avatarImage = utiles.findChildByName<UITextureDynamic>(gameObject, "avatarImage");

      languageButton = utiles.findChildByName<Action>(gameObject, "language_bar");
      languageButton.OnClicked += onLanguageClicked;

      create = utiles.findChildByName<Action>(gameObject, "create");
      create.OnClicked += onCreateClick;

      leftAvatarButton = utiles.findChildByName<Action>(gameObject, "left");
      leftAvatarButton.OnClicked += onLeftAvatarClick;

      rightAfatarButton = utiles.findChildByName<Action>(gameObject, "right");
      rightAfatarButton.OnClicked += onRightAvatarClick;

      renameButton = utiles.findChildByName<Action>(gameObject, "rename");
      renameButton.OnClicked += onRenameClick;

      var flagsGroup = GameObject.Find("flagsGroup");

      // Each flag's Data is resolved once here from its texture file; a flag with no matching
      // country gets an empty string, which onFlagSelected ignores.
      foreach (Transform flag in flagsGroup.transform)
      {
         var magButton = flag.GetComponent<Action>();
         magButton.Data = getCountry(flag.GetComponent<UITextureDynamic>().File);
         magButton.OnClicked += onFlagSelected;
      }
   }


   /// <summary>
   /// Last name sent for checking. It starts as null, so the first frame checks the initial
   /// nickname unless the label's TextKey is also null.
   /// </summary>
   private string garageName;

   void Update()
   {
      if (garageName != garageNameInput.TextKey)
      {
         garageName = garageNameInput.TextKey;
         // Each change starts its own request; requests already running keep going and can still
         // show their messages.
         StartCoroutine(UpdateMessage(garageName));
      }
   }

   IEnumerator UpdateMessage(string name)
   {
      WWWForm form = new WWWForm();
      form.AddField("nickname", name);

      var www = new WWW(Config.ProfileServerUrl + "/Api/IsNickNameAvailable", form);

      // Yields until the request finishes. A reply that cannot be mapped to
      // IsNickNameAvailableReply throws into the catch, which shows the unreachable-server
      // message.
      yield return www;

      if (www.isDone)
      {
         try
         {
            var reply = LitJson.JsonMapper.ToObject<IsNickNameAvailableReply>(www.text);

            // A null error means the server answered: the message shows for 5 seconds, green when
            // the name is available and red otherwise.
            if (reply.error == null)
            {
               GuiManager._ShowMessage(reply.message, 5f, reply.available ? Color.green : Color.red);
            }
            else
            {
               GuiManager._ShowMessage(reply.error, 5f, Color.red);
            }
         }
         catch(Exception e)
         {
            Debug.LogException(e);
            GuiManager._ShowMessage("can't reach game server,\ngarage name might be not unique.", 5f, Color.red);
         }
      }
      else
      {
         GuiManager._ShowMessage("can't reach game server,\ngarage name might be not unique.", 5f, Color.red);
      }
   }

   /// <summary>
   /// Substring match: the first COUNTRY_INFOS entry whose Flag contains the file name wins, so
   /// entry order decides when one file name is part of another flag.
   /// </summary>
   private string getCountry(string flag)
   {
      foreach (var info in GameRules.COUNTRY_INFOS)
      {
         if (info.Flag.Contains(flag))
            return info.Name;
      }

      Debug.LogError("can not find country for flag " + flag);
      return string.Empty;
   }

   /// <summary>
   /// Steps to the next entry and wraps: with languages {en, de, fr} and fr current, it sets en. If
   /// the current language is not in the array nothing changes, though the label is still
   /// refreshed.
   /// </summary>
   void onLanguageClicked(Action self, object data)
   {
      var currentLanguage = WizardManager.Current.Profile.CurrentLanguage;

      for (int i = 0; i < languages.Length; i++)
      {
         if (currentLanguage == languages[i])
         {
            if (i == languages.Length - 1)
            {
               WizardManager.Current.SetLanguage(languages[0]);
            }
            else
            {
               WizardManager.Current.SetLanguage(languages[i + 1]);
            }

            break;
         }
      }

      languageLabel.TextKey = WizardManager.Current.Profile.CurrentLanguage;
   }

   void onCreateClick(Action self, object data)
   {
      // An empty name stops here with a 2-second message, so no nickname change or garage load
      // happens.
      if (string.IsNullOrEmpty(garageNameInput.TextKey))
      {
         GuiManager._ShowMessage("enter name", 2f, Color.red);
         return;   
      }

      WizardManager.Current.ChangeNickName(garageNameInput.TextKey);
      LoadingGui.Load(LoadingGui.Type.GarageLoading);
   }

   void onRenameClick(Action self, object data) 
   {
      Instantiate(Resources.Load("ChangeNameDialog"));
   }

   /// <summary>
   /// Steps back with wraparound: with avatars {a, b, c}, a goes to c. A current path that is not
   /// in the array is left unchanged.
   /// </summary>
   void onLeftAvatarClick(Action self, object data)
   {
      var currentAvatar = WizardManager.Current.Profile.PhotoPath;

      for (int i = 0; i < avatars.Length; i++)
      {
         if (currentAvatar == avatars[i])
         {
            if (i == 0)
            {
               WizardManager.Current.SetPhotoPath(avatars[avatars.Length - 1]);
            }
            else
            {
               WizardManager.Current.SetPhotoPath(avatars[i - 1]);
            }

            break;
         }
      }

      avatarImage.File = WizardManager.Current.Profile.PhotoPath;
   }

   /// <summary>
   /// Forward counterpart of the left button: with avatars {a, b, c}, c wraps to a.
   /// </summary>
   void onRightAvatarClick(Action self, object data)
   {
      var currentAvatar = WizardManager.Current.Profile.PhotoPath;

      for (int i = 0; i < avatars.Length; i++)
      {
         if (currentAvatar == avatars[i])
         {
            if (i == avatars.Length - 1)
            {
               WizardManager.Current.SetPhotoPath(avatars[0]);            
            }
            else
            {
               WizardManager.Current.SetPhotoPath(avatars[i + 1]);      
            }

            break;
         }
      }

      avatarImage.File = WizardManager.Current.Profile.PhotoPath;
   }

   void onFlagSelected(Action self, object data)
   {
      // data is the country name set for this flag in Start.
      var country = (string)data;

      if (!string.IsNullOrEmpty(country))
      {
         WizardManager.Current.SetCountry(country);
      }
   }
}
