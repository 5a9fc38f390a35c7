/*
 * Fills NGUI tables with number plates and buys or sells plates through the profile server. The
 * tables hold the player's own plates, one plate per country, server suggestions and VIP plates.
 * Awake builds the own and country lists, and Start launches two coroutines: one re-queries
 * suggestions whenever the typed number, the chosen country or desiredRefresh changes, and one
 * fetches the VIP list once. Clicking a plate writes myNumberPlate, desiredNumberPlate or
 * desiredCountry. Buy and Sell send those values with the wizard's LastDiff(), apply the returned
 * diff, rebuild the own list and flag a suggestion refresh. Plate prefabs are loaded from
 * Resources once per path and cached.
 */
using System.Collections;
using System.Collections.Generic;
using LorleMex;
using static LorleMex.Garage;
using static LorleMex.Wizard;
using LitJson;
using UnityEngine;
using System;
using System.Linq;

public class NumberPlateManage : MonoBehaviour {

    public UITable playerNumberPlates;
    public UIDraggableCamera playerNumberPlatesCamera;

    public UITable suggestedNumberPlates;
    public UIDraggableCamera suggestedNumberPlatesCamera;

    public UITable countriesNumberPlates;
    public UIDraggableCamera countriesNumberPlatesCamera;

    public UITable vipNumberPlates;
    public UIDraggableCamera vipNumberPlatesCamera;

    public UIInput numberPlateInput;
    /// <summary>
    /// Set after a successful buy or sell so DesiredLoop asks again even when the number and
    /// country have not changed.
    /// </summary>
    private bool desiredRefresh;

    /// <summary>
    /// Written when an owned plate is clicked and sent by Sell.
    /// </summary>
    string myNumberPlate = String.Empty;
    /// <summary>
    /// Written when a suggested or VIP plate is clicked and sent by Buy.
    /// </summary>
    string desiredNumberPlate = String.Empty;
    /// <summary>
    /// Copied from the input field every frame in Update.
    /// </summary>
    string desiredNumber = String.Empty;
    string desiredCountry = GameRules.COUNTRIES[0];

    void Start()
    {
        StartCoroutine(DesiredLoop());
        StartCoroutine(GetVip());
    }

