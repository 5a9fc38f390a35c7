/*
 * Plays background music from asset bundles and picks the playlist by scene. Awake makes sure an
 * AudioSource exists and schedules the splash track for 0.1 s later. After each scene load,
 * OnLevelWasLoaded maps the scene name to a music type, and Play restarts the playSchedule
 * coroutine when that type changes. The coroutine picks random tracks from the matching array,
 * loads each one through AssetBundleManager, plays it and polls until it ends before choosing the
 * next. lastLoaded names the bundle currently held, so it can be unloaded when another track takes
 * over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	/// <summary>
	/// Bundle name of the track last started.
	/// </summary>
	private string lastLoaded = string.Empty;
	/// <summary>
	/// Type of the playlist running now; Play ignores requests for this same type.
	/// </summary>
	private MusicType currentType = MusicType.None;


	//Music Lists Here
	public string[] menueMusics;
	public string[] tutorialMusic;
	public string[] levelMusics;
	public string[] storyMusic;
	public string[] winMusic;
	public string[] loseMusic;
	public string[] splashMusic;

	/// <summary>
	/// getMusicType returns None for scenes that should leave the music unchanged.
	/// </summary>
	public enum MusicType
	{
		None=0,
		Splash,
		LevelMusic,
		MenuMusic,
		StoryMusic,
		WinMusic,
		LoseMusic
	};
	private void Init()
	{
		Play(MusicType.Splash);
	}
	private void Awake()
	{
		// playSchedule drives this.audio, so an AudioSource must exist before the first track
		// plays.
		if (this.audio == null)
		{
			this.gameObject.AddComponent<AudioSource>();
		}
		Invoke("Init", .1f);
	}
	#region enumerator

	IEnumerator playSchedule(MusicType type)
	{
		// Frees the previous track's bundle and stops its playback before the new playlist starts.
		AssetBundleManager.Unload(lastLoaded);
		this.audio.Stop();
		switch (type)
		{
			case MusicType.Splash:
			// The splash case plays one random track a single time, with no loop, and then the
			// coroutine ends.
			if (splashMusic != null && splashMusic.Length > 0)
			{
                   // Random.Range with int arguments excludes the maximum, so the index runs from
                   // 0 to Length - 1; with 3 tracks it is 0, 1 or 2.
                   int random=Random.Range(0, splashMusic.Length);
					yield return StartCoroutine(AssetBundleManager.loadAssetBundle(splashMusic[random]));
					AssetBundle bundle=AssetBundleManager.Get(splashMusic[random]).assetBundle;
					// A missing bundle or clip ends the coroutine but leaves currentType set, so
					// Play with the same type does nothing until a different type has run.
					if(bundle==null)yield break;
					yield return bundle.LoadAsync(splashMusic[random],typeof(AudioClip));
			
					AudioClip clip=(AudioClip)bundle.mainAsset;
					if(clip==null)yield break;
						this.audio.clip=clip;
						this.audio.loop=false;
						this.audio.Play();
						// Only a different name replaces lastLoaded; if the same track is picked
						// twice, its bundle stays loaded.
						if(lastLoaded!=splashMusic[random])
						{
							AssetBundleManager.Unload(lastLoaded);
							lastLoaded=splashMusic[random];
						}
						// Polls every 5 seconds, so the next step can begin up to 5 seconds after
						// the track ends.
						while (this.audio.isPlaying)
						{
							yield return new WaitForSeconds(5);
						}
				
			}
			break;
			case MusicType.LevelMusic:
			if (levelMusics != null && levelMusics.Length > 0)
			{
				// Unlike splash, each remaining playlist loops without end and picks a new random
				// track after each one, possibly the same track again; only StopCoroutine in Play
				// or a failed load ends it.
				while(true)
				{
					int random=Random.Range(0, levelMusics.Length);
					yield return StartCoroutine(AssetBundleManager.loadAssetBundle(levelMusics[random]));
					AssetBundle bundle=AssetBundleManager.Get(levelMusics[random]).assetBundle;
					if(bundle==null)yield break;
					yield return bundle.LoadAsync(levelMusics[random],typeof(AudioClip));
			
					AudioClip clip=(AudioClip)bundle.mainAsset;
					if(clip==null)yield break;
						this.audio.clip=clip;
						this.audio.loop=false;
						this.audio.Play();
						if(lastLoaded!=levelMusics[random])
						{
							AssetBundleManager.Unload(lastLoaded);
							lastLoaded=levelMusics[random];
						}
						while (this.audio.isPlaying)
						{
							yield return new WaitForSeconds(5);
						}
					// do next audio here
				}
			}
			break;
			case MusicType.MenuMusic:
			if (menueMusics != null && menueMusics.Length > 0)
			{
				while(true)
				{
					int random=Random.Range(0, menueMusics.Length);
					yield return StartCoroutine(AssetBundleManager.loadAssetBundle(menueMusics[random]));
					AssetBundle bundle=AssetBundleManager.Get(menueMusics[random]).assetBundle;
					if(bundle==null)yield break;
					yield return bundle.LoadAsync(menueMusics[random],typeof(AudioClip));
			
					AudioClip clip=(AudioClip)bundle.mainAsset;
					if(clip==null)yield break;
						this.audio.clip=clip;
						this.audio.loop=false;
						this.audio.Play();
						if(lastLoaded!=menueMusics[random])
						{
							AssetBundleManager.Unload(lastLoaded);
							lastLoaded=menueMusics[random];
						}
						// Menu tracks call ControlAudioVolume.SetAllVolume after starting; the
						// other playlists skip this step.
						ControlAudioVolume.SetAllVolume();
						while (this.audio.isPlaying)
						{
							yield return new WaitForSeconds(5);
						}
					// do next audio here
				}
			}
			break;
			case MusicType.StoryMusic:
			if (storyMusic != null && storyMusic.Length > 0)
			{
				while(true)
				{
					int random=Random.Range(0, storyMusic.Length);
					yield return StartCoroutine(AssetBundleManager.loadAssetBundle(storyMusic[random]));
					AssetBundle bundle=AssetBundleManager.Get(storyMusic[random]).assetBundle;
					if(bundle==null)yield break;
					yield return bundle.LoadAsync(storyMusic[random],typeof(AudioClip));
			
					AudioClip clip=(AudioClip)bundle.mainAsset;
					if(clip==null)yield break;
						this.audio.clip=clip;
						this.audio.loop=false;
						this.audio.Play();
						if(lastLoaded!=storyMusic[random])
						{
							AssetBundleManager.Unload(lastLoaded);
							lastLoaded=storyMusic[random];
						}
						while (this.audio.isPlaying)
						{
							yield return new WaitForSeconds(5);
						}
					// do next audio here
				}
			}
			break;
			case MusicType.WinMusic:
			if (winMusic != null && winMusic.Length > 0)
			{
				while(true)
				{
					int random=Random.Range(0, winMusic.Length);
					yield return StartCoroutine(AssetBundleManager.loadAssetBundle(winMusic[random]));
					AssetBundle bundle=AssetBundleManager.Get(winMusic[random]).assetBundle;
					if(bundle==null)yield break;
					yield return bundle.LoadAsync(winMusic[random],typeof(AudioClip));
			
					AudioClip clip=(AudioClip)bundle.mainAsset;
					if(clip==null)yield break;
						this.audio.clip=clip;
						this.audio.loop=false;
						this.audio.Play();
						if(lastLoaded!=winMusic[random])
						{
							AssetBundleManager.Unload(lastLoaded);
							lastLoaded=winMusic[random];
						}
						while (this.audio.isPlaying)
						{
							// Win music polls every 10 seconds instead of 5, so the gap before its
							// next track can reach 10 seconds.
							yield return new WaitForSeconds(10);
						}
					// do next audio here
				}
			}
			break;
			case MusicType.LoseMusic:
			if (loseMusic != null && loseMusic.Length > 0)
			{
				while(true)
				{
					int random=Random.Range(0, loseMusic.Length);
					yield return StartCoroutine(AssetBundleManager.loadAssetBundle(loseMusic[random]));
					AssetBundle bundle=AssetBundleManager.Get(loseMusic[random]).assetBundle;
					if(bundle==null)yield break;
					yield return bundle.LoadAsync(loseMusic[random],typeof(AudioClip));
			
					AudioClip clip=(AudioClip)bundle.mainAsset;
					if(clip==null)yield break;
						this.audio.clip=clip;
						this.audio.loop=false;
						this.audio.Play();
						if(lastLoaded!=loseMusic[random])
						{
							AssetBundleManager.Unload(lastLoaded);
							lastLoaded=loseMusic[random];
						}
						while (this.audio.isPlaying)
						{
							yield return new WaitForSeconds(5);
						}
					// do next audio here
				}
			}
			break;
		}
	}

	#endregion
	// Use this for initialization
	void Start()
	{
	
	}
	#region public functions
	/// <summary>
	/// Play Music with the Specefied type
	/// </summary>
	public void Play(MusicType type)
	{
		// Repeated calls with the running type return early, so re-entering a scene of the same
		// type does not cut off the current track.
		if (currentType == type)
		{
		
			return;
		}
		currentType = type;
		// StopCoroutine by name only stops coroutines that were started by name, which is why
		// StartCoroutine below also passes the name as a string.
		StopCoroutine("playSchedule");
		
			StartCoroutine("playSchedule", type);
		
	}
	/// <summary>
	/// On Level Was Loaded By Unity
	/// </summary>
	void OnLevelWasLoaded()
	{
		var type=getMusicType(Application.loadedLevelName);
		// A None result leaves the current playlist running unchanged.
		if (type == MusicType.None) return;
		if (currentType != type)
		{
			Play(type);
		}
	}
	/// <summary>
	/// Used To Detect Music Type For specified Level
	/// </summary>
	private MusicType getMusicType(string scene)
	{
		
		// Checks run in order and a scene takes the first test it matches, so a menu match wins
		// over level, story and splash.
		if (scene == "EmptyScene") return MusicType.None;
		// Without a current wizard, or without a profile, every scene gets menu music.
		if (!WizardManager.HasCurrent) return MusicType.MenuMusic;
		var p = WizardManager.Current.Profile;
		if (p == null) return MusicType.MenuMusic;
		if (p.SceneIsMenu(scene))
		{
			return MusicType.MenuMusic;
		}
		if (p.SceneIsLevel(scene))
		{
			return MusicType.LevelMusic;
		}
		if (p.SceneIsStory(scene))
		{
			return MusicType.StoryMusic;
		}
		// Splash scenes map to menu music, not to the Splash playlist.
		if (p.SceneIsSplash(scene))
		{
			return MusicType.MenuMusic;
		}
		// Scenes that match none of the profile tests leave the music as it is.
		return MusicType.None;	
	}
	#endregion

}
