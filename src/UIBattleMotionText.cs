/*
 * Plays a short pop-in and squash-out animation on a battle text, then deactivates itself.
 * Enabling resets progress, draws the first frame and shows the effect. Update advances progress
 * over `time` seconds and passes it to UpdateAnimation, which scales two objects and fades the
 * widgets in three phases. At 1 it hides the effect and itself, so enabling it again replays the
 * animation.
 */
using UnityEngine;

public class UIBattleMotionText : MonoBehaviour
{
	/// <summary>
	/// Inverse scales the second object opposite to the first; NormalOnlyDestroy keeps it at 1
	/// while popping in and makes it follow the first object on exit.
	/// </summary>
	enum AnotherScale
	{
		Inverse,
		NormalOnlyDestroy
	}

	[SerializeField] private GameObject effectObject;
	[SerializeField] private GameObject normalScaleObject;
	[SerializeField] private GameObject anotherScaleObject;
	[SerializeField] private AnotherScale anotherScaleType;
	[SerializeField] private UIWidget[] alphaWidgets;

	float delta;

	[SerializeField] private float time = 0.8f;

	void OnEnable()
	{
		delta = 0;
		UpdateAnimation(delta);

		if(effectObject != null) effectObject.SetActive(true);
	}

	void Update()
	{
		// Uses scaled time, so the animation follows Time.timeScale.
		delta += Time.deltaTime / time;

		if (delta >= 1f)
		{
			if(effectObject != null) effectObject.SetActive(false);

			gameObject.SetActive(false);
		}
		else
		{
			UpdateAnimation(delta);
		}
	}

	void UpdateAnimation(float value)
	{
		if (value < 0.15f)
		{
			// In the first 15% the offset eases from 0.5 to 0: at value 0 the normal object is 1.5
			// and alpha 0; at 0.15 it is 1 and alpha 1.
			var scale = (1 - Ease.OutQuad(Mathf.InverseLerp(0, 0.15f, value))) * 0.5f;

			SetNormalObjectScale(1 + scale, 1 + scale);

			if(anotherScaleType == AnotherScale.NormalOnlyDestroy)
			{
				SetAnotherObjectScale(1, 1);
			}
			else
			{
				SetAnotherObjectScale(1 - scale, 1 - scale);
			}

			SetAlpha(Mathf.InverseLerp(0, 0.15f, value));   
		}
		else if (value >= 0.85f)
		{
			var scale = Mathf.InverseLerp(0.85f, 1f, value);

			// In the last 15% the object widens while flattening; at 0.925, scale 0.5 gives (2,
			// 0.5), and alpha falls from 1 to 0.
			SetNormalObjectScale(1 + (scale * 2f), 1 - scale);

			if (anotherScaleType == AnotherScale.NormalOnlyDestroy)
			{
				SetAnotherObjectScale(1 + (scale * 2f), 1 - scale);
			}
			else
			{
				SetAnotherObjectScale(1 - scale, 1 + scale);
			}

			SetAlpha(Mathf.InverseLerp(1, 0.85f, value));
		}
		else
		{
			SetNormalObjectScale(1, 1);
			SetAnotherObjectScale(1, 1);
			SetAlpha(1);
		}
	}

	void SetNormalObjectScale(float scaleX, float scaleY)
	{
		if(normalScaleObject != null)
		{
			normalScaleObject.transform.localScale = new Vector3(scaleX, scaleY, 1);
		}
	}

	void SetAnotherObjectScale(float scaleX, float scaleY)
	{
		if (anotherScaleObject != null)
		{
			anotherScaleObject.transform.localScale = new Vector3(scaleX, scaleY, 1);
		}
	}

	void SetAlpha(float alpha)
	{
		for(var i = 0; i < alphaWidgets.Length; i++)
		{
			alphaWidgets[i].alpha = alpha;
		}	
	}
}