    IEnumerator DesiredLoop()
    {
        // Starts as null, so the first pass always sends a request: null differs from the initial
        // empty desiredNumber.
        string lastNumber = null;
        string lastCountry = null;
        while (true)
        {
            if (lastNumber != desiredNumber || lastCountry != desiredCountry || desiredRefresh)
            {
                desiredRefresh = false;
                // Takes a snapshot, so the values recorded as last are the ones actually
                // requested, even if the input changes while the request is in flight.
                string askedNumber = desiredNumber, askedCountry = desiredCountry;
                var form = new WWWForm();
                form.AddField("name", WizardManager.Current.Profile.Name);
                // The server gets country and number joined by an underscore; for example, country
                // AB and number 123 become AB_123.
                form.AddField("number", askedCountry + "_" + askedNumber);

                var ww = new WWW(Config.ProfileServerUrl + "/Api/SuggestANumbers", form);
                yield return ww;

                // On a network error the last values stay unchanged, so the same query is retried
                // after a 5 second wait. On a parse or build failure they are updated, so that
                // query is not repeated until the input changes.
                if (ww.error == null)
                {
                    try
                    {
                        var reply = JsonMapper.ToObject<SuggestedReply>(ww.text);
                        DestroyChildren(suggestedNumberPlates.gameObject);                        
                        // Column count equals the item count, so all suggestions sit in one row.
                        suggestedNumberPlates.columns = reply.numbers.Length;

                        foreach (var numPl in reply.numbers)
                        {
                            var country = GameRules.NumberPlateCode(numPl.number);
                            // The prefab is chosen from the country code derived from the plate
                            // number. First throws when no NUMBERPLATES entry matches, which lands
                            // in the catch below. The new object is created at the player table's
                            // position, then reparented and moved to local zero.
                            var numberPlateGo = Instantiate(GetPrefab(GameRules.NUMBERPLATES.First(n => n.Code == country).MenuPrefab), playerNumberPlates.transform.position, playerNumberPlates.transform.rotation) as GameObject;
                            numberPlateGo.transform.parent = suggestedNumberPlates.transform;
                            numberPlateGo.transform.localPosition = Vector3.zero;                            
                            // Linking the item to this list's draggable camera lets a drag on the
                            // plate scroll its own list.
                            var dragCamera = numberPlateGo.GetComponent<UIDragCamera>();
                            dragCamera.draggableCamera = suggestedNumberPlatesCamera;
                            
                            var numberPlateSelect = numberPlateGo.GetComponent<NumberPlateSelect>();
                            numberPlateSelect.SetupNumber(numPl.number);
                            numberPlateSelect.OnSelectItemEvent += (sender) =>
                                                                       {
                                                                           desiredNumberPlate = sender.NumberPlate;
                                                                       };
                        }
                        suggestedNumberPlates.Reposition();
                        lastNumber = askedNumber;
                        lastCountry = askedCountry;
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e, this);
                        lastNumber = askedNumber;
                        lastCountry = askedCountry;
                    }
                }
                else
                    yield return new WaitForSeconds(5);
            }
            // Yields once per frame, so changes are checked every frame but at most one request is
            // in flight.
            yield return null;            
        }
    }

    /// <summary>
    /// Runs once from Start. A network error or a bad reply leaves the VIP table as it was, and
    /// nothing later calls this again.
    /// </summary>
    IEnumerator GetVip()
    {
        var form = new WWWForm();
        form.AddField("name", WizardManager.Current.Profile.Name);

        var ww = new WWW(Config.ProfileServerUrl + "/Api/UniqueNumbers", form);
        yield return ww;

        if (ww.error == null)
        {
            Debug.Log(ww.text);
            try
            {
                var reply = JsonMapper.ToObject<UniqueNumbersReply>(ww.text);
                DestroyChildren(vipNumberPlates.gameObject);
                vipNumberPlates.columns = reply.numbers.Length;
                foreach (var numPl in reply.numbers)
                {
                    var country = GameRules.NumberPlateCode(numPl.number);
                    var numberPlateGo = Instantiate(GetPrefab(GameRules.NUMBERPLATES.First(n => n.Code == country).MenuPrefab), playerNumberPlates.transform.position,playerNumberPlates.transform.rotation) as GameObject;
                    numberPlateGo.transform.parent = vipNumberPlates.transform;
                    numberPlateGo.transform.localPosition = Vector3.zero;
                    var dragCamera = numberPlateGo.GetComponent<UIDragCamera>();
                    dragCamera.draggableCamera = vipNumberPlatesCamera;

                    var numberPlateSelect = numberPlateGo.GetComponent<NumberPlateSelect>();
                    numberPlateSelect.SetupNumber(numPl.number);
                    numberPlateSelect.OnSelectItemEvent += (sender) =>
                    {
                        desiredNumberPlate = sender.NumberPlate;
                    };
                }
                vipNumberPlates.Reposition();
            }
            catch (Exception e)
            {

            }
        }
    }

    /// <summary>
    /// Children are collected first and then detached, because Destroy only takes effect at the end
    /// of the frame. Detaching empties the table right away, so a rebuild in the same frame does
    /// not see the old items.
    /// </summary>
    static void DestroyChildren(GameObject go)
    {
        var children = new List<Transform>();
        for (int i = 0; i < go.transform.childCount; i++)
            children.Add(go.transform.GetChild(i));
        go.transform.DetachChildren();
        foreach (var child in children)
        {
            Destroy(child.gameObject);
        }
    }

    void Clear()
    {
        DestroyChildren(playerNumberPlates.gameObject);
        DestroyChildren(suggestedNumberPlates.gameObject);
        DestroyChildren(countriesNumberPlates.gameObject);        
    }

   
    /// <summary>
    /// Awake runs before Start, so the own and country lists exist before the network coroutines
    /// run.
    /// </summary>
    void Awake()
    {
        Clear();
        ReloadMyNumbers();
        ReloadCountries();
    }

    void ReloadMyNumbers()
    {
        DestroyChildren(playerNumberPlates.gameObject);
        // One column per owned plate keeps the list in a single row.
        playerNumberPlates.columns = WizardManager.Current.Profile.Garage.NumberPlates.Count;
        foreach (var numPl in WizardManager.Current.Profile.Garage.NumberPlates)
        {
            var country = GameRules.NumberPlateCode(numPl);
            var numberPlateGo = Instantiate(GetPrefab(GameRules.NUMBERPLATES.First(n => n.Code == country).MenuPrefab), playerNumberPlates.transform.position, playerNumberPlates.transform.rotation) as GameObject;
            numberPlateGo.transform.parent = playerNumberPlates.transform;
            numberPlateGo.transform.localPosition = Vector3.zero;
            var dragCamera = numberPlateGo.GetComponent<UIDragCamera>();
            dragCamera.draggableCamera = playerNumberPlatesCamera;

            
            var numberPlateSelect = numberPlateGo.GetComponent<NumberPlateSelect>();
            numberPlateSelect.SetupNumber(numPl);
            // The chosen owned plate becomes the one Sell sends.
            numberPlateSelect.OnSelectItemEvent += (sender) =>
                                                       {
                                                           myNumberPlate = sender.NumberPlate;
                                                       };
        }
        playerNumberPlates.Reposition();
    }

    /// <summary>
    /// Single throws when the cache has no entry for the path, and the catch then loads and adds
    /// one. So each path gets at most one entry. A null result from Resources.Load is cached too,
    /// so a missing prefab is not looked up again.
    /// </summary>
    public GameObject GetPrefab(string path)
    {
        PrefabCacheItem prefabCacheItem = null;
        try
        {
            prefabCacheItem = cache.Single(p => p.Path == path);
        }
        catch
        {
            prefabCacheItem = new PrefabCacheItem { Path = path, Prefab = (GameObject)Resources.Load(path) };
            cache.Add(prefabCacheItem);
        }
        return prefabCacheItem.Prefab;
    }

    class PrefabCacheItem
    {
        public string Path;
        public GameObject Prefab;
    }

    List<PrefabCacheItem> cache = new List<PrefabCacheItem>();
    /// <summary>
    /// Builds one blank plate per country in COUNTRY_INFOS that has a NUMBERPLATES entry with the
    /// same Code and a loadable prefab; other countries are skipped. Each plate shows only the code
    /// and an underscore. Clicking it sets desiredCountry, which DesiredLoop turns into a new
    /// suggestion request.
    /// </summary>
    void ReloadCountries()
    {
        DestroyChildren(countriesNumberPlates.gameObject);        
        foreach (var ci in GameRules.COUNTRY_INFOS)
        {
            GameRules.NumberPlate numPl = null;
            foreach (var np in GameRules.NUMBERPLATES)
                if (np.Code == ci.Code)
                {
                    numPl = np;
                    break;
                }
            if (numPl == null)
                continue;
            // A failure on one country is logged and does not stop the rest from being built.
            try
            {
                var prefab = GetPrefab(numPl.MenuPrefab);
                if (prefab == null)
                {
                    continue;
                }
                var numberPlateGo = Instantiate(prefab, playerNumberPlates.transform.position, playerNumberPlates.transform.rotation) as GameObject;
                numberPlateGo.transform.parent = countriesNumberPlates.transform;
                numberPlateGo.transform.localPosition = Vector3.zero;
                var dragCamera = numberPlateGo.GetComponent<UIDragCamera>();
                dragCamera.draggableCamera = countriesNumberPlatesCamera;                

                var numberPlateSelect = numberPlateGo.GetComponent<NumberPlateSelect>();
                numberPlateSelect.SetupNumber(ci.Code + "_");
                numberPlateSelect.OnSelectItemEvent += (sender) =>
                                                           {
                                                               desiredCountry = sender.Code;
                                                           };
            }
            catch (Exception e)
            {
                Debug.LogException(e, this);
            }            
        }
        // Half the child count, rounded down, lays the countries out in about two rows; for
        // example, 9 plates give 4 columns.
        countriesNumberPlates.columns = countriesNumberPlates.children.Count / 2;
        countriesNumberPlates.Reposition();        
    }

    // Update is called once per frame
    void Update ()
    {
        // DesiredLoop compares this value on its next pass, so typing triggers a new suggestion
        // request.
        desiredNumber = numberPlateInput.text;
    }

    void Buy()
    {     
		// DoBuy hides the loading screen with this same key, so the two strings must match.
		Manager.Instance.ShowLoading("Number plate buying", false, false,false);
        StartCoroutine(DoBuy(desiredNumberPlate));
    }

    void Sell()
    {
        Manager.Instance.ShowLoading("Number plate selling", false, false, false);
        StartCoroutine(DoSell(myNumberPlate));
    }

    IEnumerator DoBuy(string numberPlate)
    {
        // Polls once a second until no other diff operation holds LastDiffRevisionLock. The lock
        // is reset to -1 at the end on every path.
        while (WizardManager.Current.LastDiffRevisionLock != -1)
        {
            yield return new WaitForSeconds(1);
        }
        var form = new WWWForm();

        form.AddField("name", WizardManager.Current.Profile.Name);
        form.AddField("number", numberPlate);
        // The wizard's LastDiff() goes along with the request. The diff in the reply is applied
        // only when the reply has no error.
        form.AddField("diff", WizardManager.Current.LastDiff());
        var ww = new WWW(Config.ProfileServerUrl + "/Api/BuyNumber", form);
        yield return ww;
        if (ww.error == null)
        {
            try
            {
                var reply = JsonMapper.ToObject<BuyNumberPlateReply>(ww.text);
                if (reply.error == null)
                {
                    WizardManager.Current.ApplyDiff(reply.diff, true);

                    ReloadMyNumbers();
                    // Flags a suggestion refresh, because the set of free numbers has changed.
                    desiredRefresh = true;
                }
            }
            catch (Exception e)
            {
            }
        }
        // Always runs, whether the request succeeded or failed, so the loading screen never stays
        // open.
        Manager.Instance.HideLoading("Number plate buying");
        WizardManager.Current.LastDiffRevisionLock = -1;
        yield return null;
    }

    IEnumerator DoSell(string numberPlate)
    {
        // Follows the same lock, diff and loading-screen sequence as DoBuy, but sends
        // myNumberPlate to SellNumber.
        while (WizardManager.Current.LastDiffRevisionLock != -1)
        {
            yield return new WaitForSeconds(1);
        }
        var form = new WWWForm();

        form.AddField("name", WizardManager.Current.Profile.Name);
        form.AddField("number", numberPlate);
        form.AddField("diff", WizardManager.Current.LastDiff());
        var ww = new WWW(Config.ProfileServerUrl + "/Api/SellNumber", form);
        yield return ww;
        if (ww.error == null)
        {
            try
            {
                var reply = JsonMapper.ToObject<SellNumberPlateReply>(ww.text);
                if (reply.error == null)
                {
                    WizardManager.Current.ApplyDiff(reply.diff, true);

                    ReloadMyNumbers();
                    desiredRefresh = true;
                }
            }
            catch (Exception e)
            {
            }
        }
        Manager.Instance.HideLoading("Number plate selling");
		WizardManager.Current.LastDiffRevisionLock = -1;        
		yield return null;
    }
}
