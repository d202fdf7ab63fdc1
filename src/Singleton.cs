using UnityEngine;

/// <summary>
/// Keeps one instance per type: Get finds it on first use, and Awake destroys the game objects of
/// duplicates.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	private static T _instance;
	
	public static T Get
	{
	    get
	    {
	        if (_instance == null) _instance = GameObject.FindObjectOfType<T>();
	        return _instance;
	    }
	}
	
	public virtual void Awake()
	{
		if (_instance == null) _instance = this as T;
		else Destroy(gameObject);
	}
}
