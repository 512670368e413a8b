/*
 * Instance is the most recently awakened T, and waking a new one destroys the previous one's
 * GameObject; OnDestroy clears Instance only when this object is current.
 */
using UnityEngine;

public class MonoStaticUI<T> : MonoBehaviour
	where T : MonoBehaviour
{
	private static T singleton;
	public static T Instance
	{
		get
		{
			return singleton;
		}
	}

	protected virtual void Awake()
	{
		// remove first instance
		if (null != singleton)
		{
			Destroy(singleton.gameObject);
			singleton = null;
		}

		// Set singleton
		singleton = gameObject.GetComponent<T>() as T;
	}

	protected virtual void OnDestroy()
	{
		if (singleton == this)
			singleton = null;
	}
}
