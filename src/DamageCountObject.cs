using UnityEngine;

/// <summary>
/// Damage or heal number that pops up over a battle actor, rises and fades, then goes back to the
/// pool. Lives under the game screen's float root, so hiding the battle interface returns it.
/// </summary>
public class DamageCountObject : MonoBehaviour
{
	public enum Type
	{
		Normal,
		Critical,
		Miss,
		Heal,
		EnemyNormal,
		EnemyCritical,
		EnemyMiss,
	}

	const float lifeTime = 1f;
	const float risePixels = 60f;

	/// <summary>One label per Type, in the order of Type; only the one of the shown type is active.</summary>
	[SerializeField]
	private UILabel[] labels;

	private Vector3 worldPosition;
	private float time;
	private UILabel label;

	public static DamageCountObject Create(Vector3 position, Type type, int value = 0)
	{
		GameScreen screen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<GameScreen>();
		GameObject go = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Prefab/DamageCount");
		if (screen == null || go == null)
			return null;

		GlobalUtils.SetParentUI(go, screen.FloatRoot);
		DamageCountObject obj = go.GetComponent<DamageCountObject>();
		if (obj != null)
			obj.Set(position, type, value);
		return obj;
	}

	void Set(Vector3 position, Type type, int value)
	{
		worldPosition = position;
		time = 0f;

		for (int i = 0; i < labels.Length; ++i)
			labels[i].gameObject.SetActive(i == (int)type);
		label = labels[(int)type];

		switch (type)
		{
			case Type.Miss:
			case Type.EnemyMiss:
				label.text = "MISS";
				break;
			case Type.Heal:
				label.text = SB.Str("+", value);
				break;
			default:
				label.text = SB.Str(value);
				break;
		}
		label.alpha = 1f;
		UpdatePosition();
	}

	void LateUpdate()
	{
		time += Time.deltaTime;
		if (time >= lifeTime)
		{
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(gameObject);
			return;
		}

		UpdatePosition();
		if (label != null)
			label.alpha = 1f - time / lifeTime;
	}

	void UpdatePosition()
	{
		if (CameraWork.Top == null)
			return;
		transform.position = GlobalUtils.WorldPositionToUI(worldPosition, CameraWork.Top.LowerCamera, MonoStaticUI<UIMainRoot>.Instance.UICamera);
		transform.localPosition += new Vector3(0, risePixels * time / lifeTime, 0);
	}
}
