/*
 * Runs the find-match screen. Start hooks the buttons and the local profile's change events, fills
 * the player's own stats and starts the findMatch coroutine. findMatch waits for the profile's
 * diff revision lock to clear and for any stored match result to upload, then posts the player's
 * name and last diff to the server's FindAMatch endpoint. On a usable reply it stores the opponent
 * and match id, calls SetInfo (which calls randomizeGame) to fill the opponent and game panels,
 * and shows the profile panel. While that panel is active, Update counts down from 30 and destroys
 * the screen at zero. Challenge passes the game, opponent, hood and remaining seconds to a new
 * TeamVSTeam object.
 */
using UnityEngine;
using System.Collections;
using LorleMex;


public class findMatchGui : MonoBehaviour {
	
    /// <summary>
    /// The local player's own stats, kept current by the fill methods.
    /// </summary>
    public UITextureDynamic myPhoto;
    public UISlider     fuel;
    public UILabel      level;
    public UISlider     supXP;
    public UILabel      money;
    public UILabel      trophy;
    public UILabel		gems;

    /// <summary>
    /// Opponent panel fields, written by SetInfo from the enemy snapshot.
    /// </summary>
    public UILabel    name;
    public UILabel    Xp;
    public UILabel    Money;
    public UILabel    Trophy;
    public UILabel    Gold;
    public UILabel    Fuel;
    public UITextureDynamic	photo;
    public UITextureDynamic	garagePhoto;
    public UILabel    winMoney;
    public UILabel    winTrophy;
    public UILabel    loseMoney;
    public UILabel    loseTrophy;
    public UILabel    numOfWinLabel;
    public UILabel    numOfLoseLabel;

    /// <summary>
    /// SetInfo indexes both arrays at 0 and 1, so each needs at least two entries.
    /// </summary>
    public UITextureDynamic[]  drivers;
    public GameObject[] cars;

    public UILabel  sceneName;
    public UITextureDynamic sceneImage;
    public UILabel logicLabel;
    public UILabel goalLabel;

    public UILabel  leaugeLabel;
    public UITextureDynamic leagueImage;

    public UILabel feeLabel;


    public SearchMatchGui SearchGui;
    public Animation showProfileAnimation;

    /// <summary>
    /// Replaced by randomizeGame with a FindMatch-mode game built for the current opponent.
    /// </summary>
    public LorleMex.GamePropertyV0 game;
    /// <summary>
    /// Set from the server reply in findMatch; SetInfo reads it, so it must be set first.
    /// </summary>
    private LorleMex.SnapshotV0 enemy;
    private int matchId;

    public Action challengeButton;
    public Action findNextButton;
    public Action closeButton;

    /// <summary>
    /// Last unlocked hood, read in Start and handed to TeamVSTeam on challenge.
    /// </summary>
    public int guiHood;

    public UILabel timeLabel;
    public UILabel conesLabel;
    public UILabel teamCountLabel;
    public UILabel fuelLabel;
    public UILabel oneStarGoalLabel;
    public UILabel twoStarsGoalLabel;
    public UILabel threeStarsGoalLabel;

    public UILabel timerLabel;

    /// <summary>
    /// Seconds left before the screen closes itself; reset to 30 per opponent.
    /// </summary>
    private int timer;
    /// <summary>
    /// Frame time gathered by Update toward the next one-second tick.
    /// </summary>
    private float elapsed = 0;
    private enum State {None,Searching,SearchingDone};

