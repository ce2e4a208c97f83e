/*
 * Flashes this object's material bright white for half a second, then restores the color it saved
 * before the flash.
 */
using UnityEngine;
using System.Collections;

public class Flash : MonoBehaviour {
	
	Material Mat;

	void Start () 
	{
	
	}
	
	public void FlashGo() {
		StartCoroutine(collideFlash());  		
	}

	IEnumerator collideFlash() 
	{
		Mat = gameObject.GetComponent<Renderer>().material;
		Color32 Col = (Color32)Mat.color;
		Mat.color = Color.white*10;
		yield return new WaitForSeconds(0.5f);
		Mat.color = Col;
	}	

}
