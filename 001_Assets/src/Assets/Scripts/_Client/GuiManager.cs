/*
 * Builds and tears down the game's popup dialogs. Most static Show methods load a prefab from
 * Resources, choosing an _iphone variant when UILayout reports that aspect. They instantiate it
 * and often rename the clone so GameObject.Find can later locate and destroy it. They then fill
 * named child labels, textures and button click handlers. Some methods instead attach a command
 * component to the sender GameObject and call its Show. The delivery dialog and the small text
 * label reuse objects reached through the single GuiManager instance that Start stores in a static
 * field, so those calls need Start to have run.
 */
using UnityEngine;
using System.IO;
using LorleMex;

public class GuiManager : MonoBehaviour {
    /// <summary>
    /// Set in Start and used by the static wrappers that need the scene's label or delivery dialog;
    /// it is null until Start runs.
    /// </summary>
    private static GuiManager instance;
    
    /// <summary>
    /// Small text label that ShowMessage and HideMessage toggle; it may be unassigned, and both
    /// methods then return early.
    /// </summary>
    public UILabelDynamic message;
    
    /// <summary>
    /// Taken from TelvabexGUI.MainGui on the first delivery message that finds it, then reused for
    /// later calls.
    /// </summary>
    private DeliveryMessage deliveryMessage;

    void Awake ()
    {
      // The label starts hidden so that it appears only after ShowMessage enables it.
      if(message != null)
         message.enabled = false;
    }

    void Start () {
      // Assigned in Start rather than Awake, so static calls made from other objects' Awake still
      // see a null instance.
      instance = this;
   }

    void FixedUpdate()
    {
    }

    public static void _ShowOk_Cancel(GameObject sender,string message, string okCommand, string cancelCommand, string poolName)
    {
        instance.ShowOk_Cancel(sender, message, okCommand, cancelCommand, poolName);
    }

    /// <summary>
    /// Adds a new ShowOk_Cancel_MessageCommand to the sender on every call, so repeated calls stack
    /// further components on the same object. The command is marked FromPlayerPref and told to add
    /// itself to the named pool as a stack.
    /// </summary>
    public void ShowOk_Cancel(GameObject sender,string message, string okCommand, string cancelCommand, string poolName)
    {
        ShowOk_Cancel_MessageCommand cmd = sender.AddComponent<ShowOk_Cancel_MessageCommand>();
        cmd.type = ShowOk_Cancel_MessageCommand.MessageType.FromPlayerPref;
        cmd.message = message;
        cmd.okCommand = okCommand;
        cmd.cancelCommand = cancelCommand;
        cmd.sender = sender;
        cmd.addToPoolProperty.addType = AddToPoolProperty.AddType.AddStack;
        cmd.addToPoolProperty.poolName = poolName;
        cmd.Show();
    }

    public static void ShowMessage(GameObject sender,string message)
    {
        // Removes any existing PopupMessage first, so that only one is shown at a time.
        DestroyMessage();

        // The names of the created objects come back in cmd.create; only the first is looked up by
        // name to set its text, and nothing is filled in if none was created.
        CreatePrefabCommand cmd = CreatePrefabCommand.Do(new string[] { "PopupMessage" }, AddToPoolProperty.AddType.AddStack, "MainMenuView", string.Empty);
        if (cmd.create.Length > 0)
        {
            GameObject create = GameObject.Find(cmd.create[0]);

            UILabelDynamic label = utiles.findChildByName<UILabelDynamic>(create, "label");
            label.TextKey = message;
        }

    }

    public static void DestroyMessage()
    {
        GameObject popupMessage = GameObject.Find("PopupMessage");

        if (popupMessage)
        {
            Destroy(popupMessage);
        }
    }

