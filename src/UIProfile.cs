/*
 * Shows one unit's profile: title, voice name, introduction text, an illustration, a 3D model, and
 * either an upgrade button or a fragment progress panel. setUp or TutorialSetUp fills the widgets
 * and decides returnType, setPlay shows the panel and stores the end callback, and setStop hides
 * it again and resets the model and camera. While the UI is hidden, InputManager pan and pinch
 * events rotate the model, orbit the camera rig and zoom. The model, the camera rig and the
 * display and UI flags are shared state that setChangeChaDisplay, setEnableUI and setCamInit keep
 * resetting. setUp must run before pinching, because OnPinching reads the camera it stores.
 */
using UnityEngine;
using System;

public class UIProfile : MonoBehaviour 
{
	// EVENT DELEAGATE
	public Action<bool > m_ActionUiEnable = null;
	/// <summary>
	/// Invoked directly with no null test in the returnType 0 branch of EventReturn, so it has to
	/// be assigned before the upgrade button can be pressed.
	/// </summary>
	public Action m_ActionExit = null;

	// COMPONENT
	[SerializeField] GameObject m_goUiEnableRoot = null;	
	[SerializeField] UIButton m_btnUiEnable = null;
	[SerializeField] UIButton m_btnUiDisable = null;
	[SerializeField] UIButton m_btnModelChange = null;
	[SerializeField] UIButton m_btnUnitUpgrade = null;
	[SerializeField] UIButton m_btnUnitRelease = null;

	[SerializeField] UILabel m_labelTitle = null;
	[SerializeField] UILabel m_labelName = null;
	[SerializeField] UILabel m_labelContent = null;
	[SerializeField] UILabel m_label2D = null;

	[SerializeField] UITexture m_textureillust = null;
	// 加載miniIcon使用的Pnale，拿來放Icon用的Transorm
	[SerializeField] GameObject goFragmentItem = null;
	[SerializeField] Transform tsmFragmentIcon = null;
	// 控制道具IconSriptabe
	ItemIcon fragmentIcon = null;
	// 拿來ReturnAsset的GameObject
	GameObject goFragmentIcon = null;
	[SerializeField] UILabel labelFragmentIconName = null;
	[SerializeField] UILabel labelFragmentCount = null;
	[SerializeField] UISlider sliderFragment = null;
	[SerializeField] UILabel labelBtnUnitUpgrade = null;
	[SerializeField] UILabel labelBtnUnitRelease = null;

	GameObject m_goModel = null;
	GameObject m_goCamUnit = null;

	/// <summary>
	/// Kept between setUp calls, which reapply it, so a reopened profile keeps the last UI
	/// visibility until setPlay forces it on.
	/// </summary>
	bool m_bIsUiEnable = true;
	/// <summary>
	/// True means the 3D model is shown and the illustration is hidden.
	/// </summary>
	bool m_bIsModelPlay = true;
	bool m_bIsPlay = false;
	/// <summary>
	/// 0 means upgrade, 1 means the fragment count is complete, and 2 means fragments are still
	/// missing. It is written by setUp or TutorialSetUp and read only by EventReturn.
	/// </summary>
	int returnType = 0;
	public bool isPlay {
		get {
			return m_bIsPlay;
		}
	}

	Camera m_camUnit = null;

	/// <summary>
	/// Stored by setPlay and called with 0 when EventReturn runs with returnType 1.
	/// </summary>
	Action<int > cbEnd = null;
	//==================================================================================
	// MonoBehaviour implement
	//==================================================================================
	void Awake()
	{
		// Both buttons call the same toggle, so either one flips the current state.
		NGUIExtensions.SetEventOnClick(m_btnUiEnable, EventEnable);
		NGUIExtensions.SetEventOnClick(m_btnUiDisable, EventEnable);
		NGUIExtensions.SetEventOnClick(m_btnModelChange, EventModelChange);
		// Upgrade and release share one handler; returnType, not the clicked button, picks the
		// action.
		NGUIExtensions.SetEventOnClick(m_btnUnitRelease, EventReturn);
		NGUIExtensions.SetEventOnClick(m_btnUnitUpgrade, EventReturn);
	}

	//==================================================================================
	// Functions
	//==================================================================================
	public void setPlay(Action<int > cb)
	{
		// setEnableUI(true) unsubscribes the gesture handlers and puts the model back at x = 1
		// with no rotation before play starts.
		gameObject.SetActive(true);
		setEnableUI(true);
		m_bIsModelPlay = true;
		m_bIsPlay = true;
		cbEnd = cb;
	}
	
