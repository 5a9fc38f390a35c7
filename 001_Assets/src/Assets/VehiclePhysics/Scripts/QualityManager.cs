/*
 * Derives static CPU and screen-resolution quality scores from the running platform. The scores
 * are computed once and cached behind a flag that each property getter checks before returning a
 * value. Awake computes the scores and then applies them, switching the GUI theme to SD and
 * lowering the LOD bias when the screen score is 50 or less. iPhone and Android get
 * device-specific values; other platforms score 100. GPU quality is never assigned, so it stays at
 * its default of 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class QualityManager : MonoBehaviour
{
    private static bool calculated = false;
    private static int cpuQuality;
    private static int gpuQuality;
    private static int screenReselutionQuality;
    
    
    public static string gui_theme_reselution="HD";
    
    private static Dictionary<string,int> abu;
	
    public static int CPUQuality
    {
    	
    	get { if(!calculated) { CalculateQuality(); } return cpuQuality; }
    }
    
    public static int GPUQuality
    {	
    	get { if(!calculated) { CalculateQuality(); } return gpuQuality; }
    }
        
    public static int ScreenReselutionQuality
    {
    	
    	get { if(!calculated) { CalculateQuality(); } return screenReselutionQuality; }
    }
    
    
    void Awake()
    {
        CalculateQuality();
        SaveQuality();
    }
    
    public static void CalculateQuality()
    {
    	setupCPUQuality();
    	setupGPUQuality();
    	setupScreenReselutionQuality();
    	calculated = true;
    }

    public static void SaveQuality()
    {
        // This reads the field rather than the property, so CalculateQuality must run first, as it
        // does in Awake. For example, an Android screen 800 pixels wide scores 40, which gives SD
        // and lodBias 0.7, while an iPhone scores 100 and keeps HD.
        if (screenReselutionQuality <= 50)
        {
            gui_theme_reselution = "SD";
            QualitySettings.lodBias = 0.7f;
        }
        else
        {
            QualitySettings.lodBias = 0.8f;
        }
    }

    static int setupCPUIPhone()
    {
        return 50;
    }
    
    static int setupScreenIPhone()
    {
        return 100;
    }
        
    static int setupCPUAndroid()
    {
    	// The device model string must match exactly; unlisted devices get 100.
    	switch(SystemInfo.deviceModel)
    	{
    		case "MotorolaXOOM": return 30;
    		case "SamsungGalaxy S II": return 40;
        	case "samsung GT-N8013": return 60;
        	case "HTC HTC One X": return 80;
        	case "asus Nexus 7": return 100;
            case "samsung GT-I9100": return 100;
    		default: return 100;
    	}
    }
    
    static int setupScreenAndroid()
    {
		// The score depends on width only: below 640 gives 5, 640 to 1024 gives 40, and 1025 or
		// more gives 60, so an Android screen never scores above 60.
		if(Screen.width<640)
		{
			return 5;
		}	
		if(Screen.width<1025)
		{
			return 40;
		}
	
    	return 60;
    }
    


    
    static void setupCPUQuality()
    {
    	if(Application.platform == RuntimePlatform.IPhonePlayer )
    	{
    		cpuQuality=setupCPUIPhone();
    		return;
    	}
    	
    	if(Application.platform == RuntimePlatform.Android )
    	{
    		cpuQuality=setupCPUAndroid();
    		return;
    	}
    	
    	//Unknown Compatible
    	
    	cpuQuality= 100;
    }
    
    static void setupGPUQuality()
    {
    }
    
    static void setupScreenReselutionQuality()
    {
    	if(Application.platform == RuntimePlatform.IPhonePlayer )
    	{
    		screenReselutionQuality=setupScreenIPhone();
    		return;
    	}
    	
    	if(Application.platform == RuntimePlatform.Android )
    	{
    		screenReselutionQuality=setupScreenAndroid();
    		return;
    	}
    	
    	screenReselutionQuality= 100;
    }
}