    public static void ShowDeliveryMessage ( GameObject sender, string message ,string extraMessage,  string reqGold, string type, string guyImage, string button1Text, string button2Text, Action.OnClickedHandler button1Command, Action.OnClickedHandler button2Command, System.TimeSpan time, object data = null)
    {
        if ( instance == null )
        {
            Debug.LogError( "GuiManager.instance" );
            return;
        }

        // Resolves the shared dialog once. If the main GUI is absent, the field stays null and the
        // next check logs and returns.
        if (instance.deliveryMessage == null)
        {
            if (TelvabexGUI.MainGui != null)
                instance.deliveryMessage = TelvabexGUI.MainGui.deliveryMessage;
        }

        if ( instance.deliveryMessage == null )
        {
            Debug.LogError( "GuiManager.instance.deliveryMessage" );
            return;
        }

        instance.deliveryMessage.time = time;
        // Resetting elapsed restarts the countdown from zero against the new duration.
        instance.deliveryMessage.elapsed = 0;
        instance.deliveryMessage.button1Handler = button1Command;
        // Only button 2 receives payload data. When data is null, whatever Data that button
        // already held is left in place.
        if (data != null)
        {
            instance.deliveryMessage.button2.Data = data;
        }
        instance.deliveryMessage.button2Handler = button2Command;

        // Each button's caption is found among that button's own children, not across the whole
        // dialog.
        UILabelDynamic label1 = utiles.findChildByName<UILabelDynamic>( instance.deliveryMessage.button1.gameObject, "label" );
        UILabelDynamic label2 = utiles.findChildByName<UILabelDynamic>( instance.deliveryMessage.button2.gameObject, "label" );
        label1.TextKey = button1Text;
        label2.TextKey = button2Text;
        // The dialog is switched on before its remaining labels and textures are filled in.
        instance.deliveryMessage.gameObject.SetActive( true );
        UILabelDynamic title = utiles.findChildByName<UILabelDynamic>( instance.deliveryMessage.gameObject, "title" );
        UILabelDynamic extra = utiles.findChildByName<UILabelDynamic>(instance.deliveryMessage.gameObject, "extraLabel");
        UILabelDynamic type2 = utiles.findChildByName<UILabelDynamic>( instance.deliveryMessage.gameObject, "typeLabel" );
        UILabelDynamic deliveryNowGold = utiles.findChildByName<UILabelDynamic>( instance.deliveryMessage.gameObject, "deliverNowGold" );
        UILabelDynamic currentGold = utiles.findChildByName<UILabelDynamic>(instance.deliveryMessage.gameObject, "currentGold");
        UITextureDynamic delivery = utiles.findChildByName<UITextureDynamic>( instance.deliveryMessage.gameObject, "guy" );
        UILabelDynamic fireWizLabel = utiles.findChildByName<UILabelDynamic>(instance.deliveryMessage.gameObject, "name");

        title.TextKey = message;
        extra.TextKey = extraMessage;
        type2.TextKey = type;
        deliveryNowGold.TextKey = reqGold;
        // The gold readout always shows the current profile's Gems count, not a value passed in by
        // the caller.
        currentGold.TextKey = WizardManager.Current.Profile.Gems.ToString();
        delivery.File = guyImage;
        // The name under the portrait is derived from the image path; for example,
        // Generic/dialogues/character_01 gives DELIVERY GUY.
        fireWizLabel.TextKey = getImageLabel(guyImage);
    }
    /// <summary>
    /// Builds a fresh three-button dialog per call, with a wait row, a delivery row with a gold
    /// cost, and a video row with a gold cost. The clone is renamed to the plain prefab name even
    /// for the iphone variant, so a lookup by that name finds either.
    /// </summary>
    public static void ShowDeliveryVideoMessage(GameObject sender, string title, string agentName, string agentImage, string waitText, System.TimeSpan waitTime,
        string button1Text, Action.OnClickedHandler button1Command, string deliveryText, string deliveryGold, string button2Text, Action.OnClickedHandler button2Command, string videoText, string videoGold, string button3Text, Action.OnClickedHandler button3Command)
    {
        string prefabName = "DeliveryVideoMessage";
        if (UILayout.IsIphoneAspect())
        {
            prefabName = "DeliveryVideoMessage_iphone";
        }
        GameObject prefab = (GameObject)Resources.Load(prefabName, typeof(GameObject));
        GameObject Go = (GameObject)Instantiate(prefab);
        Go.name = "DeliveryVideoMessage";
        UILabelDynamic labDialogTitle = utiles.findChildByName<UILabelDynamic>(Go, "title");
        labDialogTitle.TextKey = title;
        UILabelDynamic labDialogAgentName = utiles.findChildByName<UILabelDynamic>(Go, "agentName");
        labDialogAgentName.TextKey = agentName;
        UITextureDynamic texAgentImage = utiles.findChildByName<UITextureDynamic>(Go, "agentImage");
        texAgentImage.File = agentImage;
        UILabelDynamic labWaitText = utiles.findChildByName<UILabelDynamic>(Go, "waitText");
        labWaitText.TextKey = waitText;
        DeliveryVideoMessage timerLabel = Go.GetComponent<DeliveryVideoMessage>();
        // The root's DeliveryVideoMessage component gets the wait duration.
        timerLabel.time = waitTime;
        Action button1 = utiles.findChildByName<Action>(Go, "Button1");
        // Each caption is looked up under its own button, because every button has a child named
        // label.
        UILabelDynamic labButton1Text = utiles.findChildByName<UILabelDynamic>(button1, "label");
        labButton1Text.TextKey = button1Text;
        button1.OnClicked += button1Command;

        UILabelDynamic labDeliveryText = utiles.findChildByName<UILabelDynamic>(Go, "deliveryText");
        labDeliveryText.TextKey = deliveryText;
        UILabelDynamic labDeliveryGold = utiles.findChildByName<UILabelDynamic>(Go, "deliveryGold");
        labDeliveryGold.TextKey = deliveryGold;

        Action button2 = utiles.findChildByName<Action>(Go, "Button2");
        UILabelDynamic labButton2Text = utiles.findChildByName<UILabelDynamic>(button2, "label");
        labButton2Text.TextKey = button2Text;
        button2.OnClicked += button2Command;

        UILabelDynamic labVideoText = utiles.findChildByName<UILabelDynamic>(Go, "videoText");
        labVideoText.TextKey = videoText;
        UILabelDynamic labVideoGold = utiles.findChildByName<UILabelDynamic>(Go, "videoGold");
        labVideoGold.TextKey = videoGold;

        Action button3 = utiles.findChildByName<Action>(Go, "Button3");
        UILabelDynamic labButton3Text = utiles.findChildByName<UILabelDynamic>(button3, "label");
        labButton3Text.TextKey = button3Text;
        button3.OnClicked += button3Command;

        // When no video ad is available, button 3 gets the generic_btn_d texture and its collider
        // is turned off, so clicks on it no longer arrive.
        if (!AdManager.isVideoAd())
        {
            UITextureDynamic texButton3 = utiles.findChildByName<UITextureDynamic>(button3, "texture");
            texButton3.File = "generic_btn_d";
            button3.collider.enabled = false;
        }

    }
    /// <summary>
    /// Follows the same steps as ShowDeliveryVideoMessage, but it always loads the non-iphone
    /// prefab and keeps Instantiate's default clone name.
    /// </summary>
    public static void ShowDeliveryVideoMessage2(string title, string agentName, string agentImage, string waitText, System.TimeSpan waitTime,
        string button1Text, Action.OnClickedHandler button1Command, string deliveryText, string deliveryGold, string button2Text, Action.OnClickedHandler button2Command, string videoText, string videoGold, string button3Text, Action.OnClickedHandler button3Command)
    {
        GameObject prefab = (GameObject)Resources.Load("DeliveryVideoMessage", typeof(GameObject));
        GameObject Go = (GameObject)Instantiate(prefab);
        UILabelDynamic labDialogTitle = utiles.findChildByName<UILabelDynamic>(Go, "title");
        labDialogTitle.TextKey = title;
        UILabelDynamic labDialogAgentName = utiles.findChildByName<UILabelDynamic>(Go, "agentName");
        labDialogAgentName.TextKey = agentName;
        UITextureDynamic texAgentImage = utiles.findChildByName<UITextureDynamic>(Go, "agentImage");
        texAgentImage.File = agentImage;
        UILabelDynamic labWaitText = utiles.findChildByName<UILabelDynamic>(Go, "waitText");
        labWaitText.TextKey = waitText;
        DeliveryVideoMessage timerLabel = Go.GetComponent<DeliveryVideoMessage>();
        timerLabel.time = waitTime;
        Action button1 = utiles.findChildByName<Action>(Go, "Button1");
        UILabelDynamic labButton1Text = utiles.findChildByName<UILabelDynamic>(button1, "label");
        labButton1Text.TextKey = button1Text;
        button1.OnClicked += button1Command;

        UILabelDynamic labDeliveryText = utiles.findChildByName<UILabelDynamic>(Go, "deliveryText");
        labDeliveryText.TextKey = deliveryText;
        UILabelDynamic labDeliveryGold = utiles.findChildByName<UILabelDynamic>(Go, "deliveryGold");
        labDeliveryGold.TextKey = deliveryGold;

        Action button2 = utiles.findChildByName<Action>(Go, "Button2");
        UILabelDynamic labButton2Text = utiles.findChildByName<UILabelDynamic>(button2, "label");
        labButton2Text.TextKey = button2Text;
        button2.OnClicked += button2Command;

        UILabelDynamic labVideoText = utiles.findChildByName<UILabelDynamic>(Go, "videoText");
        labVideoText.TextKey = videoText;
        UILabelDynamic labVideoGold = utiles.findChildByName<UILabelDynamic>(Go, "videoGold");
        labVideoGold.TextKey = videoGold;
        Action button3 = utiles.findChildByName<Action>(Go, "Button3");
        UILabelDynamic labButton3Text = utiles.findChildByName<UILabelDynamic>(button3, "label");
        labButton3Text.TextKey = button3Text;
        button3.OnClicked += button3Command;

        if (!AdManager.isVideoAd())
        {
            UITextureDynamic texButton3 = utiles.findChildByName<UITextureDynamic>(button3, "texture");
            texButton3.File = "generic_btn_d";
            button3.collider.enabled = false;
        }

    }
    /// <summary>
    /// Fills a three-row offer dialog in which each messageN label sits beside ButtonN and its
    /// handler. It has no iphone variant, and the clone keeps its default name.
    /// </summary>
    public static void ShowOfferMessage(string title, string agentName, string agentImage, string message1, string button1Text, Action.OnClickedHandler button1Command, string message2
                                        ,string button2Text, Action.OnClickedHandler button2Command, string message3, string button3Text, Action.OnClickedHandler button3Command)
    {
        GameObject prefab = (GameObject)Resources.Load("OfferMessage", typeof(GameObject));
        GameObject Go = (GameObject)Instantiate(prefab);
        UILabelDynamic labDialogTitle = utiles.findChildByName<UILabelDynamic>(Go, "title");
        labDialogTitle.TextKey = title;
        UILabelDynamic labDialogAgentName = utiles.findChildByName<UILabelDynamic>(Go, "agentName");
        labDialogAgentName.TextKey = agentName;
        UITextureDynamic texAgentImage = utiles.findChildByName<UITextureDynamic>(Go, "agentImage");
        texAgentImage.File = agentImage;

        UILabelDynamic labMessage1 = utiles.findChildByName<UILabelDynamic>(Go, "message1");
        labMessage1.TextKey = message1;
        Action button1 = utiles.findChildByName<Action>(Go, "Button1");
        UILabelDynamic labButton1Text = utiles.findChildByName<UILabelDynamic>(button1, "label");
        labButton1Text.TextKey = button1Text;
        button1.OnClicked += button1Command;

        UILabelDynamic labMessage2 = utiles.findChildByName<UILabelDynamic>(Go, "message2");
        labMessage2.TextKey = message2;
        Action button2 = utiles.findChildByName<Action>(Go, "Button2");
        UILabelDynamic labButton2Text = utiles.findChildByName<UILabelDynamic>(button2, "label");
        labButton2Text.TextKey = button2Text;
        button2.OnClicked += button2Command;

        UILabelDynamic labMessage3 = utiles.findChildByName<UILabelDynamic>(Go, "message3");
        labMessage3.TextKey = message3;
        Action button3 = utiles.findChildByName<Action>(Go, "Button3");
        UILabelDynamic labButton3Text = utiles.findChildByName<UILabelDynamic>(button3, "label");
        labButton3Text.TextKey = button3Text;
        button3.OnClicked += button3Command;
    }
    /// <summary>
    /// Overload that uses the character_01 portrait. Data is left null, so button 2's existing Data
    /// is untouched.
    /// </summary>
    public static void ShowDeliveryMessage(GameObject sender, string message, string extraMessage, string reqGold, string type, string button1Text, string button2Text, 
        Action.OnClickedHandler button1Command, Action.OnClickedHandler button2Command, System.TimeSpan time)
    {
        GuiManager.ShowDeliveryMessage(sender, message, extraMessage, reqGold, type, "Generic/dialogues/character_01", button1Text, button2Text, button1Command, button2Command, time);
    }

