using UnityEngine;

/// <summary>
/// The quest world map scene: one root per chapter ("Chapter1", "Chapter2", ...) and the clouds
/// over the chapters not yet reached (under "CloudRoot", one per chapter: "Cloud1", ...).
/// </summary>
public class WorldMapManager : MonoBehaviour
{
	private GameObject worldMapObject;
	private GameObject cloudRoot;

	/// <summary>
	/// The camera is the quest map's own (QuestMapManager.Camera); chapter titles use it directly.
	/// </summary>
	public void Set(GameObject mapObject, Camera camera)
	{
		worldMapObject = mapObject;
		cloudRoot = worldMapObject.FindByNameRecursively("CloudRoot");
	}

	/// <summary>
	/// Root of a chapter, 0-based (index 0 is chapter 1).
	/// </summary>
	public GameObject GetChapterRoot(int index)
	{
		return worldMapObject.FindByNameRecursively("Chapter" + (index + 1));
	}

	public void SetCloudRoot(bool visible)
	{
		if (cloudRoot != null)
			cloudRoot.SetActive(visible);
	}

	/// <summary>
	/// Clears the clouds of chapters 1 to maxChapter and keeps those beyond.
	/// </summary>
	public void UnLockCloud(int maxChapter)
	{
		if (cloudRoot == null)
			return;

		for (int i = 0; i < cloudRoot.transform.childCount; ++i)
		{
			GameObject cloud = cloudRoot.transform.GetChild(i).gameObject;
			int chapter;
			if (int.TryParse(cloud.name.Replace("Cloud", string.Empty), out chapter))
				cloud.SetActive(chapter > maxChapter);
		}
	}
}
