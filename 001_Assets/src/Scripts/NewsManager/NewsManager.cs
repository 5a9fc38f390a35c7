/*
 * Calls the leaderboard, featured news, news and ads loaders in that order when the component
 * starts.
 */
using UnityEngine;

public class NewsManager : MonoBehaviour 
{	
	void Start ()
	{
		LoadLeaderBoard ();
		LoadFeaturedNews ();
		LoadNews ();
		LoadAds ();
	}

	void LoadLeaderBoard ()
	{
	}

	void LoadFeaturedNews ()
	{
	}

	void LoadNews ()
	{ 
	}
	
	void LoadAds ()
	{
	}
}