	public void setStop()
	{
		m_bIsPlay = false;
		// Switches back to model mode, which also hides the illustration, before the model is
		// returned to its local origin.
		setChangeChaDisplay(true);
		if(m_goModel != null) {
			m_goModel.transform.localPosition = Vector3.zero;
		}
		setCamInit();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Puts the camera rig back at the world origin with zero rotation and a field of view of 22,
	/// inside the 7.1 to 29.5 range that OnPinching keeps.
	/// </summary>
	private void setCamInit()
	{
		if(m_goCamUnit != null) {
			m_goCamUnit.transform.position = Vector3.zero;
			m_goCamUnit.transform.eulerAngles = Vector3.zero;
		}
		if(m_camUnit != null) {
			m_camUnit.fieldOfView = 22.0f;
		}
	}

	public void setUp(CharInfoScreen.ListCharData _cData , GameObject _goModel , GameObject _goCamUnit)
	{
		// The camera rig must be non-null and must have a Camera on its first child, which is what
		// pinch zoom later changes.
		m_goCamUnit = _goCamUnit;
		var tmp_transUnitCam = m_goCamUnit.transform.GetChild(0);
		m_camUnit = tmp_transUnitCam.GetComponent<Camera>();
		m_goModel = _goModel;
		if(m_goModel != null) {
			m_goModel.transform.localPosition = new Vector3(1.0f, 0.0f, 0.0f);
		}
		
		// The unit row supplies the voice name, the introduction, the illustration asset and the
		// initial grade used for the fragment total.
		master_unitRow tmp_unitRow = Singleton<TableManager>.Instance.unitList.GetRow(_cData.Unit.Base.id);
		
		// Title
		m_labelTitle.text = _cData.Unit.Base.name_ja;		
		// Name
		m_labelName.text = tmp_unitRow.character_voice;
		if(tmp_unitRow != null) {
			m_labelContent.text = SB.Str(tmp_unitRow.character_introduction);
		}
		else {
			m_labelContent.text = string.Empty;
		}
		
		// The illustration is switched on first so that isActiveAndEnabled can pass and the load
		// can start. The callback checks the field again because the texture may arrive after the
		// widget is destroyed.
		m_textureillust.gameObject.SetActive(true);
		if(m_textureillust.isActiveAndEnabled) {
			MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetCallback<Texture>(tmp_unitRow.character_img, (x) => {
				if(m_textureillust != null) {
					m_textureillust.mainTexture = x;
				}
			});//load texture
		}
		
		// Reapplying model mode hides the illustration again; its texture still loads in the
		// background.
		setChangeChaDisplay(m_bIsModelPlay);
		setEnableUI(m_bIsUiEnable);

		// A player_id of 0 selects the fragment panel; any other value shows the upgrade button
		// with returnType 0.
		if (_cData.Unit.Data.player_id == 0) 
		{
			goFragmentItem.SetActive (true);
			master_itemRow tmp_itemRow = Singleton<TableManager>.Instance.itemList.GetRow (_cData.ItemID);
			master_gradeRow tmp_gradeRow = Singleton<TableManager>.Instance.gradeList.GetRow (tmp_unitRow.initial_grade);
			labelFragmentIconName.text = tmp_itemRow.name;
			labelFragmentCount.text = SB.Str (_cData.ItemCount, "/", tmp_gradeRow.total_fragment_count);
			// Fill ratio is count / total. For example, 30 of 50 gives 0.6, so the button reads as
			// collect and returnType becomes 2; 50 of 50 gives 1.0, so it reads as unlock and
			// returnType becomes 1.
			sliderFragment.value = (float) _cData.ItemCount / (float) tmp_gradeRow.total_fragment_count;
			labelBtnUnitRelease.text = sliderFragment.value<1.0f ? SystemString.Get ("label_collect_unit_fragment") : SystemString.Get ("label_unlock_unit");
			returnType = sliderFragment.value<1.0f ? 2 : 1;
			// The previous pooled icon is returned first so that repeated setUp calls leave a
			// single icon under tsmFragmentIcon.
			if (goFragmentIcon != null) 
			{
				MonoSingletonDontDestroyed<UIPool>.Instance.Return ("UI/Prefab/Ico_ItemIcon", goFragmentIcon, false); 
				goFragmentIcon = null;
				fragmentIcon = null;
			}
			goFragmentIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject ("UI/Prefab/Ico_ItemIcon", tsmFragmentIcon);
			fragmentIcon = goFragmentIcon.GetComponent<ItemIcon> ();
			// The icon loads as a coroutine on this component, and its count display is hidden
			// once loading finishes.
			StartCoroutine (fragmentIcon.SetAsync(_cData.ItemID, null, true, ()=>{
				fragmentIcon.SetActiveCount (false);
			}));
		} 
		else 
		{
			labelBtnUnitUpgrade.text = SystemString.Get ("label_upgrade_unit");
			goFragmentItem.SetActive (false);
			returnType = 0;
		}
		// Exactly one of the two action buttons is visible, and both route to EventReturn.
		m_btnUnitUpgrade.SetActive(returnType == 0);
		m_btnUnitRelease.SetActive(returnType != 0);
	}
	// 教學
	public void TutorialSetUp(CharInfoScreen.ListCharData _cData , GameObject _goModel , GameObject _goCamUnit)
	{
		// Matches setUp except that it always takes the fragment path, with the fragment item
		// taken from unit_fragmentList by unit id and a fixed count of 1.
		m_goCamUnit = _goCamUnit;
		var tmp_transUnitCam = m_goCamUnit.transform.GetChild(0);
		m_camUnit = tmp_transUnitCam.GetComponent<Camera>();
		m_goModel = _goModel;
		if(m_goModel != null) {
			m_goModel.transform.localPosition = new Vector3(1.0f, 0.0f, 0.0f);
		}
		
		master_unitRow tmp_unitRow = Singleton<TableManager>.Instance.unitList.GetRow(_cData.Unit.Base.id);
		
		// Title
		m_labelTitle.text = _cData.Unit.Base.name_ja;		
		// Name
		m_labelName.text = tmp_unitRow.character_voice;
		if(tmp_unitRow != null) {
			m_labelContent.text = SB.Str(tmp_unitRow.character_introduction);
		}
		else {
			m_labelContent.text = string.Empty;
		}
		
		m_textureillust.gameObject.SetActive(true);
		if(m_textureillust.isActiveAndEnabled) {
			MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetCallback<Texture>(tmp_unitRow.character_img, (x) => {
				if(m_textureillust != null) {
					m_textureillust.mainTexture = x;
				}
			});//load texture
		}
		
		setChangeChaDisplay(m_bIsModelPlay);
		setEnableUI(m_bIsUiEnable);

		int tmp__fragmentItem = (int)Singleton<TableManager>.Instance.unit_fragmentList[tmp_unitRow.id].id; 
		goFragmentItem.SetActive (true);
		master_itemRow tmp_itemRow = Singleton<TableManager>.Instance.itemList.GetRow (tmp__fragmentItem);
		master_gradeRow tmp_gradeRow = Singleton<TableManager>.Instance.gradeList.GetRow (tmp_unitRow.initial_grade);
		labelFragmentIconName.text = tmp_itemRow.name;
				
		labelFragmentCount.text = SB.Str (1, "/", tmp_gradeRow.total_fragment_count);

		// One fragment out of the total. For example, 1 / 50 gives 0.02, so returnType is 2; only
		// a total of 1 gives returnType 1.
		sliderFragment.value = 1.0f / (float)tmp_gradeRow.total_fragment_count;

		labelBtnUnitRelease.text = sliderFragment.value<1.0f ? SystemString.Get ("label_collect_unit_fragment") : SystemString.Get ("label_unlock_unit");
		returnType = sliderFragment.value<1.0f ? 2 : 1;

		if (goFragmentIcon != null) 
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return ("UI/Prefab/Ico_ItemIcon", goFragmentIcon, false); 
			goFragmentIcon = null;
			fragmentIcon = null;
		}

		goFragmentIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject ("UI/Prefab/Ico_ItemIcon", tsmFragmentIcon);
		fragmentIcon = goFragmentIcon.GetComponent<ItemIcon> ();
		StartCoroutine (fragmentIcon.SetAsync(tmp__fragmentItem, null, true, ()=>{
			fragmentIcon.SetActiveCount (false);
		}));

		m_btnUnitUpgrade.SetActive(returnType == 0);
		m_btnUnitRelease.SetActive(returnType != 0);
	}