    /// <summary>
    /// Fills a two-button mechanic dialog with a title and a cost label. The button captions come
    /// from the prefab itself, since only the handlers are attached here.
    /// </summary>
    public static void ShowMechanicMessage(GameObject sender, string message, string reqMoney, Action.OnClickedHandler button1Command, Action.OnClickedHandler button2Command, string extraInfo = "")
    {
        string prefabName = "MechanicMessage";
        if (UILayout.IsIphoneAspect())
        {
            prefabName = "MechanicMessage_iphone";
        }
        GameObject prefab = (GameObject)Resources.Load(prefabName, typeof(GameObject));
        GameObject Go = (GameObject)Instantiate(prefab);
        Go.name = "MechanicMessage";
        UILabelDynamic labDialogTitle = utiles.findChildByName<UILabelDynamic>(Go, "title");
        labDialogTitle.TextKey = message;
        UILabelDynamic labDialogMoney = utiles.findChildByName<UILabelDynamic>(Go, "moneyLabel");
        labDialogMoney.TextKey = reqMoney;
        Action button1 = utiles.findChildByName<Action>(Go, "Button1");
        button1.OnClicked += button1Command;
        Action button2 = utiles.findChildByName<Action>(Go, "Button2");
        button2.OnClicked += button2Command;
    }
    /// <summary>
    /// Like ShowMechanicMessage, but it also fills extraLabel and stores data1 and data2 in each
    /// button's Data, alongside its handler.
    /// </summary>
    public static void ShowMechanicMessage2(string title, string message, string reqMoney, Action.OnClickedHandler button1Command, Action.OnClickedHandler button2Command, object data1, object data2)
    {
        string prefabName = "MechanicMessage";
        if (UILayout.IsIphoneAspect())
        {
            prefabName = "MechanicMessage_iphone";
        }
        GameObject prefab = (GameObject)Resources.Load(prefabName, typeof(GameObject));
        GameObject Go = (GameObject)Instantiate(prefab);
        Go.name = "MechanicMessage";
        UILabelDynamic labDialogTitle = utiles.findChildByName<UILabelDynamic>(Go, "title");
        labDialogTitle.TextKey = title;
        UILabelDynamic extraLabel = utiles.findChildByName<UILabelDynamic>(Go, "extraLabel");
        extraLabel.TextKey = message;
        UILabelDynamic labDialogMoney = utiles.findChildByName<UILabelDynamic>(Go, "moneyLabel");
        labDialogMoney.TextKey = reqMoney;
        Action button1 = utiles.findChildByName<Action>(Go, "Button1");
        button1.Data = data1;
        button1.OnClicked += button1Command;
        Action button2 = utiles.findChildByName<Action>(Go, "Button2");
        button2.Data = data2;
        button2.OnClicked += button2Command;
    }
    /// <summary>
    /// Attaches a ShowMessageTwoButtonsCommand to the sender, with button commands given as strings
    /// rather than delegates. extraInfo is passed along as the command's data.
    /// </summary>
    public static void ShowMessageTwoButtons(string guyImage, GameObject sender,string message, string extraMessage
                                            , string button1Text, string button2Text, string button1Command, string button2Command, string extraInfo = "")
    {
        ShowMessageTwoButtonsCommand cmd = sender.AddComponent<ShowMessageTwoButtonsCommand>();
        cmd.addToStack = true;
        cmd.guyImage = guyImage;
        cmd.message = message;
        cmd.extra = extraMessage;
        cmd.button1Txt = button1Text;
        cmd.button2Txt = button2Text;
        cmd.button1Command = button1Command;
        cmd.button2Command = button2Command;
        cmd.sender = sender;
        cmd.data = extraInfo;
        cmd.Show();
    }
    /// <summary>
    /// Overload that supplies the character_01 portrait.
    /// </summary>
    public static void ShowMessageTwoButtons(GameObject sender, string message, string extraMessage, string button1Text, string button2Text, 
                                             string button1Command, string button2Command, string extraInfo = "")
    {
        GuiManager.ShowMessageTwoButtons("Generic/dialogues/character_01", sender, message, extraMessage, button1Text, button2Text, button1Command, button2Command, extraInfo);
    }
    // Gets the appropriate image label based on an image file name
    public static string getImageLabel (string imageFile)
    {
        if(imageFile == "Generic/dialogues/pr_manager")
        {
            return "PR Agent";
        }
        else if(imageFile == "Generic/dialogues/character_01")
        {
            return "DELIVERY GUY";
        }
        else if(imageFile == "Generic/dialogues/dialouge_03")
        {
            return "MECHANIC";
        }

        return "PR Agent";
    }
    /// <summary>
    /// Returns the messageTowButtons component so the caller can adjust the dialog further. The
    /// clone keeps the aspect-dependent prefab name, which DestroyMessageTwoButtons relies on to
    /// find it.
    /// </summary>
    public static messageTowButtons ShowMessageTwoButtons2(string title, string message
                                            , string button1Text, string button2Text, Action.OnClickedHandler command1, Action.OnClickedHandler command2, string guyImage = "Generic/dialogues/pr_manager")
    {
        string prefabName = "messageTowButtons";
        if (UILayout.IsIphoneAspect())
        {
            prefabName = "messageTowButtons_iphone";
        }
        GameObject prefab = (GameObject)Resources.Load(prefabName, typeof(GameObject));
        GameObject Go = (GameObject)Instantiate(prefab);
        Go.name = prefabName;

        messageTowButtons gui = Go.GetComponent<messageTowButtons>();

        gui.titleLabel.text = title;
        gui.image.File = guyImage;
        gui.imageLabel.TextKey = getImageLabel(guyImage);
        gui.messageLabel.text = message;
        // Each button's caption is the first UILabel found under that button.
        gui.button1.GetComponentInChildren<UILabel>().text = button1Text;
        gui.button2.GetComponentInChildren<UILabel>().text = button2Text;
        gui.button1.OnClicked += command1;
        gui.button2.OnClicked += command2;
      

      return gui;
    }
    /// <summary>
    /// Gold-themed two-button variant. Unlike ShowMessageTwoButtons2, it sets no portrait, returns
    /// nothing, and keeps Instantiate's default clone name.
    /// </summary>
    public static void ShowIngameMessageTwoButtons(string title, string message
                                        , string button1Text, string button2Text, Action.OnClickedHandler command1, Action.OnClickedHandler command2)
    {
        string prefabName = "ingame_gold";
        if (UILayout.IsIphoneAspect())
        {
            prefabName = "ingame_gold_iphone";
        }
        GameObject prefab = (GameObject)Resources.Load(prefabName, typeof(GameObject));
        GameObject Go = (GameObject)Instantiate(prefab);
        


        messageTowButtons gui = Go.GetComponent<messageTowButtons>();

        gui.titleLabel.text = title;
        gui.messageLabel.text = message;
        gui.button1.GetComponentInChildren<UILabel>().text = button1Text;
        gui.button2.GetComponentInChildren<UILabel>().text = button2Text;
        gui.button1.OnClicked += command1;
        gui.button2.OnClicked += command2;
    }
    public static void DestroyMessageTwoButtons()
    {
        // Rebuilds the same aspect-dependent name that ShowMessageTwoButtons2 gives its clone.
        // GameObject.Find returns a single match, so only one such dialog is removed per call.
        string prefabName = "messageTowButtons";
        if (UILayout.IsIphoneAspect())
        {
            prefabName = "messageTowButtons_iphone";
        }
        GameObject dMessage = GameObject.Find(prefabName);
        
        if (dMessage != null )
        {
            // DestroyImmediate removes the object within this call instead of at the end of the
            // frame.
            DestroyImmediate(dMessage,true);
        }
    }
    public void ShowMessageInputTwoButtons( GameObject sender, string message, string button1Text, string button2Text, string button1Command, string button2Command, string inputText, string extraInfo = "")
    {
        // Instance counterpart of ShowMessageTwoButtons, with an extra inputText field on the
        // attached command.
        ShowMessageInputTwoButtonsCommand cmd = sender.AddComponent<ShowMessageInputTwoButtonsCommand>();
        cmd.addToStack = true;
        cmd.message = message;
        cmd.button1Txt = button1Text;
        cmd.button2Txt = button2Text;
        cmd.button1Command = button1Command;
        cmd.button2Command = button2Command;
        cmd.sender = sender;
        cmd.inputText = inputText;
        cmd.data = extraInfo;
        cmd.Show();
    }

