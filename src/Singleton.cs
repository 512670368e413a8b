/*
 * Creates one T through new T() on first Instance access; IsInstanceExists checks without creating
 * it.
 */
using UnityEngine;


public class Singleton<T>
	where T : class, new()
{
	private static T instance = null;
	
	public static T Instance
	{
		get
		{
			if(null == instance)
			{
				instance = new T();
			}
			
			return instance;
		}
	}

	public static bool IsInstanceExists
	{
		get { return instance != null; }
	}
}
