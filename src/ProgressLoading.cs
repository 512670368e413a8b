/*
 * Shows a full-screen loading panel with a progress bar while coroutines or actions run. The panel
 * fades in like the other loading overlays, and work starts only once shouldLoading is set at full
 * opacity. Progress comes from a shared list of Worker objects: the bar shows their average
 * Percent, mapped through beginProgress. When a worker joins or leaves, RecalculateProgress
 * rebases beginProgress so the bar does not jump back. The first loading to start resets the bar
 * to 0, and the last to finish sets it to 1.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ProgressLoading : MonoBehaviour
{
	private const float fadeTime = 0.2f;

	private static List<Worker> workers = new List<Worker>();
	
	private static bool shouldLoading = false;
	private static int runningLoadings = 0;

	/// <summary>
	/// The offset of the bar: it shows Lerp(beginProgress, 1, average worker percent).
	/// </summary>
	private float beginProgress;

	private static WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
	
	private static ProgressLoading _instance;

	[SerializeField]
	private UIPanel mainPanel;
	[SerializeField]
	private UISlider progressSlider;
	[SerializeField]
	private UISprite progressEffectSprite;
	[SerializeField]
	private UILabel progressLabel;
	[SerializeField]
	private UILabel progressDescLabel;
	
	private static ProgressLoading instance {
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
			_instance = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Loading/ProgressLoading").GetComponent<ProgressLoading>();
			
			MonoStaticUI<UIMainRoot>.Instance.SetChild(UIRootType.Loading, _instance.gameObject);
		}
	}
	
	private void Awake()
	{
		mainPanel.alpha = 0f;
		mainPanel.gameObject.SetActive(false);
	}
	
	private void Update()
	{
		float alpha = mainPanel.alpha;

		if(0 < runningLoadings)
		{
			alpha += Time.unscaledDeltaTime / ProgressLoading.fadeTime;
			// Progress is pushed only while a loading is running and the panel is opaque, and it
			// is read from the workers every frame.
			if(alpha >= 1f)
			{
				shouldLoading = true;

				SetProgress(GetWorkersProgress());
			}
		}
		else
		{
			alpha -= Time.unscaledDeltaTime / ProgressLoading.fadeTime;
			// Unlike the other fade overlays, the flag drops here as soon as no loading runs, not
			// when alpha falls below 1.
			shouldLoading = false;
		}
		
		mainPanel.gameObject.SetActive(0 < alpha);
		mainPanel.alpha = Mathf.Clamp01(alpha);
	}
	
	/// <summary>
	/// Called after the worker list has changed, so GetWorkersProgress already returns the new
	/// average p. Solving current = Lerp(b, 1, p) gives b = (current − p)/(1 − p). For example,
	/// with the bar at 0.5, a worker at 0.5 and a new worker at 0, p = 0.25 and b = 1/3, and
	/// Lerp(1/3, 1, 0.25) = 0.5, so the bar stays put. When p = 1 the formula would divide by zero,
	/// so b is set to 1.
	/// </summary>
	private void RecalculateProgress()
	{
		var current = instance.progressSlider.value;
		var oldWorkersProgress = GetWorkersProgress();

		if(oldWorkersProgress == 1f)
		{
			beginProgress = 1f;
		}
		else
		{
			beginProgress =  (current - oldWorkersProgress) / (1f - oldWorkersProgress);
		}
		
		SetProgress(GetWorkersProgress());
	}

	/// <summary>
	/// Constructing a worker registers it in the shared list and rebases the bar. Callers raise
	/// Percent from 0 to 1 and then call Finish.
	/// </summary>
	public class Worker
	{
		public float Percent;

		public Worker()
		{
			workers.Add(this);

			instance.RecalculateProgress();
		}

		public void Finish()
		{
			Percent = 1f;
			
			// The bar is shown with this worker at 1 before the worker is removed, so the bar
			// moves forward first. The rebase that follows keeps the bar at that value.
			instance.SetProgress(instance.GetWorkersProgress());

			if(workers.Remove(this))
			{
				instance.RecalculateProgress();
			}
		}
	}

	private float GetWorkersProgress()
	{
		// An empty list counts as 0 progress.
		return 1 <= workers.Count ? workers.Select(x => x.Percent).Average() : 0f;
	}
	
	private void SetProgress(float value)
	{
		float t = Mathf.Lerp(beginProgress, 1f, value);
		progressSlider.value = t;
		
		// For example, t = 0.5 gives "50.00%".
		progressLabel.text = (t*100).ToString("F2") + "%";
		progressEffectSprite.fillAmount = t;
		
		progressDescLabel.text = SystemString.Get("label_loading_load_data");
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
		shouldLoading = false;
		// Only the first of several overlapping loadings resets the bar to 0.
		if(runningLoadings++ == 0)
		{
			instance.beginProgress = 0f;
			instance.SetProgress(0f);
		}

		yield return waitForEndOfFrame;

		while(!shouldLoading)
		{
			yield return waitForEndOfFrame;
		}

		yield return Singleton<GlobalUtils>.Instance.CatchExceptions(process);

		yield return waitForEndOfFrame;
		yield return waitForEndOfFrame;

		// Only the last loading to finish sets the bar to full.
		if(--runningLoadings == 0)
		{
			instance.beginProgress = 0f;
			instance.SetProgress(1f);
		}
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
	
	public static void SetDownloadStatusText(string text)
	{
		instance.SetStatusDownloadTextInternal(text);
	}
	
	private void SetStatusDownloadTextInternal(string text)
	{
		progressDescLabel.text = string.Format(SystemString.Get("label_loading_download_data"), text);
	}
}
