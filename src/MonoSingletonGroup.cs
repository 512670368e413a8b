/*
 * Holds one root GameObject, created on first access, marked static and kept across scene loads;
 * DestroyImmediate removes it so the next access builds a fresh one.
 */
using UnityEngine;

public class MonoSingletonGroup
{
	static string m_name
	{
		get { return "_MonoSingletonGroup"; }
	}
	static GameObject m_group;
	public static GameObject gameObject
	{
		get
		{
			if(null != m_group)
				return m_group;
			
			m_group = new GameObject(m_name);
			m_group.isStatic = true;
			GameObject.DontDestroyOnLoad(m_group);
			return m_group;
		}
	}
	public static Transform transform
	{
		get
		{
			return gameObject.transform;
		}

	}

	public static void DestroyImmediate()
	{
		GameObject.DestroyImmediate(m_group);
		m_group = null;
	}
}
