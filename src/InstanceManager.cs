/*
 * Pools clones of prefab GameObjects for reuse. Each source prefab maps to a list of its clones in
 * objectLists, and a clone counts as handed out while it is in activatedObjects. Free clones sit
 * under one inactive container, and handing one out moves it to the root. Callers take clones
 * through the GetFrom methods and give them back with Return. The sceneUnloaded handler takes back
 * clones still tied to an unloaded scene, and Cleanup destroys every free clone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;

public class InstanceManager : MonoSingletonDontDestroyed<InstanceManager> {

	GameObject deactivatedObjectContainer;

	/// <summary>Item Path = AssetBundlePath or *ResourcesPath</summary>
	Dictionary<string, GameObject> sourceLists = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

	/// <summary>Original Item's Clone</summary>
	Dictionary<GameObject, List<GameObject>> objectLists = new Dictionary<GameObject, List<GameObject>>();

	/// <summary>Activated Items</summary>
	HashSet<GameObject> activatedObjects = new HashSet<GameObject>();

	void Awake() {
		deactivatedObjectContainer = new GameObject("Deactivated Objects");
		deactivatedObjectContainer.transform.parent = transform;
		deactivatedObjectContainer.SetActive(false);

		// Release Item To The Pool When the Scene Uninstalled
		SceneManager.sceneUnloaded += OnSceneUnloaded;
	}

	void OnSceneUnloaded(Scene arg0) {
		activatedObjects.RemoveWhere(x => {
			if (x != null && x.scene == arg0) {
				x.transform.SetParent(deactivatedObjectContainer.transform, false);
				return true;
			}
			return false;
		});
	}

	/// <summary>Get Copy From Original Instance</summary>
	public GameObject GetFromSource(GameObject sourceObject) {
		var objectList = GetObjectList(sourceObject);

		// A free clone is reused when the list has one; otherwise a new clone is appended, so
		// lists only grow here and in PreloadFromResources.
		var resultObject = GetActivatableObjectFromList(objectList);
		if (resultObject == null) {
			objectList.Add(resultObject = InstantiateForPool(sourceObject));
		}

		return ActivateObject(resultObject);
	}

	public GameObject GetFromAssetBundle(string path) {
		GameObject sourceObject = null;
		if (sourceLists.TryGetValue(path, out sourceObject) == false) {
			sourceObject = MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAsset<GameObject>(path);
		}
		return sourceObject == null ? null : GetFromSource(sourceObject);
	}

	public System.Collections.IEnumerator GetFromAssetBundleAsync(string path, Action<GameObject> callback) {
		GameObject sourceObject = null;
		if (sourceLists.TryGetValue(path, out sourceObject) == false) {
			yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<GameObject>(path, x => sourceObject = x);
		}

		// With a null callback no clone is taken from the pool at all.
		if (callback != null) callback(sourceObject == null ? null : GetFromSource(sourceObject));
	}

	public GameObject GetFromResources(string path) {
		GameObject sourceObject = null;
		if (sourceLists.TryGetValue("*" + path, out sourceObject) == false) {
			sourceObject = Resources.Load<GameObject>(path);
		}
		return sourceObject == null ? null : GetFromSource(sourceObject);
	}

	public void PreloadFromResources(string path) {
		GameObject sourceObject = null;
		if (sourceLists.TryGetValue("*" + path, out sourceObject) == false) {
			sourceObject = Resources.Load<GameObject>(path);
		}

		if (sourceObject != null) {
			var objectList = GetObjectList(sourceObject);

			var resultObject = GetActivatableObjectFromList(objectList);
			if (resultObject == null) {
				objectList.Add(resultObject = InstantiateForPool(sourceObject));
			}

			// The clone is not added to activatedObjects, so it stays free and the next Get for
			// this path reuses it; if a free clone already existed, only that clone is reparented.
			resultObject.transform.SetParent(deactivatedObjectContainer.transform, false);
		}
	}

	/// <summary>Return Object To the Pool</summary>
	public void Return(GameObject gameObject) {
		// Only clones handed out by this pool are moved; unknown objects and a second Return of
		// the same clone are ignored.
		if (activatedObjects.Remove(gameObject)) {
			gameObject.transform.SetParent(deactivatedObjectContainer.transform, false);
		}
	}

	public void Cleanup() {
		foreach (var pair in objectLists.GCFreeIterator()) {
			var objectList = pair.Value;
			// Walking backwards lets RemoveAt run without skipping entries; handed-out clones
			// survive, and emptied lists stay as keys.
			for (int i = objectList.Count - 1; i >= 0; i--) {
				if (activatedObjects.Contains(objectList[i]) == false) {
					Destroy(objectList[i]);
					objectList.RemoveAt(i);
				}
			}
		}
	}

	GameObject ActivateObject(GameObject gameObject) {
		if (gameObject != null) {
			gameObject.transform.SetParent(null, false);
			activatedObjects.Add(gameObject);
		}
		return gameObject;
	}

	GameObject GetActivatableObjectFromList(List<GameObject> gameObjectList) {
		// Scans from the end, dropping destroyed clones (which compare equal to null) and
		// returning the first one not handed out. For [A handed out, destroyed, B free] it returns
		// B at once; for [A handed out, destroyed] it removes the destroyed entry and returns
		// null, so the caller instantiates.
		for (int i = gameObjectList.Count - 1; i >= 0; i--) {
			if (gameObjectList[i] == null) {
				gameObjectList.RemoveAt(i);
			} else if (activatedObjects.Contains(gameObjectList[i]) == false) {
				return gameObjectList[i];
			}
		}
		return null;
	}

	List<GameObject> GetObjectList(GameObject sourceObject) {
		List<GameObject> result;
		if (objectLists.TryGetValue(sourceObject, out result) == false) {
			objectLists[sourceObject] = result = new List<GameObject>();
		}
		return result;
	}

	GameObject InstantiateForPool(GameObject source) {
		var clone = Instantiate(source);
		return clone;
	}
}
