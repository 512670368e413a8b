using UnityEngine;

/// <summary>
/// Icon over a home-map character: its state icon (fealty, request, adv), a speech box for the
/// fealty-up line, the tutorial "talk" mark and a debug label. Follows the actor on screen.
/// </summary>
public class WorldFloatingIcon : MonoBehaviour
{
	/// <summary>One icon per WorldActorIcon, in the order of the enum (none has none: null).</summary>
	public GameObject[] goStateIcon;
	public GameObject goTextBox;
	public UILabel labelTextBox;
	public GameObject goFealtyUp;
	public UILabel labelFealtyUp;
	public UILabel labelDebug;
	public GameObject goTutorialTalk;
	public UIButton btnIcon;

	private WorldActor actor;
	private WorldActorIcon state = WorldActorIcon.none;
	private bool iconVisible = true;

	public WorldActorIcon State
	{
		get { return state; }
	}

	void Awake()
	{
		if (btnIcon != null)
			btnIcon.SetEventOnClick(EventIcon);
	}

	public void SetActor(WorldActor worldActor)
	{
		actor = worldActor;
		SetState(actor.WorldCharData.iconState);
		SetTextBox(false, string.Empty);
		SetFealtyUp(false, string.Empty);
		SetDebugText(string.Empty);
		UpdatePosition();
	}

	public void SetState(WorldActorIcon iconState)
	{
		state = iconState;
		if (actor != null)
			actor.WorldCharData.iconState = iconState;
		RefreshIcon();
	}

	public void VisibleIcon(bool visible)
	{
		iconVisible = visible;
		RefreshIcon();
	}

	/// <summary>The character's speech box.</summary>
	public void SetTextBox(bool visible, string text)
	{
		if (goTextBox != null)
			goTextBox.SetActive(visible);
		if (labelTextBox != null)
			labelTextBox.text = text;
	}

	/// <summary>The fealty-up line shown while the character is inspected.</summary>
	public void SetFealtyUp(bool visible, string text)
	{
		if (goFealtyUp != null)
			goFealtyUp.SetActive(visible);
		if (labelFealtyUp != null)
			labelFealtyUp.text = text;
	}

	public void SetDebugText(string text)
	{
		if (labelDebug != null)
			labelDebug.text = text;
	}

	void RefreshIcon()
	{
		for (int i = 0; i < goStateIcon.Length; ++i)
		{
			if (goStateIcon[i] != null)
				goStateIcon[i].SetActive(iconVisible && i == (int)state);
		}
	}

	void EventIcon(GameObject go)
	{
		if (actor != null)
			actor.OnActorPressed();
	}

	void LateUpdate()
	{
		UpdatePosition();
	}

	void UpdatePosition()
	{
		if (actor == null || WorldMapCameraProcess.Instance == null)
			return;

		transform.position = GlobalUtils.WorldPositionToUI(actor.transform.position, WorldMapCameraProcess.Instance.MainCamera, MonoStaticUI<UIMainRoot>.Instance.UICamera);
		// Above the character's head.
		transform.localPosition += new Vector3(0, 120, 0);
	}
}