  public static void ShowReportUser(LorleMex.Wizard.MessageReply msg)
  {
      // Opens the ReportGui prefab titled with the replying user's nickname.
      GameObject prefab = (GameObject)Resources.Load("ReportGui");
      GameObject Go = (GameObject)Instantiate(prefab);
      Go.GetComponent<ReportGui>().Title.text = msg.Nickname;
  }
    public static void ShowAlert(string speakerIcon, string title, string message,
                                 string buttonText, Action.OnClickedHandler onClicked)
    {
        // Single-button alert. The portrait texture comes from speakerIcon as given, without the
        // getImageLabel lookup.
        GameObject prefab = (GameObject)Resources.Load("AlertPopup");
        GameObject Go = (GameObject)Instantiate(prefab);
        Go.name = "AlertPopup";
        
        UITextureDynamic texSpeaker = utiles.findChildByName<UITextureDynamic>(Go, "Agent");
        texSpeaker.File = speakerIcon;
        UILabelDynamic titleLabel = utiles.findChildByName<UILabelDynamic>(Go, "title");
        titleLabel.TextKey = title;
        UILabelDynamic extraLabel = utiles.findChildByName<UILabelDynamic>(Go, "extraLabel");
        extraLabel.TextKey = message;
        Action button = utiles.findChildByName<Action>(Go, "Button");
        button.OnClicked += onClicked;
        UILabelDynamic buttonTitleLabel = utiles.findChildByName<UILabelDynamic>(button, "label");
        buttonTitleLabel.TextKey = buttonText;
    }
    // Show one Ok button message
    public static void ShowOKMessage(GameObject sender, string message, string guyImage, string extra, string buttonText, string buttonCommand = "", string extraInfo = "", string poolName = "")
    {
        // Clears any PopupMessage first, as ShowMessage does.
        GameObject prefab = GameObject.Find("PopupMessage");
        if (prefab)
        {
            Destroy(prefab);
        }
        // A non-empty string command is wrapped in a delegate that calls SendMessage on the sender
        // with that method name; an empty one gives a null handler. message becomes the dialog
        // title and extra the body.
        ShowOKMessage2(message, extra, buttonText, string.IsNullOrEmpty(buttonCommand) ? null : (Action.OnClickedHandler)delegate { sender.SendMessage(buttonCommand); }, guyImage, "OKmessageButton", false, extraInfo);
    }

