/*
 * Runs the bulk inspection gesture on the world map. A press not over UI starts a check that polls
 * every 0.01 s. If the touch is held 0.5 s without release or a second finger, the camera pinches
 * out to its maximum and play starts with a cursor. While playing, targets report through
 * OnTargeting, which stores each type and id pair once. Releasing the touch or a popup opening
 * calls setRelease, which sends comma-separated unit and facility id lists to the server, hides
 * the cursor, signals the end through the Initialize callback and eases the zoom back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using UniRx;

/*
	획득형 오브젝트 시찰
*/

public class InspectionControll : MonoBehaviour
{
	/// <summary>
	/// Lazy instance: the first access instantiates the prefab from Resources, and that copy's
	/// Awake also assigns s_this.
	/// </summary>
	static private InspectionControll	s_this	= null;
	public static InspectionControll	Instance	{
	get	{
		if (null == s_this) {
			GameObject	go		= Instantiate(Resources.Load("UI/Etc/InspectionControll")) as GameObject;
			s_this		= go.GetComponent<InspectionControll>();
		}
		return	s_this;
	}}

	/// <summary>
	/// Supplies the manual width and height used to turn the pointer position into cursor
	/// coordinates; looked up by the object name UI Root in Awake, and stays null if none exists.
	/// </summary>
	private UIRoot					m_UiRoot;
	/// <summary>
	/// Holds either the press check or the zoom-back coroutine; while it is set, OnPreEvent starts
	/// nothing new.
	/// </summary>
	private Coroutine				m_Coroutine			= null;
	private Coroutine				m_CameraPinchingCoroutine = null;
	/// <summary>
	/// True from the end of the pinch-out until setRelease ends play; when facility ids are sent,
	/// it stays true until their server response arrives.
	/// </summary>
	private bool					m_bIsPlay			= false;
	[HideInInspector]public bool	IsEnabled			= false;
	public bool						IsPlaying			{ get { return m_bIsPlay; } }
	/// <summary>
	/// Targets collected in the current gesture; cleared when a new press check starts and when the
	/// object is disabled.
	/// </summary>
	[SerializeField]private List<InspectionData> m_listTarget = new List<InspectionData>();

	private GameObject		InspectCursor;

	private Action<int>		cbInspection;

	/// <summary>
	/// isPinching marks that the camera was zoomed out and must return; fPrevPinchi keeps the zoom
	/// rate from before the pinch-out.
	/// </summary>
	private bool					isPinching			= false;
	private float					fPrevPinchi;
	/// <summary>
	/// Pointer offset used when placing the cursor; reset to (-20, 50) on every enable.
	/// </summary>
	private Vector2 				m_v2CursorMove = Vector2.zero;

	private void Awake()
	{
		s_this	= this;
		GameObject	root	= GameObject.Find("UI Root");
		if (root != null) {
			m_UiRoot	= root.GetComponent<UIRoot>();
		}
	}

	private void	OnEnable()
	{
		// Subscribed here and removed in OnDisable, so the handlers run only while the object is
		// active.
		MonoSingletonDontDestroyed<InputManager>.Instance.OnPreEvent	+= OnPreEvent;
		MonoSingletonDontDestroyed<InputManager>.Instance.OnPanning		+= OnPanning;

		m_v2CursorMove = new Vector2 (-20, 50);

		m_bIsPlay	= false;
	}

	private void	OnDisable()
	{
		if(null != m_CameraPinchingCoroutine)
		{
			StopCoroutine(m_CameraPinchingCoroutine);
			m_CameraPinchingCoroutine = null;
		}

		MonoSingletonDontDestroyed<InputManager>.Instance.OnPreEvent	-= OnPreEvent;
		MonoSingletonDontDestroyed<InputManager>.Instance.OnPanning		-= OnPanning;

		// Clearing before setRelease means disabling sends no server request and only hides the
		// cursor and restores state.
		m_listTarget.Clear();
		setRelease();
	}

	private void	Update()
	{
		if (IsEnabled == false) {
			return;
		}

		if (m_bIsPlay == false) {
			return;
		}

		// Releasing touch 0 ends the gesture, and so does any popup opening.
		if(MonoSingletonDontDestroyed<InputManager>.Instance.IsReleased(0))
		{
			setPlay();
			setRelease();
		}
		else if( MonoSingletonDontDestroyed<UIPopupManager>.Instance.PopupCount > 0)
		{
			setRelease();
		}

		InspectCursor.transform.localPosition	= GlobalUtils.MouseToUI(m_UiRoot.manualWidth, m_UiRoot.manualHeight, m_v2CursorMove);
	}

