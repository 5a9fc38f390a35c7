/*
 * Drives a heartbeat monitor from heartbeatRate. Each frame the rate is clamped to 0..1, and the
 * material turns red above 0.5 and green otherwise. The texture speed and the looping heartbeat
 * sound's pitch both scale with the rate, and a second sound starts whenever the animation reaches
 * frameIndex.
 */
using UnityEngine;

public class HeartBeat : MonoBehaviour
{
	public AnimatedTextureUV heartbeatTexture;
	
	public float heartbeatRate = 0.5f;
	
	public AudioSource heartbeatSource;
	public AudioSource osciliscopeSource;
	
	public int frameIndex = 10;
	void Start ()
	{
		
	}
	
	void Update ()
	{
		if(heartbeatRate<0.0)
		{
			heartbeatRate = 0f;
		}
		if(heartbeatRate>1.0)
		{
			heartbeatRate = 1f;
		}
		if(heartbeatRate>0.50)
		{
			renderer.material.color = Color.red;
		}
		else
		{
			renderer.material.color = Color.green;
		}
		if(heartbeatTexture!=null)
		{
			// Gives two full animation cycles per second at rate 1; for example, 20 total frames
			// at rate 0.5 gives 20 frames per second.
			heartbeatTexture.framesPerSecond = heartbeatTexture.totalFrames*2*heartbeatRate;
			if(heartbeatTexture.index==frameIndex)
			{
				if(osciliscopeSource!=null)
				{
					if(! osciliscopeSource.isPlaying)
					{
						osciliscopeSource.Play();
					}
				}
			}
			if(heartbeatSource!=null)
			{
				if(! heartbeatSource.isPlaying)
				{
					heartbeatSource.loop = true;
					heartbeatSource.Play();
				}
				// This reduces to 2 × heartbeatRate, so rate 0.5 plays at normal pitch 1.
				heartbeatSource.pitch = heartbeatTexture.framesPerSecond/heartbeatTexture.totalFrames;
				
			}
			
		}
	}
}