    // Use this for initialization
    void Start () 
    {
        var profile = WizardManager.Current.Profile;
        guiHood = profile.GetLastUnlockedHood();

        challengeButton.OnClicked  += onChallengeClicked;
        findNextButton .OnClicked  += onFindNextClicked;
        closeButton .OnClicked  += onCloseClicked;
        // The fee is shown truncated to a whole number.
        feeLabel.text = ((int) profile.GetFindMatchFeeV0()).ToString();
        // Started by name so StopCoroutine("findMatch") in the close and find-next handlers can
        // stop it.
        StartCoroutine("findMatch");


        // Each event refreshes its own widget; OnDestroy removes these same handlers.
        profile.OnFuelChanged  += fillFuel;
        profile.OnMoneyChanged += fillMoney;
        profile.OnGemsChanged  += fillGems;
        profile.OnXPChanged    += fillLevel;
        profile.OnTrophyChanged+= fillTrophy;

        // Makes sure the animation object carries an Action component so its end event can be
        // hooked.
        Action act = showProfileAnimation.GetComponent<Action>();
        if (act == null)
        {
            act = showProfileAnimation.gameObject.AddComponent<Action>();
        }
        act.OnAnimationEnded  += onAnimationEnded;
        fillAll();

        timer = 30;
        timerLabel.text = timer.ToString();

    }

    private void onAnimationEnded(Action self, object data)
    {
        StartCoroutine(fixAlphaProblem());
    }

