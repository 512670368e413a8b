using UnityEngine;

/// <summary>
/// Child lookup, component and layer helpers on GameObject.
/// </summary>
public static class GameObjectExtensions
{
	/// <summary>The first direct child with this name, or null.</summary>
	public static GameObject FindByName(this GameObject go, string name)
	{
		Transform parent = go.transform;
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name) return child.gameObject;
		}
		return null;
	}

	/// <summary>The first object with this name anywhere below go (depth first), or null.</summary>
	public static GameObject FindByNameRecursively(this GameObject go, string name)
	{
		Transform parent = go.transform;
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name) return child.gameObject;

			GameObject found = child.gameObject.FindByNameRecursively(name);
			if (found != null) return found;
		}
		return null;
	}

	public static T GetOrAddComponent<T>(this GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();
		if (component == null)
		{
			component = go.AddComponent<T>();
		}
		return component;
	}

	/// <summary>Destroys go's component of type T, if it has one.</summary>
	public static void RemoveComponent<T>(this GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();
		if (component != null)
		{
			Object.Destroy(component);
		}
	}

	/// <summary>GlobalUtils.SetUISound on go.</summary>
	public static void SetUISound(this GameObject go)
	{
		GlobalUtils.SetUISound(go);
	}

	/// <summary>Puts go and everything below it on the layer.</summary>
	public static void SetLayerRecursively(this GameObject go, int layer)
	{
		go.layer = layer;
		Transform parent = go.transform;
		for (int i = 0; i < parent.childCount; ++i)
		{
			parent.GetChild(i).gameObject.SetLayerRecursively(layer);
		}
	}

	public static void SetLayerRecursively(this GameObject go, string layerName)
	{
		go.SetLayerRecursively(LayerMask.NameToLayer(layerName));
	}
}