	/// <summary>
	/// The model and the illustration are mutually exclusive, and the label names the other mode:
	/// "2D" while the model shows. Every switch resets the camera.
	/// </summary>
	private void setChangeChaDisplay(bool _bModel)
	{
		if(_bModel) {
			if(m_goModel != null) {
				m_goModel.SetActive(true);
			}
			m_textureillust.gameObject.SetActive(false);
			m_label2D.text = "2D";

		}
		else {
			if(m_goModel != null) {
				m_goModel.SetActive(false);
			}
			m_textureillust.gameObject.SetActive(true);			
			m_label2D.text = "3D";
		}
		m_bIsModelPlay = _bModel;
		setCamInit();
	}

	/// <summary>
	/// When the UI is shown, the model sits at x = 1 with its collider off and ignores gestures.
	/// When the UI is hidden, the model moves to the origin with its collider on, pan and pinch are
	/// subscribed, and model mode is forced because gestures only act on the model.
	/// </summary>
	private void setEnableUI(bool _bEnable)
	{
		m_bIsUiEnable = _bEnable;
		m_goUiEnableRoot.SetActive(m_bIsUiEnable);
		m_btnUiEnable.gameObject.SetActive(!m_bIsUiEnable);
		
		if(m_ActionUiEnable != null) {
			m_ActionUiEnable(m_bIsUiEnable);
		}
		if(m_bIsUiEnable) {		
			if(m_goModel != null) {
				m_goModel.transform.localPosition = new Vector3 (1.0f, 0.0f, 0.0f);
				m_goModel.transform.localEulerAngles = Vector3.zero;
				// The model must carry a CapsuleCollider, since GetComponent is used without a
				// check.
				CapsuleCollider tmp_col = m_goModel.GetComponent<CapsuleCollider>();
				tmp_col.enabled = false;
			}
			MonoSingletonDontDestroyed<InputManager>.Instance.OnPanning  -= OnPanning;
			MonoSingletonDontDestroyed<InputManager>.Instance.OnPinching -= OnPinching;
		}
		else {
			if(m_goModel != null) {
				m_goModel.transform.localPosition = Vector3.zero;
				CapsuleCollider tmp_col = m_goModel.GetComponent<CapsuleCollider>();
				tmp_col.enabled = true;
			}
			MonoSingletonDontDestroyed<InputManager>.Instance.OnPanning  += OnPanning;
			MonoSingletonDontDestroyed<InputManager>.Instance.OnPinching += OnPinching;
			setChangeChaDisplay(true);
		}
		setCamInit();
	}

