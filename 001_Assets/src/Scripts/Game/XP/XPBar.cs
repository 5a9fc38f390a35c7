/*
 * Keeps private references to three sliders, one per cone difficulty, and to an XP component.
 */
using UnityEngine;
using System.Collections;

public class XPBar : MonoBehaviour
{
	private UISlider easyBar;
	private UISlider medBar;
	private UISlider hardBar;

	private XP xp;

	IEnumerator Start()
	{
        Debug.LogError("fix XPar script");
        yield break;
    }
	
	public void UpdateBar()
	{
    }
}
