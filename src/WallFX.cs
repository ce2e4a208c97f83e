/*
 * Plays this object's Animation whenever a collider tagged BALL_PHYSICS enters its trigger.
 */
using UnityEngine;

public class WallFX : MonoBehaviour
{	 
	void Start()
	{

	}

	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("BALL_PHYSICS"))
		{
			gameObject.GetComponent<Animation>().Play();			
		}
	}

	void Update()
	{}
}
