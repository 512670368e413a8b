using UnityEngine;
using System;

/// <summary>
/// Pool of battle and dialog effects. Hands out clones through InstanceManager and gives each one
/// an EffectManagerManaged, which hands it back when its AutoDestroyTime runs out.
/// </summary>
public class EffectManager : MonoSingletonDontDestroyed<EffectManager>
{
	public GameObject GetFromSource(GameObject source)
	{
		if (source == null)
			return null;
		return Manage(MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromSource(source));
	}

	public GameObject GetFromAssetBundle(string path)
	{
		return Manage(MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromAssetBundle(path));
	}

	/// <summary>
	/// Loads the effect from its bundle and passes the clone (null when the asset is missing).
	/// </summary>
	public void GetFromAssetBundleCallback(string path, Action<GameObject> callback)
	{
		StartCoroutine(MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromAssetBundleAsync(path, effect =>
		{
			if (callback != null)
				callback(Manage(effect));
		}));
	}

	public void Return(GameObject effect)
	{
		if (effect == null)
			return;
		MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(effect);
	}

	GameObject Manage(GameObject effect)
	{
		if (effect != null)
			effect.GetOrAddComponent<EffectManagerManaged>().Activate();
		return effect;
	}
}
