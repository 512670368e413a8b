/*
 * Loading step that reports progress on a ProgressLoading worker while a fixed scene loads in
 * Single mode, which replaces the open scenes; progress jumps from 0.1 to 1 once the load
 * finishes.
 */
using UnityEngine;

public class OpeningScreen : ScreenBase
{
	private void Awake()
	{
	}

	public override void OnEnter()
	{
	}

	public override void OnExit()
	{
	}

	public override System.Collections.IEnumerator OnLoading()
	{
		ProgressLoading.Worker worker = new ProgressLoading.Worker();
		yield return new WaitForEndOfFrame();
		worker.Percent = 0.1f;
		yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadSceneAsync("Scenes/1053_Inside_of_Palace_Demoncastle_Passage/1053_Inside_of_Palace_Demoncastle_Passage.unity", UnityEngine.SceneManagement.LoadSceneMode.Single);
		worker.Percent = 1f;
		worker.Finish();
	}
}
