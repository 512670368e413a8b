/*
 * Draws one character icon and sends its taps to the callbacks stored by the last Set call. Each
 * Set overload (owned unit data, a master unit row or a gacha reward) first runs Initialize to
 * clear earlier data, callbacks and overlays. It then fills rarity, sub-grade pips, ability ring
 * and level, and loads the sprite or shows the empty placeholder when the unit has no icon row.
 * The async overloads yield while the sprite loads. Click and press-down events are hooked only
 * while enabled, and go to EventSelect and EventPress, which read the stored data and callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharIcon : MonoBehaviour
{
	/// <summary> チャーアイコン下部人物 </summary>
    public GameObject goRoot;

	/// <summary>キャラ画像 </summary>
	public GameObject m_goNormal = null;

	//アビリティリング
	public GameObject goAbility;

	//チェックマーク
	public GameObject goCheck;

	//選択マーク
	public GameObject goSelect;

	//解放済み
	public GameObject goUnlock;

	//MVPエフェクト
	public GameObject goEventMVP;

	//レベルアップエフェクト
	public GameObject goEventLvUp;

	//マスターエフェクト
	public GameObject goEventMaster;

	public GameObject goMasterLabel;

	//経験値バー
	public GameObject goExpBar;
	//Empty の箇所
	public GameObject goEmpty;
	public GameObject goForceJoin;
	public GameObject goNotAllow;
	public GameObject goGrade;
	/// <summary>
	/// Fill ratio set through SetSliderExpBar; the bar itself is shown or hidden separately through
	/// goExpBar.
	/// </summary>
	public UISlider sliderExpBar = null;
	public UISprite sprImg;//キャラ画像
	public UnitData Data;
	public UIStateToggle toggleStarColor;
	public UIStateToggle toggleRarity;
	public UIStateToggle toggleAbilityBg;
	public UIStateToggle toggleAbilityLevel;
	public UIStateToggle toggleFront;//アイコン枠
	public UIStateToggle toggleBack;//アイコン枠
	/// <summary>
	/// Paired by index with goSubGradeIcon; setSubGrade colors only the first sub_grade minus one
	/// of these toggles.
	/// </summary>
	public UIStateToggle[] toggleSubGradeIcon;
	public GameObject[] goSubGradeIcon;
	public UILabel labelLevel;
	public GameObject goBadgeBG;
	public GameObject goBadgeLamp;

	/// <summary>
	/// Master row of the shown unit, taken from UnitData.Base or set directly by the master-row
	/// Set, and read by setAbilityPower(int), RefreshIcon and the base callback.
	/// </summary>
	private master_unitRow baseData;
	private GachaUnit gachaData;
	/// <summary>
	/// Initialize clears all of these and each Set overload fills only its own, and EventSelect
	/// tries selectCB, baseSelectCB and gachaSelectCB in that order.
	/// </summary>
	private System.Action<UnitData> selectCB = null;
	private System.Action<int, int> baseSelectCB = null;
	private System.Action<GachaUnit> gachaSelectCB = null;
	private System.Action<CharIcon> selectIcon = null;

	private bool selectToggle = false;	//true:複数選択指定の場合True, false:1つ指定.
	[SerializeField] private UIButton_Custom m_scrButton;

	/// <summary>
	/// Passed as the first argument of baseSelectCB; Initialize resets it to 0, so SetPlayerId has
	/// to be called after Set to take effect.
	/// </summary>
	private int player_id = 0;			//別のプレイヤー所属ゲームモデルにいる場合.
	/// <summary>
	/// When true, EventSelect ignores taps and only the long-press path in EventPress reacts; only
	/// the master-row and gacha Set overloads can turn it on, and the UnitData path clears it.
	/// </summary>
	private bool m_bIsPressExclusive = false;

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps repeated disable and enable cycles, as
	/// in pooling, from attaching a second handler.
	/// </summary>
	private void OnEnable()
	{
		m_scrButton.m_ActionClick += this.EventSelect;
		m_scrButton.m_ActionPressDown += this.EventPress;
	}

	private void OnDisable()
	{
		m_scrButton.m_ActionClick -= this.EventSelect;
		m_scrButton.m_ActionPressDown -= this.EventPress;
	}

	/// <summary>キャラデータを設定</summary>
	public void Set(UnitData data, System.Action<UnitData> cb, System.Action<CharIcon> _cbIcon = null)
	{
		//表示するデータはnull許可しないが、外部からnullチェックなしで呼ばれる実装なのでここでチェックを行う.
		if( data == null )
		{
			// Returning before SetInternal leaves the earlier data, callbacks and overlays of a
			// reused icon untouched.
			return;
		}

		SetInternal(data, cb, _cbIcon);

		// Data is non-null here because SetInternal assigned the argument that was just checked.
		unit_iconRow row = Singleton<TableManager>.Instance.unit_iconList.GetRow(Data.Data.unit_id);

		if(row != null)
		{
			ItemIconManager.SetCharIcon(sprImg, Data.Data.unit_id, false);
		}
		else
		{
			// Without an icon row the frame toggles are hidden and the empty placeholder replaces
			// the sprite; every Set overload uses this same fallback.
			toggleBack.SetActive(false);
			toggleFront.SetActive(false);
			goEmpty.SetActive(true);
		}
	}
	private void SetInternal(UnitData data, System.Action<UnitData> cb, System.Action<CharIcon> _cbIcon = null)
	{
		// Initialize must come first: it clears every callback and data field, so only the
		// assignments made below stay active.
		Initialize();

		Data = data;
		//表示するデータはnull許可しないが、外部からnullチェックなしで呼ばれる実装なのでここでチェックを行う.
		if( Data == null )
		{
			return;
		}
		baseData = Data.Base;

		// The grade and sub_grade drive both the star color and the pip row; setSubGrade decides
		// which pips are lit.
		setRarity(Data.Data.grade, Data.Data.sub_grade);
		setSubGrade(Data.Data.grade, Data.Data.sub_grade);
		setAbilityPower(Data, null);
		SetLevel(Data.Data.level);

		m_bIsPressExclusive = false;
		this.selectCB = cb;
		this.selectIcon = _cbIcon;
	}

	/// <summary>
	/// Coroutine form of the UnitData Set; it has to be run with StartCoroutine, and the sprite
	/// appears only after SetCharIconAsync finishes.
	/// </summary>
	public IEnumerator SetAsync(UnitData data, System.Action<UnitData> cb, System.Action<CharIcon> _cbIcon = null)
	{
		SetInternal(data, cb, _cbIcon);

		unit_iconRow row = Singleton<TableManager>.Instance.unit_iconList.GetRow(Data.Data.unit_id);

		if (row != null)
		{
			yield return ItemIconManager.SetCharIconAsync(sprImg, Data.Data.unit_id, false);
		}
		else
		{
			toggleBack.SetActive(false);
			toggleFront.SetActive(false);
			goEmpty.SetActive(true);
		}
	}

	/// <summary>キャラアイコンを更新する</summary>
	public void RefreshIcon()
	{
		if (Data == null && baseData == null)
		{
			return;
		}
		// The sprite is reloaded from baseData.id, which the UnitData and master-row Set paths
		// fill; a missing icon row leaves the current image as it is, with no placeholder.
		unit_iconRow iconRow = Singleton<TableManager>.Instance.unit_iconList.GetRow(baseData.id);
		if (iconRow != null)
		{
			ItemIconManager.SetCharIcon(sprImg, baseData.id, false);
		}
	}

	/// <summary>キャラデータを設定（点滅選択決定周り無し）</summary>
	public void Set(master_unitRow data, System.Action<int, int> cb = null, bool _bIsPressExclusive = false)
	{
		// Used without any UnitData, so the display falls back to the row's initial grade, power
		// level 1 and no level text.
		SetInternal(data, cb, _bIsPressExclusive);

		//ユニットアイコン表示.
		unit_iconRow row = Singleton<TableManager>.Instance.unit_iconList.GetRow(data.id);

		if(row != null)
		{
			ItemIconManager.SetCharIcon(sprImg, data.id, false);
		}
		else
		{
			toggleBack.SetActive(false);
			toggleFront.SetActive(false);
			goEmpty.SetActive(true);
		}
	}
	private void SetInternal(master_unitRow data, System.Action<int, int> cb = null, bool _bIsPressExclusive = false)
	{
		Initialize();
		// baseData has to be assigned before setAbilityPower(1), which returns without changes
		// when baseData is null.
		baseData = data;
		// initial_grade is a key into gradeList; that row supplies the grade and sub-grade numbers
		// used for stars and pips.
		master_gradeRow row = Singleton<TableManager>.Instance.gradeList.GetRow(data.initial_grade);
		setRarity(row.grade_number, row.sub_grade_number);
		setSubGrade(row.grade_number, row.sub_grade_number);
		setAbilityPower(1);
		// Level 0 hides m_goNormal and leaves the level label empty.
		SetLevel(0);
		m_bIsPressExclusive = _bIsPressExclusive;
		this.baseSelectCB = cb;
	}

	/// <summary>
	/// Coroutine form of the master-row Set; the sprite is applied after SetCharIconAsync
	/// completes.
	/// </summary>
	public IEnumerator SetAsync(master_unitRow data, System.Action<int, int> cb = null, bool _bIsPressExclusive = false)
	{
		SetInternal(data, cb, _bIsPressExclusive);

		unit_iconRow row = Singleton<TableManager>.Instance.unit_iconList.GetRow(data.id);

		if (row != null)
		{
			yield return ItemIconManager.SetCharIconAsync(sprImg, data.id, false);
		}
		else
		{
			toggleBack.SetActive(false);
			toggleFront.SetActive(false);
			goEmpty.SetActive(true);
		}
	}

	/// <summary>gacha報酬データを設定</summary>
	public void Set(GachaUnit _cData, System.Action<GachaUnit> _cb = null, bool _bIsPressExclusive = false)
	{
		// A gacha reward carries only unit id, grade and sub-grade, so a temporary UnitData is
		// built just to feed setAbilityPower. Data and baseData stay null, which leaves
		// gachaSelectCB as the only callback EventSelect can reach.
		Initialize();

		gachaData = _cData;

		UnitData cUnitData = new UnitData( gachaData.unit_id, 150 );
		cUnitData.Data.grade = gachaData.grade;
		cUnitData.Data.sub_grade = gachaData.sub_grade;
		cUnitData.Data.power_level = 1;

		setRarity(gachaData.grade, gachaData.sub_grade);
		setSubGrade(gachaData.grade, gachaData.sub_grade);
		setAbilityPower(cUnitData, null);
		SetLevel(0);

		unit_iconRow row = Singleton<TableManager>.Instance.unit_iconList.GetRow(gachaData.unit_id);

		if(row != null)
		{
			ItemIconManager.SetCharIcon(sprImg, gachaData.unit_id, false);
		}
		else
		{
			toggleBack.SetActive(false);
			toggleFront.SetActive(false);
			goEmpty.SetActive(true);
		}

		// Set after Initialize so it survives; when true, taps are ignored and only a long press
		// reaches gachaSelectCB.
		m_bIsPressExclusive = _bIsPressExclusive;

		//コールバック設定.
		this.gachaSelectCB = _cb;
	}

	public void setRarity(int _nGrade, int _nSubGrade)
	{
		// Rarity states are zero-based: grade 1 selects state 0, grade 3 selects state 2.
		toggleRarity.SetToggleState(_nGrade - 1);
		toggleStarColor.SetToggleState(MonoSingletonDontDestroyed<GD>.Instance.GetSubGradeColor(_nGrade, _nSubGrade));
	}

	public void setSubGrade(int _nGrade, int _nSubGrade)
	{
		List<master_gradeRow> grades;

		// A grade missing from the dictionary, or one with no rows, leaves the pips as they were.
		if (Singleton<TableManager>.Instance.gradeDictionary.TryGetValue(_nGrade, out grades))
		{
			if (grades.Count > 0)
			{
				// All pips are hidden first so a reused icon keeps none from a grade with more
				// rows.
				for (int i = 0; i < goSubGradeIcon.Length; i++)
				{
					goSubGradeIcon[i].SetActive(false);
				}

				// A grade with N rows shows N-1 pips, and pip i is colored when sub_grade-1 > i:
				// with 4 rows and sub_grade 3, pips 0 and 1 are colored and pip 2 is shown with
				// its toggle disabled. Both pip arrays need at least N-1 entries.
				for (int i = 0; i < grades.Count-1; i++)
				{
					goSubGradeIcon[i].SetActive(true);

					if( _nSubGrade-1 > i )
					{
						toggleSubGradeIcon[i].enabled = true;
						toggleSubGradeIcon[i].SetToggleState( MonoSingletonDontDestroyed<GD>.Instance.GetSubGradeColor( _nGrade, _nSubGrade ) );
					}
					else
					{
						toggleSubGradeIcon[i].enabled = false;

					}
				}
			}
		}
	}

	public void setAbilityPower(UnitData _cUnit, master_unitRow _cRow = null)
	{
		// Color and level come from the unit's current power level: GetPowerColor_Level splits its
		// icon_color into a color name and a level, and the name is mapped to a color index.
		goAbility.SetActive(true);
		string colorName = string.Empty;
		int level = 0;
		int colorIndex = 0;

		if( _cUnit != null)
		{
			if(_cUnit.GetCurrentPowerLevel() != null)
			{
				GD.GetPowerColor_Level( _cUnit.GetCurrentPowerLevel().icon_color, ref colorName, ref level);
			}

			colorIndex = GD.GetGradeColorIndex( colorName );

			// Frame states run one ahead of the ring background: colorIndex 2 puts both frames in
			// state 3 and toggleAbilityBg in state 2.
			toggleBack.SetToggleState(colorIndex + 1);
			toggleFront.SetToggleState(colorIndex + 1);
			
		}
		else if( _cRow != null )
		{
			// setAbilityPower(1) reads baseData, not _cRow; back here level and colorIndex are
			// still 0, so the steps below hide the level badge and put the background in state 0.
			setAbilityPower(1);
		}

		// Level 0 hides the badge; level 2, for example, shows it in state 1.
		if (level == 0)
		{
			toggleAbilityLevel.SetActive(false);
		}
		else
		{
			toggleAbilityLevel.SetActive(true);
			toggleAbilityLevel.SetToggleState(level - 1);
		}

		toggleAbilityBg.SetToggleState(colorIndex);
	}

	public void setAbilityPower(int power)
	{
		if(baseData == null)
		{
			return;
		}

		goAbility.SetActive(true);
		string colorName = string.Empty;
		int level = 0;
		int colorIndex = 0;

		// The unit's role type picks the power-up list, and the row whose power_level equals power
		// is used; if several rows match, the last one wins.
		master_unit_role_typeRow cRoleType = Singleton<TableManager>.Instance.unit_role_typeList.GetRow(baseData.unit_role_type_id);
		master_power_upRow powerRow = null;
		List<master_power_upRow> powerTypeList = null;

		if (Singleton<TableManager>.Instance.powerDictionary.TryGetValue(cRoleType.type, out powerTypeList))
		{
            for (int i = 0; i < powerTypeList.Count; i++) 
			{
                if (powerTypeList[i].power_level == power)
                { 
                    powerRow = powerTypeList[i];
				}
            }
		}

		// With no matching row the ring stays active but none of its toggles change.
		if (powerRow == null)
		{
			return;
		}

		GD.GetPowerColor_Level(powerRow.icon_color, ref colorName, ref level);

		colorIndex = GD.GetGradeColorIndex(colorName);

		toggleBack.SetToggleState(colorIndex + 1);
		toggleFront.SetToggleState(colorIndex + 1);
		

		if (level == 0)
		{
			toggleAbilityLevel.SetActive(false);
		}
		else
		{
			toggleAbilityLevel.SetActive(true);
			toggleAbilityLevel.SetToggleState(level - 1);
		}

		toggleAbilityBg.SetToggleState(colorIndex);
	}
	
	/// <summary>ユニットが選択された時に呼ばれるコールバックを設定します</summary>
	public void SetSelectCB(System.Action<UnitData> cb)
	{
		selectCB = cb;
	}

	/// <summary>ユニットが長押しされた際に呼ばれるコールバックを設定します</summary>
	public void SetPressCB(System.Action _Action)
	{

	}

	/// <summary>
	/// Returns a reused icon to a blank state: clears data, callbacks and player_id, hides the
	/// overlays, restores scale 1, color and collider, and shows the grade and frame toggles.
	/// </summary>
	private void Initialize()
	{
		Data = null;
		baseData = null;
		gachaData = null;
		selectCB = null;
		baseSelectCB = null;
		gachaSelectCB = null;
		selectIcon = null;
		player_id = 0;

		this.goRoot.transform.localScale = Vector3.one;
		selectToggle = false;
		goCheck.SetActive(false);
		goSelect.SetActive(false);
		goBadgeBG.SetActive(false);
		goBadgeLamp.SetActive(false);
		goEventMVP.SetActive(false);
		goEventLvUp.SetActive(false);
		goEventMaster.SetActive(false);
		goExpBar.SetActive(false);
		goEmpty.SetActive(false);
		goUnlock.SetActive(false); 
		goForceJoin.SetActive(false);
		goNotAllow.SetActive(false);
		goGrade.SetActive(true);
		SetSize(1.0f);
		SetGrayScale(false);
		toggleFront.SetActive(true);
		toggleBack.SetActive(true);
		SetColliderEnable(true);
		labelLevel.text = string.Empty;
	}
	public void setBadgeBGEnable(bool _bIsEnable)
	{
		goBadgeBG.SetActive(_bIsEnable);
		goBadgeLamp.SetActive(false);
	}
	/// <summary>
	/// Turning the badge off hides only the lamp and keeps the background, which
	/// setBadgeBGEnable(false) removes.
	/// </summary>
	public void setBadgeEnable(bool _bIsEnable)
	{
		if (_bIsEnable)
		{
			goBadgeBG.SetActive(true);
			goBadgeLamp.SetActive(true);
		}
		else
		{
			goBadgeLamp.SetActive(false);		
		}
	}

	/// <summary>タッチされたらコールバック呼ぶだけ</summary>
	private void EventSelect()
	{
		// An exclusive icon ignores taps entirely; EventPress still handles long presses.
		if(m_bIsPressExclusive)
		{
			return;
		}

		// In multi-select mode a tap on a selected icon reports it through selectCB and deselects
		// it, while a tap on an unselected icon only marks it, with no callback.
		Debug.Log(SB.Str("eventselect:"));

		//複数選択指定の場合.
		if(selectToggle)
		{
			//(選択)状態の場合.
			if(GetSelect())
			{
				//(選択)コールバック呼び出し.
				if (selectCB != null && Data != null)
				{
					selectCB(Data);
				}
				
				//選択解除.
				SetSelect(false);
			}
			//(非選択)状態の場合.
			else
			{
				//選択.
				SetSelect(true);
			}
		}
		//どちらか一方.
		else
		{
			// In single mode selectIcon, when set, gets the icon first; then only the first
			// available of selectCB (which also needs Data), baseSelectCB and gachaSelectCB is
			// called.
			if(selectIcon != null)
			{
				selectIcon(this);
			}
			
			if (selectCB != null && Data != null)
			{
				selectCB(Data);
			}else if(baseSelectCB != null)
			{
				// player_id is 0 unless SetPlayerId was called after the last Set.
				baseSelectCB(player_id, baseData.id);
			}else if (gachaSelectCB != null) {
				gachaSelectCB(gachaData);
			}
		}

		// The click sound plays for unit and master-row icons, also when a multi-select tap only
		// marked the icon, but not for gacha icons.
		if(selectCB != null || baseSelectCB != null)
		{
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play("click_ok", 0);
		}
	}

	/// <summary>長押しされたらコールバック呼ぶだけ</summary>
	private void EventPress()
	{
		Debug.Log("eventPress");
		// A long press calls the master-row and gacha callbacks but not selectCB, and is not
		// blocked by m_bIsPressExclusive; unlike a tap, both can fire if both are set.
		if (baseSelectCB != null && baseData != null)
		{
			baseSelectCB(player_id, baseData.id);
		}
		if (gachaSelectCB != null && gachaData != null)
		{
			gachaSelectCB(gachaData);
		}

	}

	/// <summary>大きさ設定</summary>
	public void SetSize(float scale)
	{
		goRoot.transform.localScale = new Vector3(scale, scale, scale);
	}

	/// <summary>装備チェックのエフェクト(purple)</summary>
	public void SetCheck(bool check)
	{
		goCheck.SetActive(check);
	}

	/// <summary>装備済みチェックのエフェクト(yellow)</summary>
	public void SetSelect(bool check)
	{
		goSelect.SetActive(check);
	}

	/// <summary>装備済みチェックの取得</summary>
	public bool GetSelect()
	{
		// Selection is stored only as goSelect's active flag; there is no separate field.
		return goSelect.activeSelf;
	}

	/// <summary>カードチェックの取得</summary>
	public bool GetCheck()
	{
		return goCheck.activeSelf;
	}

	/// <summary>複数選択指定のキャラアイコンの場合True, 1つ指定の場合False.</summary>
	public void SetSelectToggleIcon( bool value )
	{
		selectToggle = value;
	}

	/// <summary>
	/// キャラアイコンのこのイベントを有効化・無効化
	/// </summary>
	public void SetColliderEnable(bool enable)
	{
		// The collider sits on the sprite object; an icon without one is left as it is.
		BoxCollider boxCollider = sprImg.GetComponent<BoxCollider>();
		if(boxCollider != null)
		{
			boxCollider.enabled = enable;
		}
	}

	// 別のプレイヤー所属のゲームモデルのアイコンの場合設定する.
	public void SetPlayerId(int id)
	{		
		this.player_id = id;		
	}

	/// <summary>濁りの有無設定</summary>
	public void SetGrayScale(bool value)
	{

		sprImg.Grayscale = value;
		toggleFront.Grayscale = value;
		toggleBack.Grayscale = value;
		toggleAbilityBg.Grayscale = value;
		toggleAbilityLevel.Grayscale = value;
		toggleStarColor.Grayscale = toggleRarity.Grayscale = value;
	}

	// レベル設定
	public void SetLevel( int _nLevel )
	{
		// Only positive levels show m_goNormal, while any non-zero level gets text: SetLevel(12)
		// shows "Lv 12", SetLevel(0) hides the object and clears the label.
		if(_nLevel > 0)
		{
			m_goNormal.SetActive(true);
		}
		else
		{
			m_goNormal.SetActive(false);
		}

		labelLevel.text = _nLevel != 0 ? SB.Str( "Lv ", _nLevel ) : string.Empty;
	}

	/// <summary>リザルトのMVPエフェクトの設定</summary>
	public void SetEventMvp(bool flag)
	{
		goEventMVP.SetActive(flag);
	}

	/// <summary>リザルトのMVPエフェクトのdepth設定</summary>
	public void SetEventMvpPanel(UIPanel parentPanel)
	{
		// Each UIPanel under the MVP effect is placed one depth above parentPanel so the effect
		// draws over that panel.
		UIPanel[] listPanel = goEventMVP.GetComponentsInChildren<UIPanel>();
		if (listPanel != null)
		{
			for (int i = 0; i < listPanel.Length; i++)
			{
				listPanel[i].depth = parentPanel.depth + 1;
			}
		}
	}
	
	/// <summary>経験値バー(黄色いバー)の設定</summary>
	public void SetExpBar( bool flag )
	{
		goExpBar.SetActive( flag );
	}

	/// <summary>レベルアップエフェクトの設定</summary>
	public void SetEventLvUp (bool flag)
	{
		goEventLvUp.SetActive(flag);
	}

	/// <summary> 経験値バー </summary>
	public void SetSliderExpBar( float value )
	{
		sliderExpBar.value = value ;
	}

	/// <summary>ロック、アンロック</summary>
	public void SetUnlock(bool flag)
	{
		goUnlock.SetActive(flag);
	}

	public void SetNotAllow(bool flag)
	{
		goNotAllow.SetActive(flag);
	}

	/// <summary>
	/// Reads the overlay's own active flag, so it reflects the last SetNotAllow or the reset in
	/// Initialize.
	/// </summary>
	public bool isNotAllow
	{
		get{
			return goNotAllow.activeSelf;
		}
	}

	public void SetForceJoin(bool flag)
	{
		goForceJoin.SetActive(flag);
	}

	public void SetGrade(bool value)
	{
		goGrade.SetActive(value);
	}
}
