/*
 * Sets this object's Animator playback speed once, at Start, from SetAnimSpeed.
 */
using UnityEngine;

public class AnimSpeedChanger : MonoBehaviour {
	
	private Animator ThisAnimator;
	public float SetAnimSpeed = 0.5f; // 속도
	
	void Start () 
	{
		ThisAnimator = this.gameObject.GetComponent<Animator>();
		ThisAnimator.speed = SetAnimSpeed;
	}
}
