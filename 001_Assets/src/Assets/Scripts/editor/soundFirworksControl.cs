/*
 * Switches between two states on whether the control value is zero. Nonzero shows the fireworks
 * and hiScoreObject, enables the AudioSources on sounds and hides lowScoreObject, and zero does
 * the reverse. Writes through controlValue apply at once, while direct writes to m_controlValue
 * are picked up in Update. Every firework, and each newly shown score object with an
 * AnimatedTextureUV, gets its index reset to -1.
 */
using System;
using UnityEngine;

public class soundFirworksControl : MonoBehaviour {
	public AnimatedTextureUV[] fireworks = new AnimatedTextureUV[0];
    public GameObject[] sounds = new GameObject[0];
	public GameObject[] lowScoreObject = new GameObject[0];
	public GameObject[] hiScoreObject = new GameObject[0];

	[System.Serializable]
	public class goLevel
	{
		public int level;
		public GameObject[] objects;
	}
	
	public goLevel[] rectionObjects;
	
    public int controlValue
	{
        get
		{
            return m_controlValue;
        }
        set
		{
            // Writing an equal value does nothing.
            if (m_controlValue != value )
			{
                m_controlValue = value;
                update();
            }
        }
    }
	
    public int m_controlValue;
    /// <summary>
    /// Starts at -1 so the first Update applies the state, unless the value is itself -1.
    /// </summary>
    int l_controlValue = -1;
	
    // Use this for initialization
    void Start()
	{

    }
	
    void update()
	{
        // Any nonzero value, negative ones included, counts as the high state.
        bool b = !(m_controlValue == 0);
        foreach (var ani in fireworks)
		{
			ani.gameObject.SetActive(b);
			ani.index = -1;

        }
		
        foreach (var go in sounds)
		{
            go.audio.enabled = b;
        }

        foreach (var go in lowScoreObject)
		{
            go.SetActive(!b);
			
			if (!b)
			{
				AnimatedTextureUV ani = go.GetComponent<AnimatedTextureUV>();
				if (ani)
					ani.index = -1;
			}
        }

        foreach (var go in hiScoreObject)
        {
            go.SetActive(b);
			
			if (b)
			{
				AnimatedTextureUV ani = go.GetComponent<AnimatedTextureUV>();	
				if (ani)
					ani.index = -1;
			}
        }
    }
	
    // Update is called once per frame
    void Update()
	{
        if (l_controlValue != controlValue)
		{
            update();
        }
        l_controlValue = controlValue;
    }
}