    public static void ShowCollectRewardMessage(string title, string message, string buttonText, string icon, string quantity, Action.OnClickedHandler command, string atlasName = "telvabex_atlas1", string guyImage = "Generic/dialogues/pr_manager", string prefabName = "CollectRewardMessage")
    {
        // The prefabName argument is overwritten, so the base name used is always
        // CollectRewardMessage.
        prefabName = "CollectRewardMessage";
        if (UILayout.IsIphoneAspect())
        {
            prefabName = prefabName + "_iphone";
        }
        GameObject dMessage = GameObject.Find(prefabName);
        if (dMessage != null)
        {
            // Destroy is deferred until the end of the frame, so the old and new dialogs briefly
            // share the same name.
            Destroy(dMessage);
        }
        GameObject prefab = (GameObject)Resources.Load(prefabName, typeof(GameObject));
        GameObject Go = (GameObject)Instantiate(prefab);
        Go.name = prefabName;

        CollectRewardMessage gui = Go.GetComponent<CollectRewardMessage>();

        gui.titleLabel.text = title;
        gui.message.text = message;
        gui.priceLabel.text = quantity;
        gui.image.File = guyImage;
        gui.imageLabel.TextKey = getImageLabel(guyImage);
        // atlasName selects the atlas from which the price icon's file is taken.
        gui.priceIcon.atlasName = atlasName;
        gui.priceIcon.File = icon;
        gui.button.GetComponentInChildren<UILabel>().text = buttonText;
        gui.button.OnClicked += command;
    }

