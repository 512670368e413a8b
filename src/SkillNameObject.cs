using UnityEngine;

/// <summary>
/// Name of the skill an actor uses, shown over it for a moment, then back to the pool. Lives under
/// the game screen's float root.
/// </summary>
public class SkillNameObject : MonoBehaviour
{
	const float lifeTime = 1.5f;

	[SerializeField]
	private UILabel nameLabel;

	private Vector3 worldPosition;
	private float time;

	public static SkillNameObject Create(Vector3 position, string skillName)
	{
		GameScreen screen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<GameScreen>();
		GameObject go = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Prefab/SkillName");
		if (screen == null || go == null)
			return null;

		GlobalUtils.SetParentUI(go, screen.FloatRoot);
		SkillNameObject obj = go.GetComponent<SkillNameObject>();
		if (obj != null)
		{
			obj.worldPosition = position;
			obj.time = 0f;
			obj.nameLabel.text = skillName;
			obj.UpdatePosition();
		}
		return obj;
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
	}

	void UpdatePosition()
	{
		if (CameraWork.Top == null)
			return;
		transform.position = GlobalUtils.WorldPositionToUI(worldPosition, CameraWork.Top.LowerCamera, MonoStaticUI<UIMainRoot>.Instance.UICamera);
	}
}
