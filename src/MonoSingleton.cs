/*
 * Instance lazily returns one T, found in the scene or created on a new GameObject, and parents it
 * under the shared group object; OnDestroy clears the cache so the next access looks again.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour
	where T : MonoBehaviour
{
	private static T singleton;

	public static T Instance
	{
		get
		{
			if(null == singleton)
			{
				singleton = FindObjectOfType(typeof(T)) as T;
				if( null != singleton)
					singleton.transform.parent = MonoSingletonGroup.transform;
			}

			if(null == singleton)
			{
				GameObject obj = new GameObject(typeof(T).ToString());
				singleton = obj.AddComponent(typeof(T)) as T;
				singleton.transform.parent = MonoSingletonGroup.transform;
			}
			
			return singleton;
		}
	}

	public static bool IsInstanceExists
	{
		get { return singleton != null; }
	}

	public virtual void OnDestroy()
	{
		singleton = null;
	}
}