    public static void DestroyShowOkMessage()
    {
        // Matches only clones made with ShowOKMessage2's default prefabName. For example, it finds
        // OKmessageButton_iphone on an iphone aspect.
        string prefabName = "OKmessageButton";
        if (UILayout.IsIphoneAspect())
        {
            prefabName = prefabName + "_iphone";
        }

        GameObject dMessage = GameObject.Find(prefabName);
        if (dMessage != null)
        {
            DestroyImmediate(dMessage);
        }
    }

    public static void ShowOKMessage2(string title, string message, string buttonText = "Ok", Action.OnClickedHandler command = null, string guyImage = "Generic/dialogues/pr_manager", string prefabName = "OKmessageButton", bool dontDestroyOnLoad = false, object data = null )
    {
        // The old dialog is removed immediately, so the new clone is the only object with that
        // name once it is renamed.
        DestroyShowOkMessage();

        // With prefabName OKmessageButton on an iphone aspect, this loads and names
        // OKmessageButton_iphone.
        if (UILayout.IsIphoneAspect())
        {
            prefabName = prefabName + "_iphone";
        }

        GameObject prefab = (GameObject)Resources.Load(prefabName, typeof(GameObject));
        GameObject Go = (GameObject)Instantiate(prefab);
        Go.name = prefabName;
        if (dontDestroyOnLoad)
        {
            // Keeps the dialog across scene loads only when the caller asks for it.
            DontDestroyOnLoad(Go);
        }

        OkmessageButton gui = Go.GetComponent<OkmessageButton>();

        gui.titleLabel.text = title;
        gui.message.text = message;
        gui.image.File = guyImage;
        gui.imageLabel.TextKey = getImageLabel(guyImage);
        gui.button.GetComponentInChildren<UILabel>().text = buttonText;
        // data is stored in the button's Data alongside the click handler.
        gui.button.Data = data;
        // A null command adds nothing to the event, so the button then has no handler attached
        // here.
        gui.button.OnClicked += command;

    }
    // Show one Ok button message
    public static void ShowOKMessage(GameObject sender, string message, string extra, string buttonText, string buttonCommand, string extraInfo, string poolName)
    {
        // Overload that supplies the pr_manager portrait.
        ShowOKMessage(sender, message, "Generic/dialogues/pr_manager", extra, buttonText, buttonCommand, extraInfo, poolName);
    }
    /// <summary>
    /// This is to show small text message
    /// </summary>
    /// <param name="messageText">message to be shown</param>
    public static void _ShowMessage(string messageText, float time, Color color = new Color() )
    {
        // Does nothing before Start has set instance.
        if (instance == null)
        {
            return;
        }
        instance.ShowMessage(messageText, time, color);
    }
    public void ShowMessage(string messageText, float time, Color color = new Color())
    {
        if( message == null )
        {
           return;
        }

        // The camera three parents above the label is switched on with the label, and HideMessage
        // switches both off again.
        message.transform.parent.parent.parent.camera.enabled = true;
        message.color = color;
        message.enabled = true;
        message.TextKey = messageText;
    }
    public void HideMessage()
    {
      if( message == null )
        return;
      
      message.transform.parent.parent.parent.camera.enabled = false;
      message.enabled = false;
    }
    ///DELIEVRY MESSAGE FUNCS
    public static void HideDeliveryMessage(bool flag)
    {
        if (instance == null || instance.deliveryMessage == null)
        {
            return;
        }
        instance.deliveryMessage.gameObject.SetActive(flag);
    }