	public void Initialize(Action<int> cb)
	{
		// The cursor effect is created once under the touch-effect root; later calls only hide it
		// and replace the callback.
		if(InspectCursor == null)
		{
			InspectCursor = Instantiate(Resources.Load("Common/Prefab/UI_touch_effect_00")) as GameObject;
			InspectCursor.SetLayerRecursively("TOUCH_EFFECT");
			InspectCursor.transform.parent = MonoStaticUI<UIMainRoot>.Instance.goTouchEffect.transform;
			InspectCursor.transform.localPosition = Vector3.zero;
			InspectCursor.transform.localScale = Vector3.one;
		}

		InspectCursor.SetActive(false);

		cbInspection = cb;
	}

	public void	OnTargeting(InspectionData _data)
	{
		if(IsEnabled == false)
		{
			return;
		}

		switch(_data.type)
		{
			case InspectionType.facility:
				{
					// Facility targets play the sound of the product found in the facility table
					// for this id.
					master_facilityRow	facilityData	= Singleton<TableManager>.Instance.facilityList.GetRow(_data.id);
					if (facilityData != null) {
						FacilityProcess.PlayProductionSound(facilityData.target_product);
					}
				}
				break;

			case InspectionType.unit:
				{
					MyPageScreen	myPage	= MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();
					if (myPage != null) {
						UnitData	unitData	= MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(_data.id);
						Debug.Log(_data.id);
						if (unitData != null)
						{
							Debug.Log(unitData.Base.id);
							myPage.sideInspectionUI.AddSlot(unitData);
							// A unit already at maximum fealty is still added to the side list,
							// but it returns before the sound and registration, so no fealty
							// request is sent for it.
							if (unitData.Data.fealty >= CharacterDataProcess.MaxFealty) {
								return;
							}
						}
					}
					MonoSingletonDontDestroyed<SoundManager>.Instance.Play("loyality_up", 0);
				}
				break;
		}
		// Duplicates are matched by type and id: unit ids and facility ids are different numbers.
		InspectionData	prevData	= m_listTarget.Find(x => x.type == _data.type && x.id == _data.id);
		if (prevData != null) {
			return;
		}
		Debug.Log("입력 : " + _data.type + "," + _data.id);

		m_listTarget.Add(_data);
	}

	private void	setPlay()
	{
		if (m_listTarget.Count == 0) {
			return;
		}

	}

