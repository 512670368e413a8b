/*
 * Shows a detail screen for one unit, built from a base id or from server gacha data plus a level.
 * Set creates the UnitData and starts coSet, which fills the info, stat, skill and profile
 * sections and starts loading the 2D image. coSet then builds a 3D actor that a pooled camera
 * renders into a pooled texture. The change button switches between the 2D image and the 3D view.
 * OnExit destroys the actor, returns the camera and texture to InstanceManager, and returns the
 * skill icons to UIPool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPopup_UnitDetail : UIPopup 
{
	/// <summary>
	/// Where the detail is opened from, passed as Set's level: CHAR_INFO is 0, "not given", so the
	/// unit shows at the maximum player level.
	/// </summary>
	public static class eDefine_State
	{
		public const int CHAR_INFO = 0;
	}

	[SerializeField]	private UIButton		m_btnClose;

	[SerializeField]	private UILabel			m_labelName;
	[SerializeField]	private UIStateToggle[]	m_toggleGrade;
	[SerializeField]	private UIStateToggle[]	m_togglePower;
	[SerializeField]	private UIStateToggle[]	m_toggleSubGrade;
	[SerializeField]	private UILabel			m_labelTribeTitle;
	[SerializeField]	private UILabel			m_labelLoyaltyTitle;
	[SerializeField]	private UILabel			m_labelLoyalty;

	[SerializeField]	private UIStateToggle	m_toggleClass;
	[SerializeField]	private UILabel			m_labelLevel;
	[SerializeField]	private UILabel			m_labelExp;
	[SerializeField]	private UISlider		m_sliderExp;
	[SerializeField]	private UILabel[]		m_labelStatTitle;
	[SerializeField]	private UILabel[]		m_labelStat;

	[SerializeField]	private UILabel			m_labelSkillTitle;
	[SerializeField]	private GameObject[] 	m_goSkillIconRoot;
	/// <summary>
	/// Holds the pooled skill icons, one per entry of m_goSkillIconRoot, so OnExit can return them
	/// to UIPool.
	/// </summary>
	private GameObject[] 						m_goSkill;

	[SerializeField]	private UILabel			m_labelProfileTitle;
	[SerializeField]	private UILabel			m_labelProfile;
	
	[SerializeField]	private UIButton		m_btnChange;
	[SerializeField]	private UILabel			m_labelChange;
	[SerializeField]	private UITexture		m_textureImg;
	[SerializeField]	private UIButton		m_btnDetailStatus;

	[SerializeField]	private UIPanel[]		m_panelScreen;

	[SerializeField]	private GameObject		m_goUI;
	[SerializeField]	private GameObject		m_go3dUnitTexRoot;
	private GameObject							m_go3dUnitTexture;
						
	private UnionActor							m_scrActor;	
	private GameObject							m_goUnitCam;
	
	private UnitData							m_cUnitData;
	/// <summary>
	/// True shows the 3D view and false shows the 2D image. coSet sets it to true, so each opening
	/// ends in the 3D view.
	/// </summary>
	private	bool								m_bIsChange			= true;


	private void Awake()
	{
		m_btnClose.SetEventOnClick(EventClose);
		m_btnChange.SetEventOnClick(EventChange);
		m_btnDetailStatus.SetEventOnClick(EventDetailStatus);

		// ETC
		this.gameObject.SetUISound();
		m_btnClose.SoundCancel();
	}
	
	public override void OnEnter()
	{
	}
	
	public override void OnExit()
	{
		m_goUI.transform.parent	= this.transform;

		if( m_scrActor != null )
		{
			m_scrActor.Release();
			GameObject.Destroy(m_scrActor.gameObject);
		}

		if( m_goUnitCam != null )
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(m_goUnitCam);

		if( m_go3dUnitTexture != null )
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(m_go3dUnitTexture);

		m_goUnitCam				= null;
		m_go3dUnitTexture		= null;

		if( m_goSkill != null )
		{
			for( int i = 0; i < m_goSkill.Length; ++i )
				MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_SkillIcon", m_goSkill[i]);
		}
	}

	public void Set(int _nUnitBaseID, int _nLv = 0)
	{
		if( _nLv == 0 )
			_nLv						= Singleton<TableManager>.Instance.MaxPlayerLevel;

		m_cUnitData							= new UnitData(_nUnitBaseID, _nLv);
		StartCoroutine(coSet());
	}
	///<param name="_cData">서버에서 주는 유닛 정보</param>
	public void Set(GachaUnit _cData, int _nLv = 0)
	{
		if( _nLv == 0 )
			_nLv						= Singleton<TableManager>.Instance.MaxPlayerLevel;

		m_cUnitData							= new UnitData(_cData.unit_id, _nLv);
		// The server's grade and sub_grade overwrite the values in UnitData, so the stars and
		// colors follow the given unit.
		m_cUnitData.Data.grade				= _cData.grade;
		m_cUnitData.Data.sub_grade			= _cData.sub_grade;
		StartCoroutine(coSet());
	}

	private IEnumerator coSet()
	{
		UIPanel	panel						= this.gameObject.GetComponent<UIPanel>();
		// The three screen panels draw one depth above the popup's own panel, so m_panelScreen
		// needs at least three entries.
		m_panelScreen[0].depth				= panel.depth +1;
		m_panelScreen[1].depth				= panel.depth +1;
		m_panelScreen[2].depth				= panel.depth +1;
		
		setInfo();
		setStatus();
		setSkill();
		setProfile();
		
		m_textureImg.mainTexture			= null;
		m_textureImg.gameObject.SetActive(true);
		// The image object is enabled first so that isActiveAndEnabled can pass, then disabled
		// again; setModelChange later decides which view shows. The load callback checks
		// m_textureImg because the load can finish after the popup is gone.
		if( m_textureImg.isActiveAndEnabled == true )
		{
			MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetCallback<Texture>(m_cUnitData.Base.character_img, delegate(Texture x)
			{
				if( m_textureImg != null )
					m_textureImg.mainTexture	= x;
			});
		}
		m_textureImg.gameObject.SetActive(false);
		
		GameObject	go						= new GameObject("Char3D:"+m_cUnitData.Data.unit_id);
		UnionActor	scrActor				= go.AddComponent<UnionActor>();
		// m_scrActor is assigned only after Initialize finishes. The actor is then placed at local
		// x = 18.
		yield return scrActor.Initialize(m_cUnitData.Data.unit_id);
		scrActor.SetCharUIScreen(true);
		scrActor.VisibleLabel(false);
		
		m_scrActor							= scrActor;	
		m_scrActor.transform.localPosition	= new Vector3(18.0f, 0.0f, 0.0f);

		m_goUnitCam							= MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Etc/Profile3DUnitCamera");
		m_go3dUnitTexture					= MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Etc/Profile3DUnitTexture");

		m_go3dUnitTexture.transform.parent	= m_go3dUnitTexRoot.transform;
		m_go3dUnitTexture.transform.localPosition=Vector3.zero;
		m_go3dUnitTexture.transform.localScale= Vector3.one;
		UITexture	texture					= m_go3dUnitTexture.GetComponentInChildren<UITexture>();
		// The UI texture shows the pooled camera's targetTexture, which is how the 3D actor
		// appears inside the popup.
		texture.mainTexture					= m_goUnitCam.GetComponentInChildren<Camera>().targetTexture;

        SetLayerArrangeForDetailCharView();
		m_go3dUnitTexture.SetActive(false);
		// Disabling and re-enabling re-runs the texture's enable logic after the reparenting and
		// the camera hookup above.
		m_go3dUnitTexture.SetActive(true);
		 
		m_bIsChange							= true;
		setModelChange();
	}

    private void SetLayerArrangeForDetailCharView()
    {
        // 유니티 마모셋으로 뽑은 3D를 2D처럼 일부 겹치지 않게 배치하기 위한 레이어 재정렬
        // 하단 레이어들이 활성화되어 있어야 한다는 전제조건이 있다.
        GameObjectExtensions.SetLayerRecursively(MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject, "GUI_BOTTOM");
        // Switching the camera object off and on re-runs its OnDisable and OnEnable after the
        // layer change.
        MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(false);
        MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(true);
    }

	private void setInfo()
	{
		int	nGrade							= m_cUnitData.Data.grade;
		int	nSubGrade						= m_cUnitData.Data.sub_grade;
		m_labelName.text					= m_cUnitData.Base.name_ja;
		m_toggleGrade[0].SetToggleState(MonoSingletonDontDestroyed<GD>.Instance.GetSubGradeColor(nGrade, nSubGrade));
		// Grade is 1-based, so grade 3 selects toggle state 2; class_id below uses the same
		// offset.
		m_toggleGrade[1].SetToggleState(nGrade-1);
		m_labelTribeTitle.text				= SystemString.Get("word_tribe");
		m_labelLoyaltyTitle.text			= SystemString.Get("word_loyalty");
		m_labelLoyalty.text					= "0";
		m_toggleClass.SetToggleState(m_cUnitData.Data.class_id-1);

		string	stColor						= string.Empty;
		int		nLv							= 0;
		master_power_upRow	cPowerUp		= m_cUnitData.GetPowerLevel(m_cUnitData.Data.power_level);
		GD.GetPowerColor_Level(cPowerUp.icon_color, ref stColor, ref nLv);
		// GD.GetPowerColor_Level returns a color name and a level through ref. Level 0 hides the
		// level toggle and level n selects state n - 1. The color name is mapped to a toggle index
		// for m_togglePower[0].
		if( nLv == 0 )
		{
			m_togglePower[1].SetActive(false);
		}
		else
		{
			m_togglePower[1].SetActive(true);
			m_togglePower[1].SetToggleState(nLv-1);
		}
		int		nCidx						= GD.GetGradeColorIndex(stColor);
		m_togglePower[0].SetToggleState(nCidx);

		// 서술된 별 갯수 만큼만 노출하기
		List<master_gradeRow>	listGradeRow;
		if( Singleton<TableManager>.Instance.gradeDictionary.TryGetValue( nGrade, out listGradeRow ) == true )
		{
			if( listGradeRow.Count > 0 )
			{
				// All star slots are hidden first, then one fewer than the grade's row count is
				// shown, and star i is lit when sub_grade - 1 exceeds i. For a grade with 4 rows
				// and sub_grade 3, stars 0 to 2 show, with 0 and 1 lit. If the grade has no rows,
				// the stars are left as they were.
				for( int i = 0; i < m_toggleSubGrade.Length; ++i )
					m_toggleSubGrade[i].SetActive(false);

				// 주어진 Grade의 LIstRowCount 즉, SubGrade가 이 Maximum 보다 넘게 들어오면 이미 터진 테이블이니 진즉에 처리했어야한다 예외처리 없음
				for( int i = 0; i < listGradeRow.Count-1; ++i )
				{
					m_toggleSubGrade[i].SetActive(true);

					if( (nSubGrade-1) > i )	// 활성화 상태면
					{
						m_toggleSubGrade[i].enabled = true;
						m_toggleSubGrade[i].SetToggleState(MonoSingletonDontDestroyed<GD>.Instance.GetSubGradeColor(nGrade, nSubGrade));
					}
					else					// 비활성화 상태면 다시
					{
						m_toggleSubGrade[i].enabled = false;
					}
				}
			}
		}
	}
	
	private void	setStatus()
	{
		master_player_expRow				cMasterPlayerLv = Singleton<TableManager>.Instance.player_expList.GetRow(m_cUnitData.Data.level);
		master_player_expRow				cPlayerLv		= Singleton<TableManager>.Instance.player_expList.GetRow(m_cUnitData.Data.level+1);
		m_labelLevel.text					= SB.Str(m_cUnitData.Data.level);
		// The label shows the next level's threshold minus the current one; thresholds of 1000 and
		// 1500 give "500". With no next-level row it shows MAX. The slider is always full.
		if( cPlayerLv == null )	m_labelExp.text	= "MAX";
		else					m_labelExp.text	= SB.Str(cPlayerLv.threshold_exp - cMasterPlayerLv.threshold_exp);
		m_sliderExp.value					= 1.0f;
		m_labelStatTitle[0].text			= SystemString.Get("word_unit_power");
		m_labelStat[0].text					= string.Empty;
		m_labelStatTitle[1].text			= "HP";
		m_labelStat[1].text					= SB.NumberStr(m_cUnitData.Health);
		m_labelStatTitle[2].text			= SystemString.Get("word_phy_att");
		m_labelStat[2].text					= SB.NumberStr(m_cUnitData.PhysicalAttack);
		m_labelStatTitle[3].text			= SystemString.Get("word_magic_att");
		m_labelStat[3].text					= SB.NumberStr(m_cUnitData.MagicalAttack);
		m_labelStatTitle[4].text			= SystemString.Get("word_phy_def");
		m_labelStat[4].text					= SB.NumberStr(m_cUnitData.PhysicalDefense);
		m_labelStatTitle[5].text			= SystemString.Get("word_magic_def");
		m_labelStat[5].text					= SB.NumberStr(m_cUnitData.MagicalDefense);
		
	}
	
	private void	setSkill()
	{
		m_labelSkillTitle.text				= SystemString.Get("word_skill");
		m_goSkill							= new GameObject[m_goSkillIconRoot.Length];

		// The slot order matters because icon index i reads arraySkillID[i]. m_goSkillIconRoot can
		// therefore have at most six entries.
		int[]								arraySkillID = new int[6];
		arraySkillID[0]						= m_cUnitData.Data.skill_id_0;
		arraySkillID[1]						= m_cUnitData.Data.skill_id_1;
		arraySkillID[2]						= m_cUnitData.Data.skill_id_2;
		arraySkillID[3]						= m_cUnitData.Data.skill_id_3;
		arraySkillID[4]						= m_cUnitData.Data.skill_id_4;
		arraySkillID[5]						= m_cUnitData.Data.skill_id_5;


		for( int i = 0; i < m_goSkillIconRoot.Length; ++i )
		{
			
			master_skillRow				cRow	= Singleton<TableManager>.Instance.skillList.GetRow(arraySkillID[i]);
			
			m_goSkill[i]				= MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_SkillIcon", m_goSkillIconRoot[i]);
			SkillIcon					scrSkillIcon = m_goSkill[i].GetComponent<SkillIcon>();
			// Icons show skill level 1. A click calls cbSkillDetailInfo, which opens the skill
			// info popup for that row and level.
			scrSkillIcon.Set(cRow, 1, cbSkillDetailInfo, false);
			scrSkillIcon.setSize(0.8f);
		}
	}
	
	private void 	setProfile()
	{
		m_labelProfileTitle.text			= SystemString.Get("title_profile");
		m_labelProfile.text					= m_cUnitData.Base.character_introduction;
	}

	private void	setModelChange()
	{
		// The button label names the view a click would switch to: "2D" while the 3D view shows,
		// "3D" while the image shows.
		if( m_bIsChange == true )
		{
			m_go3dUnitTexture.SetActive(true);
			m_textureImg.gameObject.SetActive(false);
			m_labelChange.text				= "2D";

		}
		else
		{
			m_go3dUnitTexture.SetActive(false);
			m_textureImg.gameObject.SetActive(true);
			m_labelChange.text				= "3D";
		}
	}

	private void	cbSkillDetailInfo(master_skillRow _cRow, int _nLv)
	{
		UIPopup_SkillInfo	cUI				= MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_SkillInfo>(PopupType.CharaSkillInfo, true, false);
		if( cUI != null )
			cUI.Set(_cRow, _nLv);
	}

	void EventChange(GameObject _go)
	{
		m_bIsChange							= !m_bIsChange;
		setModelChange();
	}
	
	private void	EventDetailStatus(GameObject _go)
	{
		// The detail status popup receives the same UnitData object that this popup displays.
		UIPopup_ChaDetailStatus	cUI			= MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ChaDetailStatus>(PopupType.CharaDetailStatus, true, false);
		if( cUI != null )
			cUI.Set(m_cUnitData);
	}

	void EventClose(GameObject _go)
	{
		ClosePopup(false);
	}
}
