/*
 * Runs automated races one after another. A running session index is decoded into a scene, driver,
 * car and five upgrade levels; the profile's garage is rewritten to match, and the game is loaded.
 * Update watches the current GameSession. When a non-replay race finishes, it can record the
 * race's duration, then a one-second coroutine advances sessionIndex and loads the next
 * combination. sessionIndex is seeded from SessionIndex.txt and offset by the number of processes
 * sharing this executable's name, so parallel instances start on different ranges. Results are
 * kept as SimEvent records in JSON files under a persistent Events folder, reloaded to resume, and
 * rendered into HTML chart pages under Test.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using LorleMex; using GameLogic = LorleMex.GameLogic;
using System.Text;
using PelriVio;
using LitJson;

public class TelvabexSimulator : MonoBehaviour
{

	#region [New Variables]
	[HideInInspector]
	public GameLogic[] gamesLogice = new GameLogic[]
	{
		GameLogic.ConeTime,
		GameLogic.FirstXCones,
		GameLogic.TimeBased
	};



	/// <summary>
	/// When empty, loadEvent fills this from the profile's numbered events. CreateEventsList uses
	/// it as it stands.
	/// </summary>
	public string[] scenesNames = new string[0];
	/// <summary>
	/// When empty, loadEvent fills this with every marketplace driver key. CreateEventsList always
	/// replaces it the same way.
	/// </summary>
	public string[] DriversNames = new string[0];
	/// <summary>
	/// When empty, loadEvent fills this with the cars whose marketplace Level is above zero.
	/// CreateEventsList replaces it with a single fixed name.
	/// </summary>
	public string[] CarsNames = new string[0];

	public string _____;
	/// <summary>
	/// Counts runs. Each combination takes EventRepeatCount consecutive values, and sessionIndex %
	/// EventRepeatCount picks the repeat slot. For example, with EventRepeatCount 3, index 7 is
	/// eventIndex 3, slot 1.
	/// </summary>
	public int sessionIndex = 0;
	private bool inited = false;

	/// <summary>
	/// Used as a divisor throughout, so it must be at least 1. SimEvent score arrays hold five
	/// slots, so repeat slots stay in range only while this is at most five.
	/// </summary>
	public int EventRepeatCount = 1;
	/// <summary>
	/// When set, each race uses a modified copy of "Event 1" with the decoded scene, and every
	/// finished race appends a timing row to SimDynamicEvents.
	/// </summary>
	public bool DynamicEvents = false;

	/// <summary>
	/// Null until CreateEventsList builds it. The save, load and graph methods index it by event
	/// number, so it must exist before they run.
	/// </summary>
	[HideInInspector]
	List<SimEvent> SimEvents;
	[HideInInspector]
	List<SimDynamicEvent> SimDynamicEvents = new List<SimDynamicEvent>();
	[HideInInspector]
	public SimEvent currentEvent;

	public string ____;
	/// <summary>
	/// Set by loadEvent for the combination now running, and read when a dynamic result is
	/// recorded.
	/// </summary>
	string currentCar = null;
	string currentDriver = null;
	string currentScene = null;
	string currentCarUpgrade = null;

	/// <summary>
	/// Each upgrade has a Start, a Count of levels tried, and a Value that loadEvent sets to Start
	/// plus a decoded digit in [0, Count). With Start 0 and Count 5, levels 0 to 4 are tried.
	/// </summary>
	public int EngineUpgradeStart = 0;
	public int EngineUpgradeValue = 0;
	public int EngineUpgradeCount = 5;

	public int TransmissionUpgradeStart = 0;
	public int TransmissionUpgradeValue = 0;
	public int TransmissionUpgradeCount = 5;
	public int BrakeUpgradeStart = 0;
	public int BrakeUpgradeValue = 0;
	public int BrakeUpgradeCount = 5;
	public int WheelUpgradeStart = 0;
	public int WheelUpgradeValue = 0;
	public int WheelUpgradeCount = 5;
	public int ExhaustUpgradeStart = 0;
	public int ExhaustUpgradeValue = 0;
	public int ExhaustUpgradeCount = 5;
	#endregion


	/// <summary>
	/// EventsCountPerInstance spaces the starting index of parallel processes and also sizes HTML
	/// parts: a part is flushed once more than 20 charts have been added. DriversCount caps the
	/// datasets per upgrades chart.
	/// </summary>
	public const int AIUpgradeCount = 1;
	public const int CarUpgradeCount = 5;
	public const int DriversCount = 7;
	public const int EventsCountPerInstance = 20;
	private const int maxViewItems = 10;

	/// <summary>
	/// Collects the keys of marketplace cars with a Level above zero, in marketplace order.
	/// </summary>
	public string[] GetCarsNames()
	{
		var MPCars = WizardManager.Current.Profile.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.Car);
		List<string> l = new List<string>();

		for (int i = 0; i < MPCars.Count; i++)
		{
			if (MPCars[i].Level > 0)
				l.Add(MPCars[i].Key);
		}

		return l.ToArray();
	}

	/// <summary>
	/// Collects every marketplace driver key, unfiltered and in marketplace order.
	/// </summary>
	public string[] GetDriversNames()
	{
		var MPDrivers = WizardManager.Current.Profile.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.Driver);
		List<string> l = new List<string>();

		for (int i = 0; i < MPDrivers.Count; i++)
		{
			l.Add(MPDrivers[i].Key); 
		}

		return l.ToArray();
	}

	/// <summary>
	/// Walks "Event 1", "Event 2" and so on until the first missing key, gathering distinct scene
	/// names in first-seen order. Events numbered after a gap are never reached, and the result is
	/// empty if "Event 1" is absent.
	/// </summary>
	public string[] GetScenesNames()
	{
		List<string> sceneNames = new List<string>();
		int i = 1;

		while (true)
		{
			string eventName = "Event " + i;
			string sName;
			if (WizardManager.Current.Profile.Events.ContainsKey(eventName))
			{
				LorleMex.GamePropertyV0 p1 = WizardManager.Current.Profile.Events[eventName].ToLastVersion();
				sName = p1.Scene;
				if (sceneNames.IndexOf(sName) == -1)
					sceneNames.Add(sName);
			}
			else
				break;

			i++;
		}

		return sceneNames.ToArray();
	}

	/// <summary>
	/// Can be null before any game session exists, which Update checks before anything else.
	/// </summary>
	PelriVio.GameSession session
	{
		get
		{
			return GameSessionManager.Current;
		}
	}

	/// <summary>
	/// 1-based combination number. For example, sessionIndex 10 with EventRepeatCount 5 gives 3.
	/// Integer division means every repeat of one combination shares a number.
	/// </summary>
	public int eventIndex
	{
		get
		{
			return (sessionIndex / EventRepeatCount) + 1;
		}
	}








	#region [Singleton]
	/// <summary>
	/// Holds the first instance to run Start; null before that.
	/// </summary>
	private static TelvabexSimulator mInstance = null;

	public static TelvabexSimulator Instance
	{
		get
		{
			return mInstance;
		}
	}
	#endregion


	/// <summary>
	/// Later copies destroy themselves. The survivor persists across scene loads, so the counter
	/// and lists outlive each race's level load. It then resumes the saved index and loads the
	/// first combination.
	/// </summary>
	void Start()
	{
		Debug.LogError("Start   :   " + Time.time);
		if (mInstance == null)
		{
			mInstance = this;
		}

		if (Instance != this)
		{
			Destroy(gameObject);
		}
		else
		{
			DontDestroyOnLoad(gameObject);

			LoadSessionIndex();
			InitializeGarages();
		}
	}

	/// <summary>
	/// Returns at once if the list is already filled. Otherwise it builds the cross product scenes
	/// × cars × cars × drivers × drivers × 5 × 5. For example, 2 scenes, 1 car and 7 drivers give 2
	/// × 1 × 1 × 7 × 7 × 25 = 2450 entries. Each driver name gets the "_1" suffix that
	/// extractDriverName later strips.
	/// </summary>
	public void CreateEventsList()
	{
		if (SimEvents != null && SimEvents.Count > 0)
			return;

		CarsNames = new string[]
        {
            "Godzilla"
        };

		DriversNames = GetDriversNames();

		SimEvents = new List<SimEvent>();
		foreach (string sceneName in scenesNames)
		{
			foreach (string carName in CarsNames)
			{
				foreach (string car2Name in CarsNames)
				{
					foreach (string driverName in DriversNames)
					{
						for (int i2 = 1; i2 <= 1; i2++)
						{
							foreach (string driver2Name in DriversNames)
							{
								for (int j2 = 1; j2 <= 1; j2++)
								{
									for (int a2 = 1; a2 <= 5; a2++)
									{
										for (int b2 = 1; b2 <= 5; b2++)
										{
											SimEvents.Add(new SimEvent()
											{
												scene = sceneName,
												aiDriver = driver2Name + "_" + j2,
												aiCar = carName,
												aiCarUpgrade = a2,
												pDriver = driverName + "_" + i2,
												pCar = car2Name,
												pCarUpgrade = b2
											});
										}
									}
								}
							}
						}
					}




				}
			}

		}


		// Must run after the list exists, because loaded records are written into SimEvents at the
		// matching positions.
		LoadPrevResEvents();
	}

	/// <summary>
	/// Decodes eventIndex - 1 as a mixed-radix number: scene is the most significant digit, then
	/// driver, car, exhaust, brake, wheel, transmission, and engine last. For example, with one
	/// driver, one car, all counts 5 and starts 0, index 7 gives exhaust 0, brake 0, wheel 0,
	/// transmission 1, engine 2. It then rebuilds the garage and starts loading.
	/// </summary>
	private void loadEvent()
	{
		int gIndex = eventIndex - 1;

		// The lists are filled here, before the divisions below: an empty list makes a block size
		// zero and the division would throw.
		if (CarsNames.Length == 0)
			CarsNames = GetCarsNames();
		if (DriversNames.Length == 0)
			DriversNames = GetDriversNames();
		if (scenesNames.Length == 0)
			scenesNames = GetScenesNames();

		// A scene's block size is the product of all the other radices. An index past the last
		// scene gives a sceneIndex beyond scenesNames, and the array access further down throws.
		int sceneIndex = gIndex / (DriversNames.Length * CarsNames.Length * EngineUpgradeCount * TransmissionUpgradeCount * BrakeUpgradeCount * WheelUpgradeCount * ExhaustUpgradeCount);
		gIndex = gIndex % (DriversNames.Length * CarsNames.Length * EngineUpgradeCount * TransmissionUpgradeCount * BrakeUpgradeCount * WheelUpgradeCount * ExhaustUpgradeCount);

		int driverIndex = gIndex / (CarsNames.Length * EngineUpgradeCount * TransmissionUpgradeCount * BrakeUpgradeCount * WheelUpgradeCount * ExhaustUpgradeCount);
		gIndex = gIndex % (CarsNames.Length * EngineUpgradeCount * TransmissionUpgradeCount * BrakeUpgradeCount * WheelUpgradeCount * ExhaustUpgradeCount);

		int carIndex = gIndex / (EngineUpgradeCount * TransmissionUpgradeCount * BrakeUpgradeCount * WheelUpgradeCount * ExhaustUpgradeCount);
		gIndex = gIndex % (EngineUpgradeCount * TransmissionUpgradeCount * BrakeUpgradeCount * WheelUpgradeCount * ExhaustUpgradeCount);


		// Engine is the lowest digit, so consecutive events change the engine level first and the
		// exhaust level last.
		ExhaustUpgradeValue = ExhaustUpgradeStart + gIndex / (EngineUpgradeCount * TransmissionUpgradeCount * BrakeUpgradeCount * WheelUpgradeCount);
		gIndex = gIndex % (EngineUpgradeCount * TransmissionUpgradeCount * BrakeUpgradeCount * WheelUpgradeCount);

		BrakeUpgradeValue = BrakeUpgradeStart + gIndex / (EngineUpgradeCount * TransmissionUpgradeCount * WheelUpgradeCount);
		gIndex = gIndex % (EngineUpgradeCount * TransmissionUpgradeCount * WheelUpgradeCount);

		WheelUpgradeValue = WheelUpgradeStart + gIndex / (EngineUpgradeCount * TransmissionUpgradeCount);
		gIndex = gIndex % (EngineUpgradeCount * TransmissionUpgradeCount);

		TransmissionUpgradeValue = TransmissionUpgradeStart + gIndex / EngineUpgradeCount;
		gIndex = gIndex % EngineUpgradeCount;

		EngineUpgradeValue = EngineUpgradeStart + gIndex;

		currentScene = scenesNames[sceneIndex];
		currentDriver = DriversNames[driverIndex];
		currentCar = CarsNames[carIndex];
		// The string lists engine, transmission, wheel, brake, exhaust, which differs from the
		// decoding order above.
		currentCarUpgrade = string.Format("{0} {1} {2} {3} {4}", EngineUpgradeValue,
													TransmissionUpgradeValue,
													WheelUpgradeValue,
													BrakeUpgradeValue,
													ExhaustUpgradeValue);


		Debug.LogError(string.Format("Scene {0}  Driver  {1}  Car {2} [{3}]", currentScene, currentDriver, currentCar, currentCarUpgrade));


		ProfileV0 profile = WizardManager.Current.Profile;

		profile.NickName = "SimTester";
		// Fetched before the garage is touched, so a missing event returns with only the nickname
		// changed.
		GamePropertyV0 p1 = getGameProperty(profile);
		if (p1 == null) return;


		// The garage is cut to a single car, configured on the result of CreateCopy rather than on
		// the marketplace item's Data, so that slot 0 is the decoded car.
		profile.Garage.Cars.Clear();
		CarV0 c1 = (profile.MarketPlace.GetItem(CarsNames[carIndex]).Data as CarV0).CreateCopy();

		c1.PrimaryTransmission = TransmissionUpgradeValue;
		c1.PrimaryWheel = WheelUpgradeValue;
		c1.PrimaryExhaust = ExhaustUpgradeValue;
		c1.PrimaryEngine = EngineUpgradeValue;
		c1.PrimaryBrake = BrakeUpgradeValue;

		profile.Garage.Cars.Add(c1);
		// PlayingCars, the primary car, the primary driver and the car's DriverIndex all point at
		// slot 0, matching the single-entry lists.
		profile.PlayingCars = new List<int>();
		profile.PlayingCars.Add(0);

		profile.Garage.PrimaryCar = 0;
		profile.Garage.PrimaryDriver = 0;
		profile.Garage.Drivers.Clear();
		profile.Garage.Drivers.Add(profile.MarketPlace.GetItem(DriversNames[driverIndex]).Data as DriverItemV0);
		profile.Garage.Cars[0].DriverIndex = 0;

		p1.SetupCareerAI();

		WizardManager.Current.Profile.LocalCurrentGame = p1;


		// From here Update takes over, detecting when the loaded game starts and finishes.
		LoadingGui.Load(LoadingGui.Type.GameLoading);
	}

	/// <summary>
	/// In dynamic mode it copies "Event 1" (which must exist), renames it, switches to FirstXCones
	/// with ConeNumber 1, sets the decoded scene, and clears CareerAI and Profiles. Otherwise it
	/// looks up "Event N" for the current eventIndex and runs SetupCareerAI on it. A missing key
	/// shows a three-second red message and returns null.
	/// </summary>
	private GamePropertyV0 getGameProperty(ProfileV0 p01)
	{

		if (DynamicEvents)
		{
			GamePropertyV0 res = p01.Events["Event 1"].ToLastVersion().CreateCopy();

			res.Key = "Sim Event";
			res.Logic = GameLogic.FirstXCones;


			res.ConeNumber = 1;


			res.Scene = currentScene;

			res.CareerAI.Clear();
			res.Profiles.Clear();
			return res;
		}
		string str = "Event " + eventIndex;
		if (p01.Events.ContainsKey(str))
		{
			GamePropertyV0 p1 = p01.Events[str].ToLastVersion();
			p1.SetupCareerAI();
			return p1;
		}
		else
			GuiManager._ShowMessage(str + " not found", 3.0f, Color.red);
		return null;
	}

	/// <summary>
	/// Runs loadEvent only once per component lifetime; later calls do nothing.
	/// </summary>
	public void InitializeGarages()
	{
		if (inited) return;

		inited = true;

		loadEvent();
	}

	/// <summary>
	/// Clears the profile and gives it the same value for name and nickname. It funds the profile
	/// so the purchases can go through, then buys the driver and the car into the emptied garage.
	/// Slot 0 becomes primary with driver 0 assigned, and only the wheel upgrade is set from
	/// carUpgrade.
	/// </summary>
	private void InitializeAIGarage(ref ProfileV0 profile,
		string profileName, string driverName, string carName, int carUpgrade)
	{
		WizardManager.Current.Clear(ref profile);

		LorleMex.ProfileV0 f = profile;
		profile.NickName =
		f.Name = profileName;

		profile.Money = 10000000;
		{
			V0_BuyItem dOp = new V0_BuyItem();
			dOp.Key = driverName;
			dOp.Apply(ref profile);

			V0_BuyItem cOp = new V0_BuyItem();
			cOp.Key = carName;
			cOp.Apply(ref profile);
		}

		V0_ChangePrimaryCar pOp = new V0_ChangePrimaryCar();
		pOp.Car = 0;
		pOp.Apply(ref profile);

		V0_AssignDriverToCar assignOp = new V0_AssignDriverToCar();
		assignOp.DriverIndex = 0;
		assignOp.CarIndex = 0;
		assignOp.Apply(ref profile);

		profile.Garage.Cars[0].PrimaryWheel = carUpgrade;
	}



	/// <summary>
	/// Finds the main player's index by profile name and switches the session to that player's car
	/// 0.
	/// </summary>
	private void StartGame()
	{
		session.SwitchToCar(session.GetIndexOf(session.MainPlayer.Profile.Name), 0, false);
	}

	private void onStartDrive()
	{
	}

	/// <summary>
	/// notSetYet makes StartGame run once per started game. While no game is running, both flags
	/// reset so the next start and the next finish are handled again.
	/// </summary>
	void Update()
	{
		if (session == null)
			return;

		if (session.GameStarted)
		{
			if (notSetYet)
			{
				StartGame();
				notSetYet = false;
			}
		}
		else
		{
			loadNextLevel = false;
			notSetYet = true;
		}

		// GameFinished is cleared inside loadAfterTime before its first yield, so this branch
		// fires once per finish. Replays are excluded.
		if (session.GameFinished && session.IsReplay == false)
		{
			if (DynamicEvents)
			{
				float dur = session.gameFinishTime - session.gameStartTime;

				SimDynamicEvents.Add(new SimDynamicEvent() { Scene = currentScene, Driver = currentDriver, Car = currentCar, Duration = dur, CarUpgrade = currentCarUpgrade });

				SaveDynamicEvents();
			}


			StartCoroutine(loadAfterTime());
		}
	}

	/// <summary>
	/// loadNextLevel stops a second coroutine from advancing again before Update resets the flag,
	/// which happens only while no game is started.
	/// </summary>
	IEnumerator loadAfterTime()
	{
		session.GameFinished = false;

		yield return new WaitForSeconds(1);

		if (loadNextLevel == false)
		{
			loadNextLevel = true;
			sessionIndex++;

			loadEvent();
		}


		yield break;
	}



	bool notSetYet = true;
	bool loadNextLevel = false;
	/// <summary>
	/// A text field for editing sessionIndex. Non-numeric input is ignored, and a new value takes
	/// effect at the next loadEvent.
	/// </summary>
	void OnGUI()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label(string.Empty, GUILayout.Width(Screen.width / 3));

		GUILayout.BeginVertical(GUI.skin.box);

		GUILayout.BeginHorizontal();
		int parsedIndex;
		if (int.TryParse(GUILayout.TextField(sessionIndex.ToString(), GUILayout.Width(100)), out parsedIndex))
			sessionIndex = parsedIndex;
		GUILayout.EndHorizontal();

		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
	}


	bool CrossLoad = false;


	/// <summary>
	/// Unless CrossLoad is already set, it reloads every saved result, skipping gaps, and moves
	/// sessionIndex forward to the furthest one. Colors are configured before the graphs because
	/// the graphs index the color table.
	/// </summary>
	void SaveFile()
	{
		if (!CrossLoad)
			sessionIndex = Mathf.Max(LoadPrevResEvents(0, true), sessionIndex);

		ConfigureColors();


		CreateUpgradesLineGraph();
		CreateCarsGraph();
		CreateDriversGraph();

		UnityEngine.Debug.LogError("DONE");
	}

	#region /////////  CoRoutines ( Used for Large Data Sets ) /////////  

	/// <summary>
	/// Sets timeScale to zero while results load and the pages are written, then restores the
	/// previous value after the end of the frame.
	/// </summary>
	IEnumerator SaveFileAsync()
	{
		float ots = Time.timeScale;
		Time.timeScale = 0;
		if (!CrossLoad)
			yield return StartCoroutine(LoadPrevResEventsAsync());

		ConfigureColors();

		CreateUpgradesLineGraph();
		CreateCarsGraph();
		CreateDriversGraph();

		yield return new WaitForEndOfFrame();
		Time.timeScale = ots;
	}

	#endregion
	#region /////////  Graphs  /////////  


	/// <summary>
	/// Fills 12 entries. The leaderboards wrap their index by the table length, while the upgrades
	/// chart indexes it directly with j below DriversCount.
	/// </summary>
	void ConfigureColors()
	{
		color[0] = "AFD8F8";
		color[1] = "F6BD0F";
		color[2] = "8BBA00";
		color[3] = "FF8E46";
		color[4] = "008E8E";
		color[5] = "D64646";
		color[6] = "8E468E";
		color[7] = "588526";
		color[8] = "B3AA00";
		color[9] = "008ED6";
		color[10] = "9D080D";
		color[11] = "A186BE";
	}

	string[] color = new string[12];

	/// <summary>
	/// Drops the last two characters, the "_1" suffix added in CreateEventsList. A string shorter
	/// than two characters throws ArgumentOutOfRangeException.
	/// </summary>
	string extractDriverName(string str)
	{
		return str.Remove(str.Length - 2);
	}


	/// <summary>
	/// Encodes as ASCII, so non-ASCII characters become '?', and overwrites any existing file. The
	/// Test folder must already exist, since FileStream creates no directories.
	/// </summary>
	void createHTMLFile(string fileName, string Text)
	{
		Byte[] info = Encoding.ASCII.GetBytes(Text);
		FileStream file = new FileStream(fileName, FileMode.Create);
		file.Write(info, 0, info.Length);
		file.Close();
	}

	/// <summary>
	/// Writes a copy numbered by sessionIndex and a "LastEvents" copy that is overwritten on every
	/// save.
	/// </summary>
	void createDoubleHTMLFile(string Text, string partName)
	{
		createHTMLFile("Test/Events" + sessionIndex + partName + ".html", Text);
		createHTMLFile("Test/LastEvents" + partName + ".html", Text);
	}


	/// <summary>
	/// Makes buttons for parts 0 through fCount inclusive, and the iframe opens the last one. For
	/// example, fCount 2 gives buttons for Part0, Part1 and Part2.
	/// </summary>
	string GenerateMainHtmlFile(string eventName, int fCount)
	{
		string html = @"<!DOCTYPE html>
<html>
<head>
<style type=""text/css""> 
		body, html{
			margin: 0; padding: 0; height: 100%; overflow: hidden;
		}
		#header{
			position:absolute; left: 0; top: 0; right: 0; height: 90px;
		}
		#content{
		position:absolute; left: 0; right: 0; bottom: 0; top: 90px; height: expression(document.body.clientHeight-90);
		}
</style>
<script>
function changeSrc(fileName)
{
document.getElementById(""myframe"").src=fileName;
}
</script>
</head>
<body>
<div id=""header"">";
		for (int i = 0; i <= fCount; i++)
		{
			html += "\n" + @"<input type=""button"" onclick=""changeSrc('" + eventName + "Part" + i + ".html')\" value=\"" + i + "\">";
		}
		html += "</div>" + "\n" + @"<div id=""content"">
<iframe id=""myframe"" src=""" + eventName + "Part" + fCount + @".html"" width=""100%"" height=""100%"">
<p>Your browser does not support iframes.</p>
</iframe>
</div>
</body>
</html>";

		return html;
	}

	/// <summary>
	/// Builds the opening of an embedded chart object whose FlashVars carries an inline graph XML.
	/// GenerateHTMLObjectFooter closes the graph, embed and object tags, so the two are always used
	/// as a pair around the data.
	/// </summary>
	string GenerateHTMLObjectHeader(string strCaption, string strSubCaption, string xAxis, string yAxis, string swfFile, string GraphWidth, string GraphHeight, int showValues = 0)
	{
		string str = @"<object classid=""clsid:d27cdb6e-ae6d-11cf-96b8-444553540000"" codebase=""http://fpdownload.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=8,0,0,0"" width=""" + GraphWidth + @""" height=""" + GraphHeight + @""" name=""mygraph4"">
		<embed src=""SWFCharts/" + swfFile + "\" FlashVars=\"" +
		"&chartWidth=" + GraphWidth + "&chartHeight=" + GraphHeight + "&debugMode=0&dataXML=" +
		@"                

            <graph caption='" + strCaption + @"' 
            subcaption='" + strSubCaption + @"'
            hovercapbg='FFECAA' hovercapborder='F47E00' formatNumberScale='0' decimalPrecision='0' 
            showvalues='" + showValues + "' numdivlines='0' numVdivlines='0' yaxisminvalue='80.00' yaxismaxvalue='80.00'  \n" +
		@"            rotateNames='1'
            showAlternateHGridColor='1' AlternateHGridColor='ff5904' divLineColor='ff5904' 
            divLineAlpha='20' alternateHGridAlpha='5' 
            xAxisName='" + xAxis + "' yAxisName='" + yAxis + @"' 
            >        
            ";
		return str;
	}

	string GenerateHTMLObjectFooter(string GraphWidth, string GraphHeight)
	{
		string str = "\n\t\t\t</graph>\" quality=\"high\" width=\"" + GraphWidth + "\" height=\"" + GraphHeight + "\" name=\"mygraph4\"  allowScriptAccess=\"always\" type=\"application/x-shockwave-flash\" pluginspage=\"http://www.macromedia.com/go/getflashplayer\" />\n" +
					@"</object>";
		return str;
	}


	/// <summary>
	/// Steps through run indices EventRepeatCount at a time, making one chart per event with a
	/// dataset of one point per repeat. Each point is the player's percentage share of cones:
	/// pScore 3 and aiScore 1 give 300 / 4 = 75, and both zero give 0 because of Max(1, ...).
	/// </summary>
	void CreateLineGraph()
	{
		string strData = string.Empty;
		int div = 0;
		int fileCounter = 0;

		int sceneIndex = 0;
		string Y_Axis = "Score";
		string swf = "FCF_MSLine.swf";
		string wWidth = "450";
		string wHeight = "420";

		for (; sceneIndex < sessionIndex; )
		{

			SimEvent p1 = SimEvents[sceneIndex / EventRepeatCount];
			string str = p1.pDriver + "(" + p1.pCar + ") VS " + extractDriverName(p1.aiDriver) + "(" + p1.aiCar + ") {" + p1.scene + "}";

			string X_Axie = "Event" + sceneIndex;
			string subCaption = p1.pDriver;


			string _strData = GenerateHTMLObjectHeader(str, X_Axie, subCaption, Y_Axis, swf, wWidth, wHeight);


			string strData1 = @"<categories font='Arial' fontSize='11' fontColor='000000'>";
			for (int i = 0; i < EventRepeatCount; i++)
			{
				strData1 += @"<category name=' Test" + i + @"' />";
			}
			strData1 += @"</categories>";

			_strData += strData1;


			for (int j = 0; j < 1; j++)
			{
				SimEvent p2 = SimEvents[sceneIndex / EventRepeatCount];

				string subStrData = @"<dataset seriesName='" + p2.aiDriver + @"' color='" + color[j] + @"' anchorBorderColor='" + color[j] + @"' anchorBgColor='" + color[j] + @"'>";


				for (int i = 0; i < EventRepeatCount; i++)
				{
					int p = (p2.pScore[i] * 100) / Mathf.Max(1, p2.aiScore[i] + p2.pScore[i]);

					subStrData += @"<set value='" + p + @"'  />";
				}


				subStrData += "</dataset>";

				_strData += subStrData;

				sceneIndex += EventRepeatCount;
				if (sceneIndex >= sessionIndex)
					break;
			}

			_strData += GenerateHTMLObjectFooter(wWidth, wHeight);

			strData += _strData;
			div++;

			// Once more than EventsCountPerInstance charts have gathered, they are flushed as a
			// numbered part. The remainder is written without a suffix if nothing was flushed, and
			// as the next part otherwise. The index pages are only written once a part was
			// flushed.
			if (div > EventsCountPerInstance)
			{
				createDoubleHTMLFile(strData, "Part" + fileCounter);

				fileCounter++;
				strData = string.Empty;
				div = 0;
			}
		}

		if (strData != string.Empty)
			createDoubleHTMLFile(strData, (fileCounter > 0) ? ("Part" + fileCounter) : string.Empty);

		if (fileCounter > 0)
		{
			strData = GenerateMainHtmlFile("Events" + sessionIndex, fileCounter);
			createHTMLFile("Test/Events" + sessionIndex + ".html", strData);

			strData = GenerateMainHtmlFile("LastEvents", fileCounter);
			createHTMLFile("Test/LastEvents.html", strData);
		}
	}

	/// <summary>
	/// Each chart gathers up to DriversCount datasets. Each dataset takes the next event and plots
	/// the average share over its repeats. For example, shares of 75 and 50 over two repeats
	/// average to 62 by integer division.
	/// </summary>
	void CreateUpgradesLineGraph()
	{
		string strData = string.Empty;
		int div = 0;
		int fileCounter = 0;


		string Y_Axis = "Score";
		string swf = "FCF_MSLine.swf";
		string wWidth = "450";
		string wHeight = "420";

		for (int sceneIndex = 0; sceneIndex < sessionIndex; )
		{

			SimEvent p1 = SimEvents[sceneIndex / EventRepeatCount];
			string str = p1.pDriver + "(" + p1.pCar + ") {" + p1.scene + "}";

			string X_Axie = "Event" + sceneIndex;
			string subCaption = p1.pDriver;


			string _strData = GenerateHTMLObjectHeader(str, X_Axie, subCaption, Y_Axis, swf, wWidth, wHeight);


			string strData1 = @"<categories font='Arial' fontSize='11' fontColor='000000'>";
			for (int i = 1; i <= 1; i++)
			{
				strData1 += @"<category name=' Upgrade(" + (i) + @")' />";
			}
			strData1 += @"</categories>";

			_strData += strData1;


			for (int j = 0; j < DriversCount; j++)
			{
				SimEvent p2 = SimEvents[sceneIndex / EventRepeatCount];

				string subStrData = @"<dataset seriesName='" + extractDriverName(p2.aiDriver) +
						"' color='" + color[j] + @"' anchorBorderColor='" + color[j] + @"' anchorBgColor='" + color[j] + @"'>";


				for (int i = 0; i < 1; i++)
				{
					p2 = SimEvents[sceneIndex / EventRepeatCount];
					int avg = 0;

					for (int u = 0; u < EventRepeatCount; u++)
						avg += ((p2.pScore[u] * 100) / Mathf.Max(1, p2.aiScore[u] + p2.pScore[u]));

					avg = avg / EventRepeatCount;

					subStrData += @"<set value='" + avg + "' />";

					sceneIndex += EventRepeatCount;
					if (sceneIndex >= sessionIndex)
						break;
				}


				subStrData += "</dataset>";

				_strData += subStrData;

				if (sceneIndex >= sessionIndex)
					break;
			}

			_strData += GenerateHTMLObjectFooter(wWidth, wHeight);

			strData += _strData;
			div++;

			if (div > EventsCountPerInstance)
			{
				createDoubleHTMLFile(strData, "Part" + fileCounter);

				fileCounter++;
				strData = string.Empty;
				div = 0;
			}
		}

		if (strData != string.Empty)
			createDoubleHTMLFile(strData, (fileCounter > 0) ? ("Part" + fileCounter) : string.Empty);

		if (fileCounter > 0)
		{
			strData = GenerateMainHtmlFile("Events" + sessionIndex, fileCounter);
			createHTMLFile("Test/Events" + sessionIndex + ".html", strData);

			strData = GenerateMainHtmlFile("LastEvents", fileCounter);
			createHTMLFile("Test/LastEvents.html", strData);
		}
	}

	/// <summary>
	/// Totals raw cone counts across the whole list, regardless of sessionIndex. Player scores go
	/// to pCar and AI scores to aiCar, so one car collects both roles.
	/// </summary>
	void CreateCarsGraph()
	{


		string strCaption = @"Cars Leaders Board";
		string strSubCaption = "Created : " + System.DateTime.UtcNow.ToString();
		string X_Axis = "Car";
		string Y_Axis = "Scoree";
		string wWidth = "1500";
		string wHeight = "1200";
		string swf = "FCF_Column3D.swf";

		string strData = GenerateHTMLObjectHeader(strCaption, strSubCaption, X_Axis, Y_Axis, swf, wWidth, wHeight, 1);

		int[] CarsScore = utiles.Populate(new int[CarsNames.Length], () => 0);
		for (int i = 0; i < SimEvents.Count; i++)
		{
			SimEvent r = SimEvents[i];

			int idx = utiles.Index(CarsNames, r.pCar);
			for (int j = 0; j < EventRepeatCount; j++)
				CarsScore[idx] += r.pScore[j];

			idx = utiles.Index(CarsNames, r.aiCar);
			for (int j = 0; j < EventRepeatCount; j++)
				CarsScore[idx] += r.aiScore[j];
		}

		for (int i = 0; i < CarsNames.Length; i++)
		{
			strData += "<set name='" + CarsNames[i] + "' value='" + CarsScore[i] + "' color='" + color[i % color.Length] + "' />";
		}


		strData += GenerateHTMLObjectFooter(wWidth, wHeight);



		Byte[] info = Encoding.ASCII.GetBytes(strData);
		FileStream file = new FileStream("Test/CarsLeadersBoard.html", FileMode.Create);
		file.Write(info, 0, info.Length);
		file.Close();

	}

	/// <summary>
	/// Buckets scores by driver name without its suffix, in first-seen order. Player and AI scores
	/// for the same name add into the same bar.
	/// </summary>
	void CreateDriversGraph()
	{
		string strCaption = @"Drivers Leaders Board";
		string strSubCaption = "Created : " + System.DateTime.UtcNow.ToString();
		string X_Axis = "Driver";
		string Y_Axis = "Scoree";
		string wWidth = "1500";
		string wHeight = "1200";
		string swf = "FCF_Column3D.swf";

		string strData = GenerateHTMLObjectHeader(strCaption, strSubCaption, X_Axis, Y_Axis, swf, wWidth, wHeight, 1);

		List<int> Drivers = new List<int>();
		List<string> dName = new List<string>();

		for (int i = 0; i < SimEvents.Count; i++)
		{
			SimEvent r = SimEvents[i];

			string str = extractDriverName(r.pDriver);
			int idx = dName.IndexOf(str);

			if (idx == -1)
			{
				dName.Add(str);
				Drivers.Add(0);
				idx = Drivers.Count - 1;
			}

			for (int j = 0; j < EventRepeatCount; j++)
				Drivers[idx] += r.pScore[j];

			str = extractDriverName(r.aiDriver);
			idx = dName.IndexOf(str);

			if (idx == -1)
			{
				dName.Add(str);
				Drivers.Add(0);
				idx = Drivers.Count - 1;
			}

			for (int j = 0; j < EventRepeatCount; j++)
				Drivers[idx] += r.aiScore[j];
		}

		for (int i = 0; i < dName.Count; i++)
		{
			strData += "<set name='" + dName[i] + "' value='" + Drivers[i] + "' color='" + color[i % color.Length] + "'/>";
		}

		strData += GenerateHTMLObjectFooter(wWidth, wHeight);

		Byte[] info = Encoding.ASCII.GetBytes(strData);
		FileStream file = new FileStream("Test/DriversLeadersBoard.html", FileMode.Create);
		file.Write(info, 0, info.Length);
		file.Close();
	}
	#endregion



	#region /////////  Save File  /////////  


	/// <summary>
	/// Creates persistentDataPath/Events on first use and caches the path with a trailing slash, so
	/// callers append file names directly.
	/// </summary>
	string eventsDir = string.Empty;
	public string EventsDir
	{
		get
		{
			if (eventsDir == string.Empty)
			{
				eventsDir = Path.Combine(Application.persistentDataPath, "Events");
				Directory.CreateDirectory(eventsDir);
				eventsDir += "/";
			}

			return eventsDir;
		}
	}

	/// <summary>
	/// Caches the Event_*.Bin listing. SaveSession clears the cache so the next read rescans the
	/// folder.
	/// </summary>
	string[] eventsList = null;
	public string[] EventsList
	{
		get
		{
			if (eventsList == null)
			{
				eventsList = Directory.GetFiles(EventsDir, "Event_*.Bin");

			}

			return eventsList;
		}
	}


	/// <summary>
	/// Stores cone counts in the current repeat slot. Every non-main player writes the same AI
	/// slot, so the last one in Players order wins. It then writes the JSON result and a binary
	/// session snapshot named by sessionIndex.
	/// </summary>
	void SaveSession()
	{
		SimEvents[eventIndex - 1].pScore[sessionIndex % EventRepeatCount] = session.MainPlayer.ConeCollected.Count;

		foreach (var player in session.Players)
		{
			if (player != session.MainPlayer)
			{
				SimEvents[eventIndex - 1].aiScore[sessionIndex % EventRepeatCount] = player.ConeCollected.Count;
			}
		}

		SaveRecentEvents();

		Byte[] info = GameSessionManager.Current.SerializeToBytes();
		FileStream file = new FileStream(EventsDir + "Event_" + sessionIndex + ".Bin", FileMode.Create);
		file.Write(info, 0, info.Length);
		file.Close();

		eventsList = null;
	}

	/// <summary>
	/// The JSON file is named by the list's count, so each save makes a new file. The tab-separated
	/// table is rewritten in full each time.
	/// </summary>
	void SaveDynamicEvents()
	{
		Byte[] info = Encoding.ASCII.GetBytes(JsonMapper.ToJson(SimDynamicEvents));
		FileStream file = new FileStream(EventsDir + "Events" + SimDynamicEvents.Count + ".txt", FileMode.Create);
		file.Write(info, 0, info.Length);
		file.Close();


		file = new FileStream(EventsDir + "EventsTableExcel.txt", FileMode.Create);
		foreach (var item in SimDynamicEvents)
		{
			// item is typed as SimDynamicEvent, so this binds to that class's own ToString, giving
			// one tab-separated line per race.
			info = Encoding.ASCII.GetBytes(item.ToString());
			file.Write(info, 0, info.Length);
		}
		file.Close();
	}

	bool ReplyValid(int sId)
	{
		return File.Exists(EventsDir + "Event_" + sId + ".Bin");
	}

	/// <summary>
	/// Returns quietly if the snapshot file is missing. Otherwise it deserializes the snapshot into
	/// the profile's ReplaySession and loads the scene named by the replay's own game property.
	/// </summary>
	void LoadSession(int sId)
	{
		if (!ReplyValid(sId))
			return;

		GameSession replay = (GameSession)WizardManager.Current.Profile.ReplaySession;

		using (FileStream sr = new FileStream(EventsDir + "Event_" + sId + ".Bin",
				FileMode.Open, FileAccess.Read))
		{
			replay = TelvabexSerializer.deserialize<GameSession>(sr, null);
		}

		if (replay == null)
			Debug.LogError("replay is null");
		else
		{
			WizardManager.Current.Profile.ReplaySession = replay;

			Application.LoadLevel(replay.Property.ToLastVersion().Scene);
		}
	}

	/// <summary>
	/// The file number equals the event's position in SimEvents, which LoadPrevResEvents depends on
	/// when it restores records.
	/// </summary>
	void SaveRecentEvents()
	{
		SimEvent p1 = SimEvents[eventIndex - 1];

		Byte[] info = Encoding.ASCII.GetBytes(JsonMapper.ToJson(p1));
		FileStream file = new FileStream(EventsDir + "EventRes" + (eventIndex - 1) + ".txt", FileMode.Create);
		file.Write(info, 0, info.Length);
		file.Close();
	}

	/// <summary>
	/// Writes only the first two entries to AllEvents.txt in the working directory, so the list
	/// needs at least two.
	/// </summary>
	void SaveAllEvents()
	{
		SimEvent[] PN = new SimEvent[]
		{
			SimEvents[0],
			SimEvents[1]
		};

		Byte[] info = Encoding.ASCII.GetBytes(JsonMapper.ToJson(PN));
		FileStream file = new FileStream("AllEvents.txt", FileMode.Create);
		file.Write(info, 0, info.Length);
		file.Close();
	}
	#endregion

	/// <summary>
	/// Serialized to and from JSON with LitJson. The five-slot score arrays cap how many repeats
	/// one event can hold. ToString is declared without override, so only calls on a SimEvent-typed
	/// reference reach it.
	/// </summary>
	[Serializable]
	public class SimEvent
	{
		public string scene;
		public string pDriver;
		public string pCar;
		public int pCarUpgrade;
		public string aiDriver;
		public string aiCar;
		public int aiCarUpgrade;

		public int[] pScore = new int[5] { 0, 0, 0, 0, 0 };
		public int[] aiScore = new int[5] { 0, 0, 0, 0, 0 };

		public string ToString()
		{
			return pDriver + "_" + aiDriver;
		}
	}


	[Serializable]
	public class SimDynamicEvent
	{
		public string Scene;
		public string Driver;
		public string Car;
		public string CarUpgrade;
		public double Duration;

		public string ToString()
		{
			return string.Format("{0}\t{1}\t{2}\t{3}\t{4}\n", Scene, Driver, Car, CarUpgrade, Duration);
		}
	}

	/// <summary>
	/// Counts processes named like this executable's file name without its extension. Per-process
	/// errors are logged and skipped. A nonzero result is cached in the static field, while a count
	/// of zero is recomputed on every call.
	/// </summary>
	public static int GetRunningProcessCount()
	{
		if (processCount == 0)
		{
			Process[] processlist = Process.GetProcesses();
			string cProcessName = Path.GetFileNameWithoutExtension(Environment.GetCommandLineArgs()[0]);

			for (int i1 = 0; i1 < processlist.Length; i1++)
				try
				{
					Process p1 = processlist[i1];

					string str = p1.ProcessName;
					if (cProcessName == str)
					{
						processCount++;
					}
				}
				catch (System.Exception e1)
				{
					Debug.LogException(e1);
				}
		}

		return processCount;
	}

	/// <summary>
	/// For example, a file holding 100 with 3 matching processes gives 100 + 2 × 20 = 140. A
	/// missing or unparsable file leaves the current value, and a process count of zero subtracts
	/// 20.
	/// </summary>
	void LoadSessionIndex()
	{
		if (File.Exists("SessionIndex.txt"))
		{
			string str = File.ReadAllText("SessionIndex.txt");
			str = str.Trim();

			int sessionIndex1 = 0;
			if (int.TryParse(str, out sessionIndex1))
				sessionIndex = sessionIndex1;
		}

		sessionIndex += (GetRunningProcessCount() - 1) * EventsCountPerInstance;
	}



	static int processCount = 0;


	/// <summary>
	/// Replaces SimEvents[i] with the loaded record and returns the run index just after its last
	/// nonzero repeat slot. For example, i 4, EventRepeatCount 3 and slots [2, 0, 0] give 12 + 1 =
	/// 13. All-zero slots return i × EventRepeatCount, and a null record returns 0.
	/// </summary>
	int LoadPrevResEvent(int i, string fileName)
	{
		int idx = 0;
		using (FileStream sr = new FileStream(fileName, FileMode.Open, FileAccess.Read))
		{
			Byte[] fileData = new Byte[sr.Length];
			sr.Read(fileData, 0, fileData.Length);

			sr.Close();

			SimEvent PN = JsonMapper.ToObject<SimEvent>(Encoding.ASCII.GetString(fileData));
			if (PN != null)
			{
				SimEvents[i] = PN;

				idx = i * EventRepeatCount;

				for (int j = EventRepeatCount - 1; j >= 0; j--)
				{
					if (PN.pScore[j] != 0 || PN.aiScore[j] != 0)
					{
						idx += j + 1;
						break;
					}
				}
			}
		}

		return idx;

	}
	#region /////////  Load File  /////////  
	/// <summary>
	/// Starts at event startFrom / EventRepeatCount. A normal load stops at the first missing file,
	/// while a cross load skips gaps. Once CrossLoad becomes true it stays true, and the result
	/// never drops below startFrom.
	/// </summary>
	int LoadPrevResEvents(int startFrom, bool crossLoad)
	{
		CrossLoad |= crossLoad;
		int sessionIdx = startFrom;
		startFrom /= EventRepeatCount;

		string[] filesNames = Directory.GetFiles(EventsDir, "EventRes*.txt");

		for (int ijk = startFrom; ijk < SimEvents.Count; ijk++)
		{
			string fName = EventsDir + "EventRes" + ijk + ".txt";
			if (!utiles.Find(filesNames, fName))
			{
				if (crossLoad)
					continue;
				break;
			}

			sessionIdx = Mathf.Max(LoadPrevResEvent(ijk, fName), sessionIdx);
		}

		return sessionIdx;
	}

	/// <summary>
	/// Scans every event and skips gaps. Whenever the resumed index has grown by more than 10000
	/// since the last pause, it logs progress as a percentage and yields a frame.
	/// </summary>
	IEnumerator LoadPrevResEventsAsync()
	{
		CrossLoad = true;
		int sessionIdx = 0;
		int t = 0;
		string[] filesNames = Directory.GetFiles(EventsDir, "EventRes*.txt");

		for (int i = 0; i < SimEvents.Count; i++)
		{
			string fName = EventsDir + "EventRes" + i + ".txt";
			if (!utiles.Find(filesNames, fName))
			{
				continue;
			}
			else
			{
				sessionIdx = Mathf.Max(LoadPrevResEvent(i, fName), sessionIdx);


				if (sessionIdx - t > 10000)
				{
					t = sessionIdx;
					Debug.LogError(i + "  " + SimEvents.Count + "  " + ((i * 100) / SimEvents.Count) + "  " + fName);

					yield return new WaitForEndOfFrame();
				}
			}
		}

		sessionIndex = Mathf.Max(sessionIdx, sessionIndex);

		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Resumes from the current sessionIndex and never moves it backward.
	/// </summary>
	void LoadPrevResEvents()
	{
		sessionIndex = Mathf.Max(LoadPrevResEvents(sessionIndex, false), sessionIndex);
	}

	#endregion
}
