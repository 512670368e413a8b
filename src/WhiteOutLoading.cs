/*
 * Fades in a white panel, runs work once the panel is fully opaque, then fades it out. Process and
 * ProcessAsync raise the shared runningLoadings counter. While that counter is positive, Update
 * moves the panel toward opaque and sets shouldLoading at full alpha, which lets the waiting
 * coroutines run their work. When the count returns to zero, the panel fades out and is
 * deactivated at alpha 0.
 */
using UnityEngine;
using System;
using System.Collections;

public class WhiteOutLoading : MonoBehaviour
{
	private const float fadeTime = 0.5f;

	private static bool shouldLoading = false;

	private static int runningLoadings = 0;
	
	private static WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

	private static WhiteOutLoading _instance;

	public UIPanel MainPanel;

	private static WhiteOutLoading instance {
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
			_instance = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Loading/WhiteOutLoading").GetComponent<WhiteOutLoading>();
			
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
			// With fadeTime 0.5 a full fade takes half a second of unscaled time, about 30 frames
			// at 60 fps, even when timeScale is 0.
			alpha += Time.unscaledDeltaTime / WhiteOutLoading.fadeTime;
		}
		else
		{
			alpha -= Time.unscaledDeltaTime / WhiteOutLoading.fadeTime;
		}
		
		// The unclamped alpha is tested, so the flag is set in the frame the fade reaches or
		// passes 1.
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
