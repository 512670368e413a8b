/*
 * Lazily provides one T, found in the scene or created on a new GameObject; OnDestroy clears the
 * cache so the next access searches again.
 */
using UnityEngine;

public class MonoSingletonDontDestroyed<T> : MonoBehaviour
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
				// Reparenting under the group root, which is DontDestroyOnLoad, carries the
				// instance across scene loads.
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
