/*
 * Finds the Blur effect on the MainCamera object at Start, turns it off, then toggles it through
 * BlurOn and BlurOff.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class BlurCtrl : MonoBehaviour
{
	private Blur BlurEffect;
	
	void Start () 
	{ 
		GameObject BlurTarget = GameObject.Find("MainCamera");  
		BlurEffect = BlurTarget.GetComponent<Blur>();

		BlurOff();              
	}

	public void BlurOn() { BlurEffect.enabled = true; }
	public void BlurOff() { BlurEffect.enabled = false; }
}
