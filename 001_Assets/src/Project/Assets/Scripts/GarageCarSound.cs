/*
 * Plays a car's start-up and shutdown in the garage: audio, engine animation, siren and neon
 * projector. DoStartup sets state to Startup, shows StartupObjects and their exhaust children,
 * starts the siren coroutine and plays the start-up clip on the "Audio" child. Once that clip
 * stops, Update switches to the idle loop through doIdle. DoStop sets state to None, stops idle
 * and siren, plays Shutdown and puts the neon back to its shadow with a black colour.
 */
using UnityEngine;
using System.Collections;

public class GarageCarSound :  MonoBehaviour
{
    /// <summary>
    /// This component sets only None, Startup and Idle; Update and both siren coroutines read it to
    /// decide whether to continue.
    /// </summary>
    public SoundState state = SoundState.None;
    public SoundState statetyre = SoundState.None;

    /// <summary>
    /// Read by doBrakeBurn for brakeForceFactor.
    /// </summary>
    private CarControl control;

    private Booster bs;
    private Upgrade upd;

    public AudioClip Startup = null;    //startup clip
    public AudioSource Idle = null;
    /// <summary>
    /// When not assigned, it is looked up as a child named "StartupObjects" in Start and Reset.
    /// </summary>
    public GameObject StartupObjects;
    public AudioSource PoliceSiren = null;          //To play siren on back car
    public AudioClip Shutdown = null;
    public AudioClip Sirensound = null;
    public AudioClip Sirenstop = null;
    private Transform Engineobject;

    public GameObject brakeburnLR = null;  //Brakeburn
    public GameObject brakeburnRR = null;
    public GameObject brakeburnLF = null;
    public GameObject brakeburnRF = null;

    /// <summary>
    /// Looked up by name on each startupObjects call; null makes both siren coroutines exit at
    /// once.
    /// </summary>
    private GameObject Siren; 

    private AudioSource mainAudio;


