/*
 * Runs a gacha summon cutscene on an event camera in two phases. Set saves the main camera's
 * culling mask, narrows it, and starts coGachaProcess, which plays the opening sounds and "gacha"
 * animation for two seconds. It then freezes child animations and particles, keeps the circle,
 * background and crystal particles running, cross-fades the player to gacha_idle and calls
 * stopCallback with 1. GachaResume later either unfreezes and continues the clip or, on skip,
 * moves character and background away. Both paths end in coGachaResume, which swaps white-out
 * effects, calls endCallback with 0, then hides the event camera and restores the saved mask.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class GachaProcess : MonoBehaviour
{
	private Animation[] gachaAni;

	public Animation playerAni;

	public Animation cristalAni;

	private ParticleSystem[] particleObject;

	private ParticleSystem[] particleCircleObject;

	private ParticleSystem[] particleBGObject;

	private ParticleSystem[] particleCristalObject;

	public GameObject parCircle;

	public GameObject parBG;

	public GameObject parCristal;

	public ParticleSystem parWhiteOut_Start;

	public ParticleSystem parWhiteOut_Idle;

	public ParticleSystem parWhiteOut_End;

	public Camera EventCamera;

	public GameObject goChar;

	public GameObject goBall;

	/// <summary>
	/// Normalized play position of "gacha" saved at the freeze, so GachaResume can continue the
	/// clip from that point.
	/// </summary>
	private float gachaNormalTime;

	/// <summary>
	/// Start delay plus duration of the opening white-out, in seconds; coGachaResume waits this
	/// minus 2 s.
	/// </summary>
	private float gachaStartEventEndTime;

	private System.Action<int> endCallback;

	private System.Action<int> stopCallback;

	private Coroutine gachaResume;

	/// <summary>
	/// Main camera culling mask saved by Set and restored at the end of coGachaResume.
	/// </summary>
	private int prevCameraMask = 1;

	private System.Collections.IEnumerator coGachaProcess()
	{
		EventCamera.gameObject.SetActive(true);
		parWhiteOut_Start.gameObject.SetActive(true);
		parWhiteOut_Idle.gameObject.SetActive(false);
		parWhiteOut_End.gameObject.SetActive(false);
		// Components are gathered here so GachaResume unfreezes the same set; GachaResume expects
		// this coroutine to have reached its freeze.
		gachaAni = base.gameObject.GetComponentsInChildren<Animation>();
		particleObject = base.gameObject.GetComponentsInChildren<ParticleSystem>();
		playerAni.Play("gacha");
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_001", 0f);
		yield return new WaitForSeconds(1f);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_003", 0f);
		yield return new WaitForSeconds(1f);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_007", 0f);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_010", 0f);
		gachaNormalTime = playerAni["gacha"].normalizedTime;
		// Every particle system under this object is stopped first, then the circle, background
		// and crystal groups are set back to speed 1 so only they keep moving during the pause.
		for (int i = 0; i < particleObject.Length; i++)
		{
			ParticleSystem.MainModule mainModule = particleObject[i].main;
			mainModule.simulationSpeed = 0f;
		}
		particleCircleObject = parCircle.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < particleCircleObject.Length; i++)
		{
			ParticleSystem.MainModule mainModule2 = particleCircleObject[i].main;
			mainModule2.simulationSpeed = 1f;
		}
		particleBGObject = parBG.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < particleBGObject.Length; i++)
		{
			ParticleSystem.MainModule mainModule3 = particleBGObject[i].main;
			mainModule3.simulationSpeed = 1f;
		}
		particleCristalObject = parCristal.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < particleCristalObject.Length; i++)
		{
			ParticleSystem.MainModule mainModule4 = particleCristalObject[i].main;
			mainModule4.simulationSpeed = 1f;
		}
		gachaStartEventEndTime = 0f;
		// All child animation states stop here; the player's gacha_idle is then set to normal
		// speed and cross-faded in.
		for (int i = 0; i < gachaAni.Length; i++)
		{
			foreach (AnimationState state in gachaAni[i])
			{
				state.speed = 0f;
			}
		}
		// For a start delay of 1 s and a duration of 5 s this is 6 s, giving a 4 s wait in
		// coGachaResume.
		gachaStartEventEndTime = parWhiteOut_Start.main.startDelayMultiplier + parWhiteOut_Start.main.duration;
		playerAni["gacha_idle"].speed = 1f;
		playerAni.CrossFade("gacha_idle");
		if (stopCallback != null)
		{
			stopCallback(1);
		}
	}

	public void Set(System.Action<int> cbStop, System.Action<int> cbEnd)
	{
		gachaResume = null;
		stopCallback = cbStop;
		endCallback = cbEnd;
		prevCameraMask = WorldMapCameraProcess.Instance.MainCamera.cullingMask;
		// Limits the main camera to the Default and TOUCH_EFFECT layers for the cutscene.
		WorldMapCameraProcess.Instance.SetCameraCullMask((1 << UnityEngine.LayerMask.NameToLayer("Default")) | (1 << UnityEngine.LayerMask.NameToLayer("TOUCH_EFFECT")));
		base.StartCoroutine(coGachaProcess());
	}

	public void GachaResume(bool skip = false)
	{
		// One above the UI camera's depth so the event camera draws over the UI.
		EventCamera.depth = MonoStaticUI<UIMainRoot>.Instance.UICamera.depth + 1f;
		MonoSingletonDontDestroyed<SoundManager>.Instance.Stop("battle_se_effect_010");
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_013", 0f);
		if (skip)
		{
			// Skip moves character and background 10000 units up rather than deactivating them and
			// jumps to the end phase; only this path stops an earlier resume coroutine.
			goChar.transform.localPosition = new Vector3(0f, 10000f, 0f);
			parBG.transform.localPosition = new Vector3(0f, 10000f, 0f);
			goBall.SetActive(false);
			if (gachaResume != null)
			{
				StopCoroutine(gachaResume);
			}
			gachaResume = StartCoroutine(coGachaResume(skip));
		}
		else
		{
			for (int i = 0; i < gachaAni.Length; i++)
			{
				foreach (AnimationState state in gachaAni[i])
				{
					state.speed = 1f;
				}
			}
			for (int j = 0; j < particleObject.Length; j++)
			{
				ParticleSystem.MainModule mainModule = particleObject[j].main;
				mainModule.simulationSpeed = 1f;
			}
			// Restores the position saved at the freeze before playing, so the clip continues
			// rather than restarts.
			playerAni["gacha"].normalizedTime = gachaNormalTime;
			playerAni.Play("gacha");
			gachaResume = StartCoroutine(coGachaResume());
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_009", 2f);
		}
	}

	private System.Collections.IEnumerator coGachaResume(bool skip = false)
	{
		if (!skip)
		{
			// Waits until 2 s before the opening white-out ends; with skip the end phase starts at
			// once.
			yield return new WaitForSeconds(gachaStartEventEndTime - 2f);
		}
		parWhiteOut_Start.gameObject.SetActive(false);
		parWhiteOut_Idle.gameObject.SetActive(true);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_007", 0f);
		parBG.SetActive(false);
		parCristal.SetActive(false);
		// endCallback runs two seconds before the event camera is hidden and the culling mask
		// restored.
		if (endCallback != null)
		{
			endCallback(0);
		}
		yield return new WaitForSeconds(2f);
		EventCamera.gameObject.SetActive(false);
		WorldMapCameraProcess.Instance.SetCameraCullMask(prevCameraMask);
	}

	public void EndWhiteOut(bool value)
	{
		// true shows the end white-out and hides the idle one, false the reverse; bloom on the
		// event camera is turned off either way.
		parWhiteOut_Idle.gameObject.SetActive(!value);
		parWhiteOut_End.gameObject.SetActive(value);
		EventCamera.GetComponent<BloomOptimized>().enabled = false;
	}
}
