/*
 * Registers enabled connectors by Key in a static registry; each frame a Tail moves ConnectObject
 * to the first Head in its group, a Next moves it to the member registered after it, and a Head
 * moves nothing. Enable and disable keep membership current, and empty groups are dropped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ObjectConnect : MonoBehaviour 
{
	public enum ConnectorType
	{
		Head,
		Tail,
		Next
	}

	public String Key;
	public ConnectorType Type;
	public GameObject ConnectObject;

	private static Dictionary<String, List<ObjectConnect>> instances = new Dictionary<String, List<ObjectConnect>>();
	
	void OnEnable()
	{
		List<ObjectConnect> connects = null;
		// Key must not change while enabled, or OnDisable removes from the wrong group.
		if( !instances.TryGetValue( Key, out connects ) )
		{
			instances[Key] = connects = new List<ObjectConnect>();
		}
		connects.Add( this );
	}
	
	void OnDisable()
	{
		List<ObjectConnect> connects = null;
		if( instances.TryGetValue( Key, out connects ) )
		{
			connects.Remove(this);
			if(connects.Count <= 0)
			{
				instances.Remove(Key);
			}
		}
	}

	void Update () 
	{
		UpdatePosition();
	}

	void UpdatePosition()
	{
		if(ConnectObject != null)
		{
			List<ObjectConnect> connects = null;
			if( instances.TryGetValue( Key, out connects ) )
			{
				switch(Type)
				{
				case ConnectorType.Tail:
					ObjectConnect connect = connects.FirstOrDefault(x => x.Type == ConnectorType.Head);
					if(connect != null)
					{
						ConnectObject.transform.position = connect.transform.position;
					}
					break;
				case ConnectorType.Next:
				{
					for(int i=0; i<connects.Count; i++)
					{
						// With members [A, B, C], A's ConnectObject goes to B, B's to C and C's to
						// A; a lone member uses its own position.
						int idx = i+1;
						if(idx >= connects.Count)
						{
							idx = 0;
						}
						
						if(connects[i] == this)
						{
							ConnectObject.transform.position = connects[idx].transform.position;
						}
					}
				}
					
					break;
				}
			}
		}
	}
}
