using UnityEngine;

/// <summary>
/// Name of a buff or debuff that pops up over a battle actor when it is applied, then goes back to
/// the pool. Lives under the game screen's float root.
/// </summary>
public class BuffNameObject : MonoBehaviour
{
	const float lifeTime = 1f;
	const float risePixels = 40f;

	/// <summary>The atlas holds one name image per BuffType, named after it.</summary>
	[SerializeField]
	private UISprite nameSprite;

	private Vector3 worldPosition;
	private float time;

	public static BuffNameObject Create(Vector3 position, BattleActor.BuffType type)
	{
		GameScreen screen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<GameScreen>();
		GameObject go = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Prefab/BuffName");
		if (screen == null || go == null)
			return null;

		GlobalUtils.SetParentUI(go, screen.FloatRoot);
		BuffNameObject obj = go.GetComponent<BuffNameObject>();
		if (obj != null)
		{
			obj.worldPosition = position;
			obj.time = 0f;
			obj.nameSprite.spriteName = type.ToString();
			obj.nameSprite.alpha = 1f;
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
		nameSprite.alpha = 1f - time / lifeTime;
	}

	void UpdatePosition()
	{
		if (CameraWork.Top == null)
			return;
		transform.position = GlobalUtils.WorldPositionToUI(worldPosition, CameraWork.Top.LowerCamera, MonoStaticUI<UIMainRoot>.Instance.UICamera);
		transform.localPosition += new Vector3(0, risePixels * time / lifeTime, 0);
	}
}