	public void setRelease()
	{
		if(m_Coroutine != null)
			StopCoroutine(m_Coroutine);

		m_Coroutine	= null;

		if (m_listTarget.Count > 0) {
			// One list per type, e.g. targets unit 3, facility 7, unit 5 give "3,5" and "7".
			StringBuilder	unitIds	= new StringBuilder();
			StringBuilder	facilityIds	= new StringBuilder();
			for (int i = 0;i < m_listTarget.Count;++i) {
				switch(m_listTarget[i].type)
				{
				case InspectionType.unit:
					if (unitIds.Length > 0) {
						unitIds.Append(",");
					}
					unitIds.Append(m_listTarget[i].id);
					break;

				case InspectionType.facility:
					if (facilityIds.Length > 0) {
						facilityIds.Append(",");
					}
					facilityIds.Append(m_listTarget[i].id);
					break;
				}
			}

			if (unitIds.Length > 0) {
				// The unit request does not clear m_bIsPlay; the facility response clears it, or
				// the else branch does when there are no facility ids.
				TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnitFealtyUp(unitIds.ToString(), null));
				Debug.Log(unitIds.ToString());
			}

			if (facilityIds.Length > 0) {
				TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coFacilityGetFacilityProductions(facilityIds.ToString(), delegate(string json) {
					m_bIsPlay = false;
				}));
				Debug.Log(facilityIds.ToString());
			}
			else {
				m_bIsPlay = false;
			}
		}
		else {
			m_bIsPlay = false;
		}

		if (InspectCursor != null) {
			InspectCursor.SetActive(false);
		}

		// Signals the end to the owner even when nothing was collected.
		if(cbInspection != null)
			cbInspection((int)InspecationType.End);

		// Zooms back only when the pinch-out had finished.
		if(isPinching)
		{
			if(m_Coroutine != null)
				StopCoroutine(m_Coroutine);

			m_Coroutine	= StartCoroutine(this.coCameraPinchingBack());
		}
	}

	private IEnumerator coCameraPinchingBack()
	{
		float fCurPinchi = WorldMapCameraProcess.Instance.fZoomRate;

		// Steps the zoom each frame from the current rate toward fPrevPinchi until the two are
		// exactly equal.
		while( WorldMapCameraProcess.Instance.fZoomRate != fPrevPinchi )
		{
			WorldMapCameraProcess.Instance.processOnPinching(2.0f - 10.0f * Time.deltaTime, fPrevPinchi, fCurPinchi);
			yield return 0;
		}

		isPinching = false;
		StopCoroutine (m_Coroutine);
		m_Coroutine = null;
	}

	private void OnPreEvent(InputManager.PreInputArguments arguments)
	{
		if (IsEnabled == false) {
			return;
		}

		if(m_Coroutine != null)
			return;

		// Only presses that were not cancelled and are not over UI start a check; an open popup or
		// a focused camera object also blocks it.
		if(false == arguments.Cancel && false == UICamera.isOverUI)
		{
			if( MonoSingletonDontDestroyed<UIPopupManager>.Instance.PopupCount > 0 || WorldMapCameraProcess.Instance.FocusObject != null )
			{
				return;
			}

			m_Coroutine = StartCoroutine(delayPressedCheck());
		}
	}

	private void	OnPanning(Vector2 _v2)
	{
		if (IsEnabled == false) {
			return;
		}

		if (m_Coroutine == null) {
			return;
		}

		if (m_bIsPlay) {
			return;
		}

		// A drag of more than 10 units during the hold check cancels it; once play has started,
		// dragging no longer cancels.
		if (_v2.magnitude > 10.0f) {
			setRelease();
		}
	}

	private IEnumerator delayPressedCheck () {

		m_listTarget.Clear();

		float fTime = 0.0f;

		while(true)
		{
			// fTime adds the nominal wait, so the 50th poll reaches the 0.5 s hold threshold.
			yield return new WaitForSeconds(0.01f);
			fTime += 0.01f;

			if (IsEnabled == false) {
				yield break;
			}

			// Releasing, or touching with a second finger, before the threshold aborts the
			// gesture.
			if (MonoSingletonDontDestroyed<InputManager>.Instance.IsReleased(0) || MonoSingletonDontDestroyed<InputManager>.Instance.Count() > 1) {
				InspectCursor.transform.localPosition	= GlobalUtils.MouseToUI(m_UiRoot.manualWidth, m_UiRoot.manualHeight, m_v2CursorMove);
				setRelease();
				yield break;
			}

			if(fTime >= 0.5f)
				break;
		}

		MonoSingletonDontDestroyed<InputManager>.Instance.Cancel();
		m_CameraPinchingCoroutine = StartCoroutine(coCameraPinching());
	}

	private IEnumerator coCameraPinching()
	{
		fPrevPinchi = WorldMapCameraProcess.Instance.fZoomRate;

		while( true ) {
			// Zooms out each frame until the camera reports maximum pinch-out; play starts only
			// after that.
			WorldMapCameraProcess.Instance.processOnPinching(10.0f * Time.deltaTime);
			yield return 0;
			if( WorldMapCameraProcess.Instance.isMaxPinchOut )
				break;

		}

		isPinching = true;		
		m_bIsPlay	= true;

		InspectCursor.SetActive(true);
		InspectCursor.transform.localPosition	= GlobalUtils.MouseToUI(m_UiRoot.manualWidth, m_UiRoot.manualHeight, m_v2CursorMove);

		Debug.Log("일괄시찰 시작:" + MonoSingletonDontDestroyed<InputManager>.Instance.Position(0));

		if(cbInspection != null)
			cbInspection((int)InspecationType.Start);
	}

	/// <summary>
	/// Units are matched by id and facilities by key.
	/// </summary>
	public bool	isEndEvent(InspectionType type, int id)
	{
		for(int i=0; i<m_listTarget.Count; i++)
		{
			if(type == m_listTarget[i].type)
			{
				switch(type)
				{
					case InspectionType.unit:
						if(id == m_listTarget[i].id)
							return true;
						break;

					case InspectionType.facility:
						if(id == m_listTarget[i].key)
							return true;
						break;
				}
			}
		}

		return false;
	}
}