    /// <summary>
    /// One second after the show animation ends, marks every UISprite and UILabel under this object
    /// as changed so they redraw.
    /// </summary>
    IEnumerator fixAlphaProblem()
    {
        yield return new WaitForSeconds(1);
        var sprites = utiles.getAllComponents<UISprite>(transform);
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].MarkAsChanged();
        }
        var labels = utiles.getAllComponents<UILabel>(transform);
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].MarkAsChanged();
        }
    }

    void OnDestroy()
    {
        // Removes the handlers so the profile stops calling fill methods on this destroyed object;
        // skipped while the application is quitting.
        if (WizardManager.ApplicationIsQuiting == false)
        {
            var profile = WizardManager.Current.Profile;
            profile.OnFuelChanged  -= fillFuel;
            profile.OnMoneyChanged -= fillMoney;
            profile.OnGemsChanged -= fillGems;
            profile.OnXPChanged    -= fillLevel;
            profile.OnTrophyChanged-= fillTrophy;
        }
    }
	
    public void SetInfo()
    {
        // Each new opponent gets a fresh 30-second countdown.
        timer = 30;

        // Must run before the scene, logic and goal fields below, which read the game it builds.
        randomizeGame(enemy);

        LorleMex.ProfileV0 myProfile = WizardManager.Current.Profile;

        photo.atlasName = "telvabex_atlas1";
        enemy.SetPhotoTo(photo);

        // Final builds show only the nickname; other builds append the name as well.
        if (Manager.FinalRelease)
        {
            name     .text = enemy.NickName;
        }
        else
        {
            name     .text = enemy.NickName + " _ "+ enemy.Name;
        }
        int level  = enemy.GetLevel();
        int money  = (int)enemy.Money;
        int trophy = (int)enemy.Trophy;
        int gld    = (int)enemy.Gems;
        int fuel = (int)enemy.Fuel;


        Xp     .text = level .ToString();
        Money  .text = money .ToString("N0");
        Trophy .text = trophy.ToString("N0");
        Gold   .text = gld   .ToString("N0");
        Fuel   .text = fuel  .ToString();

        // Rewards are computed from the player's snapshot, the opponent and the profile's
        // FindMatch data.
        winMoney .text = LorleMex.GameSessionSnapshot.GetWinMoney       (myProfile.Snapshot, enemy, myProfile.FindMatch).ToString();
        winTrophy.text = LorleMex.GameSessionSnapshot.GetWinTrophyGain  (myProfile.Snapshot, enemy, myProfile.FindMatch).ToString();

        
        var lm = LorleMex.GameSessionSnapshot.GetLoseMoney      (myProfile.Snapshot, enemy, myProfile.FindMatch);
        // A negative loss is shown as 0, e.g. -20 becomes 0; the trophy loss below is not clamped.
        lm = Mathf.Max(lm, 0);
        loseMoney.text = lm.ToString();

        var lt  = LorleMex.GameSessionSnapshot.GetLoseTrophyGain (myProfile.Snapshot, enemy, myProfile.FindMatch);
        loseTrophy.text = lt.ToString();

        numOfWinLabel .text = enemy.NumOfWins  .ToString();
        numOfLoseLabel.text = enemy.NumOfLoses .ToString();
		
		
        sceneName.text = myProfile.GetReadableSceneName(game.Scene);
        sceneImage.File = "CareerGarage/preview/"+game.Scene;
        logicLabel.text = game.Logic.Name();
        goalLabel.text = LorleMex.GamePropertyExtendor.GetGoalText(game);

        var bestCars = enemy.GetBestCars();
        var bestDrivers = enemy.GetBestDrivers();


        // Without best cars or drivers both slots are hidden and the method returns early, leaving
        // the league fields unchanged.
        if (bestCars == null || bestCars.Count == 0)
        {
            Debug.LogError("enemy "+enemy.Name+"doesnot has cars ");
            for (int i = 0; i < 2; i++)
            {
                drivers[i].enabled = false;
                cars[i].renderer.enabled = false;
            }
            return;
        }
        
        if (bestDrivers == null || bestDrivers.Count == 0)
        {
            Debug.LogError("enemy "+enemy.Name+" doesnot has drivers ");
            for (int i = 0; i < 2; i++)
            {
                drivers[i].enabled = false;
                cars[i].renderer.enabled = false;
            }
            return;
        }
        
        // A null PlayingCars counts as zero, which hides both slots below.
        int playingCarsCount = 0;
        if (enemy.PlayingCars == null)
        {
            Debug.LogError("enemy.PlayingCars is null");
        }
        else
        {
            playingCarsCount = enemy.PlayingCars.Length;
        }

        // Slot i is shown only if the opponent plays at least i+1 cars: one playing car shows slot
        // 0 and hides slot 1.
        for (int i = 0; i < 2; i++)
        {
            if (i >= playingCarsCount)
            {
                drivers[i].enabled = false;
                cars[i].renderer.enabled = false;
            }
            else
            {
                drivers[i].enabled = true;
                cars[i].renderer.enabled = true;
                // An index of -1 falls back to the GetMeDriverItem icon; otherwise PlayingDrivers
                // holds an index into Drivers.
                if (enemy.PlayingDrivers[i] == -1)
                {
                    Debug.LogError("Driver index is -1 ");
                    drivers[i].File = enemy.GetMeDriverItem().GetIcon();
                }
                else
                {
                    drivers[i].File = enemy.Drivers[enemy.PlayingDrivers[i]].GetIcon();
                }

                // The car image comes from bestCars rather than PlayingCars, so bestCars needs at
                // least playingCarsCount entries.
                bestCars[i].SetCarImageTo(cars[i].renderer);
            }
        }

        LorleMex.GameRules.Leauge league = enemy.GetLeauge();
        leaugeLabel.text = league.Name;
        leagueImage.File = league.Icon;
    }


    /// <summary>
    /// Draws random games from the last unlocked hood until one is a Career game that suits the
    /// opponent's team size, then turns it into this screen's FindMatch game and fills the
    /// game-detail labels.
    /// </summary>
    void randomizeGame(LorleMex.SnapshotV0 enemy)
    {
        var profile = WizardManager.Current.Profile;

        int hood;
        int gr;
        int game;
        do
        {
            hood   = profile.GetLastUnlockedHood();

            // Random.Range with ints excludes the upper bound, so 3 garages gives an index from 0
            // to 2.
            gr     = Random.Range(0,profile.Areas[hood].Garages.Count);
            game   = Random.Range(0,profile.Areas[hood].Garages[gr].Games.Count);

            var cg = profile.Areas[hood].Garages[gr].Games[game];
            // Non-career games are redrawn; the loop ends only when a suitable career game is
            // drawn.
            if (cg.Mode != GameMode.Career)
                continue;

            // Career AI is set up on the profile's game before it is copied below.
            if (cg.Mode == GameMode.Career)
            {
                cg.SetupCareerAI();
            }

            // If the opponent's team data is missing, any career game is accepted.
            if (enemy.PlayingCars == null)
                break;
            if (enemy.PlayingDrivers == null)
                break;
            // An opponent with only one car or one driver never gets an Elimination game.
            if ( (enemy.PlayingCars    .Length == 1) && (cg.Logic == GameLogic.Elimination))
                continue;
            if ( (enemy.PlayingDrivers .Length == 1) && (cg.Logic == GameLogic.Elimination))
                continue;
            break;
        }
        while(true);


        // The settings below are applied to the object returned by CreateCopy, not to the
        // profile's entry.
        this.game = profile.Areas[hood].Garages[gr].Games[game].CreateCopy();
        this.game.Mode = GameMode.FindMatch;
        // The game's profile list holds only the opponent.
        this.game.Profiles = (Profiles)new System.Collections.Generic.List<SnapshotV0>();
        this.game.Profiles.Add(enemy);

        // Server match id from findMatch, carried with the game.
        this.game.MatchId = this.matchId;

        // Allows up to 5 save-me uses and lifts all market restrictions for this match.
        this.game.EnableSaveMe = true;
        this.game.MaxSaveMeCount = 5;

        this.game.MarketRestriction.Clear();


        timeLabel.text = this.game.Time.ToString();
        conesLabel.text = this.game.ConeNumber.ToString();

        if (enemy.PlayingCars == null)
        {
            Debug.LogError("enemy.PlayingCars is null");
        }
        else
        {
            teamCountLabel.text = enemy.PlayingCars.Length.ToString();
        }

        // Fuel cost is shown truncated to a whole number.
        fuelLabel.text = ((int)this.game.FuelConsumption).ToString();
        
        // Goal text per star level, from one to three.
        oneStarGoalLabel.text = LorleMex.GamePropertyExtendor.GetGoalText(this.game, 1);
        twoStarsGoalLabel.text = LorleMex.GamePropertyExtendor.GetGoalText(this.game, 2);
        threeStarsGoalLabel.text = LorleMex.GamePropertyExtendor.GetGoalText(this.game, 3);

    }

    /// <summary>
    /// Shown as a fraction of the tank: Fuel 30 with MaxFuel 60 sets the slider to 0.5.
    /// </summary>
    void fillFuel()
    {
        fuel.sliderValue = (float)WizardManager.Current.Profile.Fuel / (float)WizardManager.Current.Profile.MaxFuel;
    }
    void fillGems()
    {
        var p = WizardManager.Current.Profile;
        gems.text = p.Gems.ToString("N0");
    }

    void fillTrophy()
    {
        var p = WizardManager.Current.Profile;
        trophy.text = ((int) p.Trophy).ToString("N0");
    }

    void fillLevel()
    {
        // Calc_Level_SupXP splits the profile's total XP into a level and progress values; the
        // slider uses supXp / xp, so 250 and 1000 give 0.25.
        int currLevel;
        int supXp;
        int xp;

        LorleMex.GameRules.Calc_Level_SupXP(WizardManager.Current.Profile.XP,
                                                out currLevel,
                                                out supXp,
                                                out xp);

        level.text = currLevel.ToString();
        supXP.sliderValue = (float)supXp / (float)xp;
    }

    void fillMoney()
    {
        var p = WizardManager.Current.Profile;
        money.text = ((int) p.Money).ToString("N0");
    }

    void fillAvatar()
    {
		WizardManager.Current.Profile.SetPhotoTo(myPhoto);
    }

    /// <summary>
    /// Called once in Start; after that each fill runs from its own profile event.
    /// </summary>
    void fillAll()
    {
        fillFuel();
        fillMoney();
        fillTrophy();
        fillGems();
        fillLevel();
        fillAvatar();
    }

    /// <summary>
    /// Stops any search in progress, hides the loading indicator and destroys the screen at once.
    /// </summary>
    private void onCloseClicked (Action self, object data)
    {
        StopCoroutine("findMatch");
        Manager.Instance.HideLoading("find match");
        DestroyImmediate(this.gameObject, true);
    }

    /// <summary>
    /// Loads the TeamVSTeam prefab from Resources and hands it the chosen game, opponent, hood and
    /// the seconds left on this screen's countdown; this screen is not destroyed here.
    /// </summary>
    private void onChallengeClicked (Action self, object data)
    {
        GameObject prefab = (GameObject) Resources.Load("TeamVSTeam", typeof(GameObject));
        GameObject tvt = (GameObject) Instantiate(prefab);
        tvt.name = "TeamVSTeam";
        TeamVSTeam t = tvt.GetComponentInChildren<TeamVSTeam>();
        t.overrideGame = game;
        t.Enemy = enemy;
        t.guiHood = guiHood;
        t.destroyTimer = timer;
    }
    private void onFindNextClicked (Action self, object data)
    {
        var w = WizardManager.Current.Profile;
        // With money below the fee, e.g. 40 against 50, only a message is shown and no new search
        // starts.
        if ( w.Money <  w.GetFindMatchFeeV0())
        {
            GuiManager.ShowOKMessage2("Not enough money",
                                  "You dont have enough money to pay for find match fee",
                                  "OK",
                                 null,
                                 "Generic/dialogues/pr_manager",
                                 "OKmessageButton",
                                 false,
                                 null);
            return;
        }

        // Stopping before starting keeps only one search running.
        StopCoroutine("findMatch");
        StartCoroutine("findMatch");
    }



    IEnumerator findMatch() 
    {
        // Hiding the profile panel also pauses Update's countdown until a new opponent is shown.
        SearchGui.gameObject.SetActive(true);
        showProfileAnimation.gameObject.SetActive(false);

        //wait till profile lock ends
        int sync_retries = 0;
        // Waits up to 6 seconds for the lock to return to -1, then shows a failure and closes.
        while(WizardManager.Current.LastDiffRevisionLock != -1)
        {
            yield return new WaitForSeconds(1);
            ++sync_retries;
            if (sync_retries >= 6)
            {
                GuiManager.ShowOKMessage2("Failed",
                              "Error while syncing with Server",
                              "OK",
                              null,
                              "Generic/dialogues/pr_manager",
                              "OKmessageButton",
                              false,
                              null);
                DestroyImmediate(this.gameObject ,true);
                yield break;
            }
        }

        // A stored match result is loaded and uploaded first; the loop below treats the local copy
        // disappearing as the upload finishing, and gives up after 5 seconds.
        FindMatchUploadData data = new FindMatchUploadData();
        if (data.LocalExists())
        {
            data.Load();

            WizardManager.Instance.UploadFindMatchResult(data);
        }

        int retries = 0;
        while(data.LocalExists())
        {
            yield return new WaitForSeconds(1);
            ++retries;
            if (retries >= 5)
            {
                GuiManager.ShowOKMessage2("Failed",
                                          "Error while uploading to Server",
                                          "OK",
                                          null,
                                          "Generic/dialogues/pr_manager",
                                          "OKmessageButton",
                                          false,
                                          null);
                DestroyImmediate(this.gameObject ,true);
                yield break; 
            }
        }



        // The request carries the player's name and the latest profile diff.
        WWWForm form = new WWWForm ();
        form.AddField ("name", WizardManager.Current.Profile.Name);
        string lastDiff = WizardManager.Current.LastDiff();
        form.AddField ("diff", lastDiff);

        WWW match = new WWW (Config.ProfileServerUrl + "/Api/FindAMatch", form);
        float elapsed = 0;
        bool exceedLimit = false;
        // Polled once a second; elapsed passes 35 on the 36th poll, so the search is abandoned
        // after about 36 seconds.
        while (!match.isDone)
        {
            yield return new WaitForSeconds(1);

            ++elapsed;
            if (elapsed > 35.0f)
            {
                exceedLimit = true;
                break;
            }
        }
        // The searching panel is hidden whatever the result.
        SearchGui.gameObject.SetActive(false);

        if (exceedLimit)
        {
            GuiManager.ShowOKMessage2("Failed",
                                      "No replay from server",
                                      "OK",
                                      null,
                                      "Generic/dialogues/pr_manager",
                                      "OKmessageButton",
                                      false,
                                      null);
            DestroyImmediate(this.gameObject ,true);

            // Clears the lock so a later search does not wait on it.
            WizardManager.Current.LastDiffRevisionLock = -1;
            yield break;
        }


        if (match.error != null)
        {
            GuiManager.ShowOKMessage2("Failed",
                                      "Error while connecting Server",
                                      "OK",
                                      null,
                                      "Generic/dialogues/pr_manager",
                                      "OKmessageButton",
                                      false,
                                      null);
            Debug.LogError(match.error);
            
            DestroyImmediate(this.gameObject ,true);
            WizardManager.Current.LastDiffRevisionLock = -1;
            yield break;
        }

        // A reply that cannot be parsed is logged together with the raw text before the screen
        // closes.
        Wizard.FindMatchReply serverReply = null;
        try
        {
            serverReply = LitJson.JsonMapper.ToObject<Wizard.FindMatchReply> (match.text);
        }
        catch (System.Exception e)
        {
            string err = e.Message + " request result is : " + match.text;
            Debug.LogError(err);
            
            GuiManager.ShowOKMessage2("Failed",
                                      "Can not understand server replay",
                                      "OK",
                                      null,
                                      "Generic/dialogues/pr_manager",
                                      "OKmessageButton",
                                      false,
                                      null);

            DestroyImmediate(this.gameObject ,true);
            WizardManager.Current.LastDiffRevisionLock = -1;
            yield break;
        }


        if (serverReply != null)
        {
            

            // Any diff in the reply is applied through MarketWatcher before the error check, so it
            // is applied even when the reply carries an error.
            if (serverReply.diff != null)
            {
                yield return StartCoroutine( WizardManager.Instance.MarketWatcher(serverReply.diff));
            }

            if (serverReply.error != null)
            {
                Debug.LogError("findMatchReply error : " + serverReply.error);
                Debug.LogError("lastDiff is " + lastDiff);

                // This one server message is matched case-insensitively and replaced by a
                // friendlier text; any other error is shown as sent.
                if (serverReply.error.ToLower() == "no match found.")
                {
                    GuiManager.ShowOKMessage2("Error",
                                      "No match found please try again later",
                                      "OK",
                                      null,
                                      "Generic/dialogues/pr_manager",
                                      "OKmessageButton",
                                      false,
                                      null);

                }
                else
                {
                    GuiManager.ShowOKMessage2("Error",
                                      serverReply.error,
                                      "OK",
                                      null,
                                      "Generic/dialogues/pr_manager",
                                      "OKmessageButton",
                                      false,
                                      null);
                }
                DestroyImmediate(this.gameObject, true);
            }
            else
            {
                // Success: the opponent and match id must be stored before SetInfo, which reads
                // them.
                this.enemy = serverReply.oponent;
                this.matchId = serverReply.match;
                SetInfo();
                // Waits until the end of the frame before showing the panel, which also starts the
                // countdown in Update.
                yield return new WaitForEndOfFrame();
                showProfileAnimation.gameObject.SetActive(true);
            }
        }
        else
        {
            GuiManager.ShowOKMessage2("Failed",
                                      "Empty server replay",
                                      "OK",
                                      null,
                                      "Generic/dialogues/pr_manager",
                                      "OKmessageButton",
                                      false,
                                      null);
            DestroyImmediate(this.gameObject ,true);
        }

        // Reached after every handled reply, so the lock is freed whether or not a match was
        // found.
        WizardManager.Current.LastDiffRevisionLock = -1;
	}


    /// <summary>
    /// Counts only while the profile panel is active. Once a second of frame time has built up it
    /// drops the timer by one and resets elapsed to 0, dropping any extra fraction. From 30 it
    /// reaches 0 after about 30 seconds and destroys the screen.
    /// </summary>
    void Update()
    {
        if (showProfileAnimation.gameObject.activeInHierarchy == false)
        {
            return;
        }
        elapsed += Time.deltaTime;
        
        if (elapsed >= 1)
        {
            timer--;
            timerLabel.text = timer.ToString();
            elapsed = 0;
            if (timer <= 0)
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            return;
        }
    }
}
