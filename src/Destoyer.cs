using UnityEngine;

public class Destoyer : MonoBehaviour
{
	public float Timer = 1.0f; // 몇초 후에 destroy할 것인지
	
	void Start()
	{
		// Removes this object Timer seconds after it starts.
		Destroy(gameObject, Timer);
	}

	void Update()
	{
		 
	}
}
