/*
 * Caches a scene object of type T statically; destroying this component clears it.
 */
using UnityEngine;

public class EasyFind<T> : MonoBehaviour where T : MonoBehaviour 
{
	public static T instance;

	// Use this for initialization
	void Awake ()
	{
		instance = (T)FindObjectOfType(typeof(T));
	}
	
	void OnDestroy()
	{
		instance = null;
	}
}
