/*
 * Reuses UI objects through one queue per resource path. GetGameObject takes a queued instance or
 * instantiates a new one that persists across scene loads. It then reparents and activates the
 * object and forces NGUI rects to refresh their layout. Return deactivates an object and parks it
 * under the pool object for later reuse, or destroys it when asked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIPool : MonoSingletonDontDestroyed<UIPool>
{
	Dictionary< string, Queue<GameObject> > m_pool = new Dictionary< string, Queue<GameObject> >();
	
	void Start()
	{
		// Moves the pool object off to the side, so objects parked under it sit away from the
		// visible UI.
		transform.localPosition = new Vector3(1500f, 0, 0);
	}

	public GameObject GetGameObject( string path, Transform parent )
    {
        GameObject		obj;
        {
            obj = null;
			Queue<GameObject> objList = null;
			if (m_pool.TryGetValue(path, out objList))
            {
                // A queue can exist but be empty after earlier gets, so this falls through to
                // instantiation.
                if (0 < objList.Count)
				{
					obj = objList.Dequeue();
				}
			}

			if (null == obj)
			{
				obj				= GameObject.Instantiate(Resources.Load(path)) as GameObject;
				DontDestroyOnLoad(obj);
			}
		}

		// default setting
		GlobalUtils.SetParent(obj.transform, parent);
		
		if(obj.activeSelf == false)
		{
			obj.SetActive(true);
		}

		// UIRect 상속을 받는 구성요소 강제 갱신 
		UIRect[] rects = obj.GetComponents<UIRect>();
		if(rects != null)
		{
			for(int i=0; i<rects.Length; i++)
			{
				rects[i].Invalidate(false);
			}
		}
		
		// Objects that were reused or reparented may hold layout from their old parent, so every
		// rect on them is refreshed.
		rects = obj.GetComponentsInChildren<UIRect>();
		if(rects != null)
		{
			for(int i=0; i<rects.Length; i++)
			{
				rects[i].Invalidate(false);
			}
		}

		return obj;
	}
	
	public GameObject GetGameObject( string path, GameObject parent )
	{
		return GetGameObject( path, parent.transform );
	}
	
	public void Return( string path, GameObject go, bool bDestroy = false )
	{
		if( null == go )
		{
			return ;
		}
		
		if (false == bDestroy)
		{
			Queue<GameObject> objList = null;
			// A path's queue is created on its first return, so paths that are never returned
			// never get a queue.
			if (false == m_pool.TryGetValue(path, out objList))
			{
				objList = new Queue<GameObject>();
				m_pool.Add(path, objList);
			}
			
			if ( true == go.activeSelf)
			{
				go.SetActive(false);
			}
			// Parked objects stay inactive under the pool until a get reparents them.
			GlobalUtils.SetParent(go, gameObject);

			objList.Enqueue(go);
		}
		else
		{
			GameObject.Destroy(go);
		}

	}

    public void UnloadUnused()
    {
    }
}