    void showProfileConflict()
    {

    }
    public static void ShowProfileConflict( GameObject sender, string message,
                                            string button1Text, string button2Text, 
                                            string button1Command, string button2Command, string extraInfo = "")
    {
    }

    public static void ShowLevelUpMessage( string title, string message, string level)
    {
        // Only one level-up popup is shown at a time: if any Level_up component exists in the
        // scene, the new request is dropped.
        if (FindObjectOfType(typeof(Level_up)))
        {
            return;
        }
        string prefabName = "Level_up";
        if (UILayout.IsIphoneAspect())
        {
            prefabName = "Level_up_iphone";
        }
        GameObject prefab = (GameObject)Resources.Load(prefabName, typeof(GameObject));
        GameObject Go = (GameObject)Instantiate(prefab);
        Level_up level_up = Go.GetComponent<Level_up>();

        Go.name = prefabName;
        level_up.title.TextKey = title;
        level_up.message.TextKey = message;
        level_up.level.TextKey = level;
    }

    public static void ShowBossMessage(string title, string message)
    {
        // Same single-instance rule as the level-up popup, applied to boss_popup.
        if (FindObjectOfType(typeof(boss_popup)))
        {
            return;
        }

        string prefabName = "boss_popup";
        if (UILayout.IsIphoneAspect())
        {
            prefabName = "boss_popup_iphone";
        }
        GameObject prefab = (GameObject)Resources.Load(prefabName, typeof(GameObject));
        GameObject Go = (GameObject)Instantiate(prefab);
        boss_popup bossPopup = Go.GetComponent<boss_popup>();

        Go.name = prefabName;
        bossPopup.title.TextKey = title;
        bossPopup.message.TextKey = message;

    }

}