	/// <summary>
	/// Clicks are ignored until the tutorial phase is complete; the same guard is on the other two
	/// handlers.
	/// </summary>
	private void EventEnable(GameObject _go)
	{
        // 教學中不能取消
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete) return;

        setEnableUI(!m_bIsUiEnable);
	}
	private void EventModelChange(GameObject _go)
	{
        // 教學中不能取消
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete) return;

        setChangeChaDisplay(!m_bIsModelPlay);
	}

	private void EventReturn(GameObject _go)
	{
        // 教學中不能取消
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete) return;

        // Case 0 notifies the owner and then hides this panel. Case 1 reports 0 through cbEnd.
        // Case 2 opens the where-to-get popup for the fragment icon's item, which only the
        // fragment branch creates.
        switch (returnType) 
		{
			case 0://重新開啟Unitscreen內的profile
				m_ActionExit ();
				setStop ();
				break;
			case 1://關閉
				if (cbEnd != null) 
				{
					cbEnd (0);
				}
				break;
			case 2://開啟碎片圖標功能
				UIPopup_ItemHowToGet popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemHowToGet> (PopupType.ItemHowToGet); 
				if (popup != null) 
				{
					popup.SetItem (fragmentIcon.ItemIndex); 
				}
				break;
		}
	}

	//==================================================================================
	// 滑動
	//==================================================================================
	private void OnPanning(Vector2 pan)
	{
		// Horizontal drag, scaled by the UI root scale, spins the model about its vertical axis at
		// half rate. Vertical drag orbits the camera rig about the world x axis around a point 1.5
		// above the model. For example, pan.x = 10 at scale 1 gives Rotate(down, -5).
		if(m_goModel == null) {
			return;
		}
		float rotRate = pan.x*GlobalUtils.GetFirstUIRootScale();
		m_goModel.transform.Rotate(Vector3.down,  rotRate*-0.5f);
		float rotRateZ = pan.y*GlobalUtils.GetFirstUIRootScale();
		Vector3 depth = m_goModel.transform.position;
		depth.y += 1.5f;
		m_goCamUnit.transform.RotateAround (depth, Vector3.right, rotRateZ * -0.5f);
	}
	//==================================================================================
	// Zoom
	//==================================================================================
	private void OnPinching(float _fPinch)
	{//調整Camera拉近拉遠
		// 1 / pinch is clamped between Pinch_In and Pinch_Out, and the field of view moves by
		// (rate - 1) * 10. For example, an unclamped pinch of 0.8 gives rate 1.25, which adds 2.5
		// and zooms out. Results at or beyond 7 or 30 snap to 7.1 or 29.5.
		float pinchRate = Mathf.Clamp(1f / _fPinch, MyPageDataProcess.Instance.Pinch_In, MyPageDataProcess.Instance.Pinch_Out);
		float pinchRef = -(1.0f - pinchRate);				
		float field = m_camUnit.fieldOfView + pinchRef*10;
		if(field > 7 && field < 30) {
			m_camUnit.fieldOfView = field;
		}
		else if(field <= 7) {
			m_camUnit.fieldOfView = 7.1f;
		}
		else if(field >= 30) {
			m_camUnit.fieldOfView = 29.5f;
		}
	}
}
