/*
 * Instance returns the cached T, or searches the loaded scene for one. When none exists, it logs a
 * warning and returns null.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance;
	public static T Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(T)) as T;

				if(instance == null)
				{
					Debug.LogWarning("Nothing");
					return null;
				}
			}

			return instance;
		}
	}
}
