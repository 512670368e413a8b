using UnityEngine;
using System.Collections;

/// <summary>
/// Shows a see-through loading layer while coroutines run. runningLoadings counts active processes,
/// and the layer object stays active while it is above zero. blockInputs counts only the processes
/// that asked to block input, and BackgroundWidget is shown while that count is above zero. Both
/// counts go up when ProcessInternal starts and down after the wrapped process ends. The layer is
/// created inactive under UIMainRoot on first use.
/// </summary>
public class TransparentLoading : MonoBehaviour
{
	private static int runningLoadings;
	private static int blockInputs;
	
	private static TransparentLoading _instance;

	[SerializeField]
	private UIWidget BackgroundWidget;

	[SerializeField]
	private UILabel StatusTextLabel;
	
	[SerializeField]
	private UILabel StatusTextShadowLabel;
	
	private static TransparentLoading instance {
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
			_instance = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Loading/TransparentLoading").GetComponent<TransparentLoading>();

			_instance.gameObject.SetActive(false);
			_instance.BackgroundWidget.gameObject.SetActive(false);

			MonoStaticUI<UIMainRoot>.Instance.SetChild(UIRootType.Loading, _instance.gameObject);
		}
	}
	
	public static void Process(bool blockInput, IEnumerator process)
	{
		// Unity cannot start a coroutine on an inactive GameObject, so the layer is activated
		// before StartCoroutine.
		if(runningLoadings == 0)
		{
			instance.gameObject.SetActive(true);
		}
		instance.StartCoroutine(instance.ProcessInternal(blockInput, process));
	}
	
	public static IEnumerator ProcessAsync(bool blockInput, IEnumerator process)
	{
		if(runningLoadings == 0)
		{
			instance.gameObject.SetActive(true);
		}
		// The work runs as a coroutine on the layer, and the caller waits on it through the
		// returned Coroutine.
		yield return instance.StartCoroutine(instance.ProcessInternal(blockInput, process));
	}
	
	private IEnumerator ProcessInternal(bool blockInput, IEnumerator process)
	{
		if(runningLoadings++ == 0)
		{
			instance.gameObject.SetActive(true);
		}
		
		if(blockInput)
		{
			if(blockInputs++ == 0)
			{
				instance.BackgroundWidget.gameObject.SetActive(true);
			}
		}
		
		yield return Singleton<GlobalUtils>.Instance.CatchExceptions(process);

		// Also reached if the process throws, so the counters are always lowered.
		if(--runningLoadings == 0)
		{
			instance.gameObject.SetActive(false);					
		}
		
		if(blockInput)
		{
			if(--blockInputs == 0)
			{
				instance.BackgroundWidget.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// The status text is cleared on each show and hide, so text from an earlier loading never
	/// carries over.
	/// </summary>
	private void OnEnable()
	{
		SetStatusTextInternal(string.Empty);
	}

	private void OnDisable()
	{
		SetStatusTextInternal(string.Empty);
	}

	public static void SetStatusText(string text)
	{
		instance.SetStatusTextInternal(text);
	}
	
	private void SetStatusTextInternal(string text)
	{
		// Either label may be unassigned, and each one is skipped when null.
		if(StatusTextLabel != null)
			StatusTextLabel.text = text;

		if(StatusTextShadowLabel != null)
			StatusTextShadowLabel.text = text;
	}
}