    /// <summary>
    /// Running doBrakeCool here plays each assigned brakeburn object's "tyreHeat" animation
    /// backwards at speed -10.
    /// </summary>
    void Start()
    {
        control = gameObject.GetComponent<CarControl>();

        mainAudio = utiles.findChildByName<AudioSource>(gameObject, "Audio");
        Engineobject = transform.FindChild("Enginebody");

        //Brake Burn
        doBrakeCool();

        if( StartupObjects == null ) {
            StartupObjects = utiles.findGoChildByName( gameObject , "StartupObjects" );
        }
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, so the field gets
    /// prefilled there.
    /// </summary>
    void Reset()
    {
        // we try to assign startupObject here by name
        StartupObjects = utiles.findGoChildByName( gameObject , "StartupObjects" );
    }

    void startupObjects()
    {
        Siren = utiles.findChildByName(gameObject, "Siren");

        if (StartupObjects)
            StartupObjects.SetActive(true);

        if (Engineobject)
            Engineobject.gameObject.animation.Play("EngineStart");

        // Stopping by name before starting means a repeated start-up replaces a pending startSiren
        // rather than running two.
        StopCoroutine("startSiren");
        StartCoroutine("startSiren");

    }

    //Stop Siren Coroutine
    IEnumerator stopSiren()
    {
        if (Siren == null) yield break;
        // The siren audio stops first in every case where Siren exists; the off animation and stop
        // sound follow only when "Siren2" was playing.
        PoliceSiren.Stop();
        if (!Siren.gameObject.animation.IsPlaying("Siren2"))
            yield break;


        // Waiting zero seconds still defers to a later frame, after which state is checked. DoStop
        // sets None before calling StopSiren, so it skips "Sirenoff", while doIdle sets Idle and
        // gets it.
        yield return new WaitForSeconds(0);

        if (state == SoundState.None)
            yield break;

        Siren.gameObject.animation.Play("Sirenoff");
        if (!PoliceSiren.isPlaying)
            PoliceSiren.PlayOneShot(Sirenstop);
    }


    //Start Siren Coroutine
    IEnumerator startSiren()
    {
        if (Siren == null) yield break;
        Siren.gameObject.animation.Play("Sirenoff");
        // After one second the siren starts only if state is still Startup. If the start-up clip
        // ends sooner, doIdle has already moved to Idle and this exits.
        yield return new WaitForSeconds(1);

        if (state != SoundState.Startup)
            yield break;

        Siren.gameObject.animation["Siren2"].speed = 0.9f;
        Siren.gameObject.animation.Play("Siren2");

        if (!PoliceSiren.isPlaying)
        {
            LorleMex.ProfileV0      profile = WizardManager.Current.Profile;
            PoliceSiren.clip = Sirensound;
            PoliceSiren.volume = profile.SFXVolume;
            PoliceSiren.Play();
        }
    }

    //Do Startup
    public void DoStartup()
    {
        // Set before startupObjects so startSiren's check after one second sees Startup.
        state = SoundState.Startup;
        startupObjects();
        // Skipped when PrimaryCar is -1; otherwise it indexes Garage.Cars.
        if (WizardManager.Current.Profile.Garage.PrimaryCar != -1)
        {
            LorleMex.Car Selfcar = WizardManager.Current.Profile.Garage.Cars[WizardManager.Current.Profile.Garage.PrimaryCar];
                ////////////Check if car equiped with projector or not
                Transform Neon = utiles.findChildByName<Transform>(transform, "Projector_Neon");
                // A model with a "Projector_Neon" child shows it and hides "projectorShadow".
                // Otherwise the shadow is shown and tinted with the car's primary neon colour.
                if (Neon != null)
                {
                        // Projector setup
                    utiles.enableChildrenByName(transform, true, "Projector_Neon");//via to find out path of projector mesh
                    utiles.enableChildrenByName(transform, false, "projectorShadow");
                }
                    
                else 
                {
                        // assign color
                    utiles.enableChildrenByName(transform, true, "projectorShadow");
                    LorleMex.NeonColorItem         primaryColor = (LorleMex.NeonColorItem)Selfcar.ToLastVersion().NeonColorItems[Selfcar.ToLastVersion().PrimaryNeonColor] ;
                    GarageCar.SetTemporaryNeonColor(Selfcar.ToLastVersion(), primaryColor );
                        
                }
        }

        if( StartupObjects != null )
		{
            foreach( Transform item in StartupObjects.transform )
            {
                // Matching is case-insensitive on a substring, so "Exhaust_L" and "rear_exhaust"
                // are both turned on.
                if( item.name.ToLower().Contains( "exhaust" ) )
                    item.gameObject.SetActive( true );
            }
		}

        LorleMex.ProfileV0          profile = WizardManager.Current.Profile;
        if (mainAudio)
        {
            mainAudio.clip = Startup;
            mainAudio.volume = profile.SFXVolume;
            mainAudio.Play();
        }
        // Enabling the component lets Update poll mainAudio and move from Startup to Idle.
        enabled=true;
    }  

    // Stop Siren Coroutine
    public void StopSiren()
    {
        StopCoroutine("stopSiren");
        StartCoroutine("stopSiren");

    }
    //DoStop
    public void DoStop()
	{

        if (Engineobject)
            Engineobject.gameObject.animation.Play("EngineStop");

		// Setting None before StopSiren also makes a still-waiting startSiren give up at its state
		// check.
		state=SoundState.None;	
		Idle.Stop();
		StopSiren();

        if (Shutdown)
		{
			// mainAudio is used without a null check here, unlike in DoStartup.
			mainAudio.clip=Shutdown;
			mainAudio.Play();
		}

        if (StartupObjects)
            StartupObjects.SetActive(false);
        
        if (WizardManager.Current.Profile.Garage.PrimaryCar != -1)
        {
            LorleMex.Car Selfcar = WizardManager.Current.Profile.Garage.Cars[WizardManager.Current.Profile.Garage.PrimaryCar];
            
            //Projector turninto projectoor shadow after game over
            utiles.enableChildrenByName(transform, false, "Projector_Neon");//via to find out path of projector mesh
            utiles.enableChildrenByName(transform, true, "projectorShadow");
            // A copy of the "neon_Black" market item supplies the temporary colour, so the market
            // entry itself is not passed in.
            LorleMex.ProfileV0.Market.Item      item = WizardManager.Current.Profile.MarketPlace.GetItem("neon_Black").CreateCopy();
            GarageCar.SetTemporaryNeonColor(Selfcar.ToLastVersion(), (LorleMex.NeonColorItem)item.Data );
        }
               
	}
    #region funcions


    void doBrakeCool()
    {
        if (brakeburnLR)
        {
            brakeburnLR.gameObject.animation["tyreHeat"].speed = -10;
            brakeburnLR.gameObject.animation.Play("tyreHeat");
        }
        if (brakeburnRR)
        {
            brakeburnRR.gameObject.animation["tyreHeat"].speed = -10;
            brakeburnRR.gameObject.animation.Play("tyreHeat");
        }
        if (brakeburnLF)
        {
            brakeburnLF.gameObject.animation["tyreHeat"].speed = -10;
            brakeburnLF.gameObject.animation.Play("tyreHeat");
        }
        if (brakeburnRF)
        {
            brakeburnRF.gameObject.animation["tyreHeat"].speed = -10;
            brakeburnRF.gameObject.animation.Play("tyreHeat");
        }
    }

    void doBrakeBurn()
    {
        if (brakeburnLR)
        {
            // Speed grows with brake force: brakeForceFactor 0.5 gives 20 + 5 = 25.
            brakeburnLR.gameObject.animation["tyreHeat"].speed = 20 + (control.brakeForceFactor * 10);
            brakeburnLR.gameObject.animation.Play("tyreHeat");
        }
        if (brakeburnRR)
        {
            brakeburnRR.gameObject.animation["tyreHeat"].speed = 20 + (control.brakeForceFactor * 10);
            brakeburnRR.gameObject.animation.Play("tyreHeat");
        }
        if (brakeburnLF)
        {
            brakeburnLF.gameObject.animation["tyreHeat"].speed = 20 + (control.brakeForceFactor * 10);
            brakeburnLF.gameObject.animation.Play("tyreHeat");
        }
        if (brakeburnRF)
        {
            brakeburnRF.gameObject.animation["tyreHeat"].speed = 20 + (control.brakeForceFactor * 10);
            brakeburnRF.gameObject.animation.Play("tyreHeat");
        }
    }

    void doIdle()
    {
        if (Engineobject)
            Engineobject.gameObject.animation.Play("Engine");

        // Setting Idle stops Update from calling doIdle again on later frames.
        state = SoundState.Idle;

        LorleMex.ProfileV0      profile = WizardManager.Current.Profile;
        Idle.volume = profile.SFXVolume;
        Idle.Play();
        StopSiren();
    }

    #endregion

    #region updates

    void Update()
    {
        // Polled every frame; the Startup state ends when mainAudio stops, or at once if it never
        // started playing.
        if (state == SoundState.Startup && !mainAudio.isPlaying)
        {
            doIdle();
        }
    }


    public enum SoundState
    {
        None,
        Startup,
        Idle,
        Accelerate,
        Max,
        Slowing,
        Skid,
        Rev,
        Quickstop,
        Reverse,
        VelocityIncreasing,
        VelocityDecreasing,
    }

    #endregion
}
