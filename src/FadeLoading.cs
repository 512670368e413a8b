/*
 * Dims the screen with a fading panel, runs work once the panel is fully opaque, then fades it out
 * again. Process and ProcessAsync raise the shared runningLoadings counter. While that counter is
 * positive, Update moves the panel toward opaque and sets shouldLoading at full alpha, which
 * releases the waiting coroutines. The panel prefab is created under UIMainRoot on first use, so
 * the instance is null until that root exists.
 */
using UnityEngine;
using System;
using System.Collections;

public class FadeLoading : MonoBehaviour
{
	private const float fadeTime = 0.2f;

	private static bool shouldLoading = false;
	private static int runningLoadings = 0;

	private static WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

	private static FadeLoading _instance;

	public UIPanel MainPanel;

	private static FadeLoading instance {
		get
		{
			InitializeInstance();

			return _instance;
		}
	}

	[RuntimeInitializeOnLoadMethod]
	private static void OnRuntimeInitialize()
	{
		InitializeInstance();
	}

	private static void InitializeInstance()
	{
		if(_instance == null && MonoStaticUI<UIMainRoot>.Instance != null)
		{
			_instance = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Loading/FadeLoading").GetComponent<FadeLoading>();

			MonoStaticUI<UIMainRoot>.Instance.SetChild(UIRootType.Loading, _instance.gameObject);
		}
	}

	private void Awake()
	{
		MainPanel.alpha = 0f;
		MainPanel.gameObject.SetActive(false);
	}

	private void Update()
	{
		float alpha = MainPanel.alpha;
		if(0 < runningLoadings)
		{
			// Unscaled time keeps the fade moving when timeScale is 0; with fadeTime 0.2 a full
			// fade takes 0.2 s, about 12 frames at 60 fps.
			alpha += Time.unscaledDeltaTime / FadeLoading.fadeTime;
		}
		else
		{
			alpha -= Time.unscaledDeltaTime / FadeLoading.fadeTime;
		}

		if(alpha >= 1f)
		{
			shouldLoading = true;
		}
		else
		{
			shouldLoading = false;
		}
		
		MainPanel.gameObject.SetActive(0 < alpha);
		MainPanel.alpha = Mathf.Clamp01(alpha);
	}

	public static void Process(IEnumerator process)
	{
		instance.StartCoroutine(instance.ProcessInternal(process));
	}

	public static IEnumerator ProcessAsync(IEnumerator process)
	{
		yield return instance.ProcessInternal(process);
	}

	private IEnumerator ProcessInternal(IEnumerator process)
	{
		// Cleared first so this call waits for a later Update to see full opacity, instead of
		// starting on a flag left true by an earlier run.
		shouldLoading = false;
		runningLoadings++;

		yield return waitForEndOfFrame;

		while(!shouldLoading)
		{
			yield return waitForEndOfFrame;
		}

		yield return Singleton<GlobalUtils>.Instance.CatchExceptions(process);

		// Two end-of-frame waits pass before the counter drops and the fade-out can begin.
		yield return waitForEndOfFrame;
		yield return waitForEndOfFrame;

		runningLoadings--;
	}

	public static void Process(Action action)
	{
		instance.StartCoroutine(instance.ProcessInternal(action));
	}

	private IEnumerator ProcessInternal(Action action)
	{
		runningLoadings++;

		// This path does not clear shouldLoading, so it runs in the first frame the flag is
		// already true.
		while(!shouldLoading)
		{
			yield return null;
		}

		action();

		runningLoadings--;
	}
}
