using UnityEngine;

/// <summary>
/// Base of the popups over a battle actor (damage numbers, buff and skill names). CreateFloat
/// takes one from the pool and puts it under the game screen's float root; it then stays over
/// its world position, rising risePixels over lifeTime seconds, and goes back to the pool.
/// </summary>
public class BattleFloatObject : MonoBehaviour
{
	private Vector3 worldPosition;
	private float lifeTime;
	private float risePixels;
	private float time;

	protected static T CreateFloat<T>(string path, Vector3 position, float lifeTime, float risePixels) where T : BattleFloatObject
	{
		GameScreen screen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<GameScreen>();
		GameObject go = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources(path);
		if (screen == null || go == null)
			return null;

		GlobalUtils.SetParentUI(go, screen.FloatRoot);
		T obj = go.GetComponent<T>();
		if (obj != null)
		{
			obj.worldPosition = position;
			obj.lifeTime = lifeTime;
			obj.risePixels = risePixels;
			obj.time = 0f;
			obj.UpdatePosition();
		}
		return obj;
	}

	/// <summary>Called each frame with the alpha, from 1 down to 0 over lifeTime.</summary>
	protected virtual void SetAlpha(float alpha)
	{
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
		SetAlpha(1f - time / lifeTime);
	}

	void UpdatePosition()
	{
		if (CameraWork.Top == null)
			return;
		transform.position = GlobalUtils.WorldPositionToUI(worldPosition, CameraWork.Top.LowerCamera, MonoStaticUI<UIMainRoot>.Instance.UICamera);
		transform.localPosition += new Vector3(0, risePixels * time / lifeTime, 0);
	}
}
