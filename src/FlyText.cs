using UnityEngine;
using System.Collections;

/// <summary>
/// Text that flies up from a target and fades (stat gains on the character screen, "MASTER" on a
/// mastered equipment), then goes back to the UI pool.
/// </summary>
public class FlyText : MonoBehaviour
{
	public enum Type
	{
		AbilityUp,
		EquipMaster,
	}

	const string prefabPath = "UI/Prefab/FlyText";
	const float lifeTime = 1f;
	const float risePixels = 80f;

	/// <summary>One label per Type, in the order of Type.</summary>
	[SerializeField]
	private UILabel[] labels;

	/// <summary>
	/// Shows text over target, seen through targetCamera, under parent. It starts after delay
	/// seconds, offsetY (world units) above the target.
	/// </summary>
	public static FlyText Create(Type type, GameObject target, string text, Transform parent, Camera targetCamera, float delay, float offsetY)
	{
		GameObject go = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject(prefabPath, parent.gameObject);
		if (go == null)
			return null;

		FlyText flyText = go.GetComponent<FlyText>();
		if (flyText != null)
			flyText.StartCoroutine(flyText.coFly(type, target, text, targetCamera, delay, offsetY));
		return flyText;
	}

	IEnumerator coFly(Type type, GameObject target, string text, Camera targetCamera, float delay, float offsetY)
	{
		UILabel label = null;
		for (int i = 0; i < labels.Length; ++i)
		{
			labels[i].gameObject.SetActive(false);
			if (i == (int)type)
				label = labels[i];
		}

		if (delay > 0f)
			yield return new WaitForSeconds(delay);

		if (label != null)
		{
			label.gameObject.SetActive(true);
			label.text = text;
		}

		Vector3 position = GlobalUtils.WorldPositionToUI(target.transform.position + Vector3.up * offsetY, targetCamera, MonoStaticUI<UIMainRoot>.Instance.UICamera);
		yield return GlobalUtils.ProcessDelta(lifeTime, x =>
		{
			transform.position = position;
			transform.localPosition += new Vector3(0, risePixels * x, 0);
			if (label != null)
				label.alpha = 1f - x;
		});

		MonoSingletonDontDestroyed<UIPool>.Instance.Return(prefabPath, gameObject);
	}
}
