/*
 * Shows one unit's battle result: a pooled character icon whose experience bar fills over two
 * seconds with level-ups on the way, plus an equipment row that marks pieces reaching mastery. Set
 * takes an icon from the UI pool, fills it and starts the experience coroutine, and setEquip
 * starts the equipment coroutine on its own. Both coroutines drive the pooled icon and UI, so
 * OnDisable stops them before Release hands the icon back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CharIcon_BattleResult : MonoBehaviour 
{
    public Transform tsm_CharIcon;

    private CharIcon charIcon;
	private GameObject goCharIcon;
	//バトルリザルト専用の装備アイコンrootオブジェクト.
	[SerializeField] private GameObject m_goEquipRoot;
	//バトルリザルト専用の装備アイコン別状態のオブジェクト.
	[SerializeField] private UIStateToggle[] m_toggleEquip;
	//バトルリザルト専用の装備アイコン枠オブジェクト.
	[SerializeField] private GameObject[] m_goEquipEff;
	//バトルリザルト専用の装備アイコン枠状態のオブジェクト.
	[SerializeField] private UIStateToggle[] m_toggleEquipEff;
    [NonSerialized]
	public PlayerUnit Data;

	private void OnDisable()
	{
		StopAllCoroutines();
		Release();
	}


	public void Release()
	{
		// goCharIcon holds one pooled icon at a time, so each Set should be paired with a Release
		// under the same prefab path.
		MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", goCharIcon, false);
		goCharIcon = null;
	}


	public void Set(PlayerUnit data, int _nGetExp = 0, bool isMvp = false)
    {
		//表示するデータはnull許可しないが、外部からnullチェックなしで呼ばれる実装なのでここでチェックを行う.
		Data = data;
		if( Data == null )
		{
			return;
		}

		goCharIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", tsm_CharIcon);
		 charIcon = goCharIcon.GetComponent<CharIcon>();

		// The icon gets a UnitData built from the PlayerUnit and null callbacks, so tapping it
		// does nothing.
		UnitData setcData = new UnitData(Data);
		charIcon.Set(setcData, null, null);
		charIcon.SetEventMvp(isMvp);
		StartCoroutine(coExpUp(data, _nGetExp));
	}

	/// <summary>resultのmvpエフェクトのdepth設定</summary>
	public void setMvpPanel(UIPanel parentPanel)
	{
		charIcon.SetEventMvpPanel(parentPanel);
	}


	private void Update()
	{
		// Releasing keypad 0 shows the same MASTER fly text as coEquipCheck, with 1.0 instead of
		// 0.0 as the sixth argument.
		if(Input.GetKeyUp(KeyCode.Keypad0))
		{
			FlyText.Create(FlyText.Type.EquipMaster, m_goEquipRoot, "MASTER",transform, UICamera.mainCamera, 1.0f, 1.0f);
		}
	}
	/// <summary>装備の熟練値チェック</summary>
	public void setEquip( PlayerUnitEquipment[] _cEquipData, int _nExp )
	{
		StartCoroutine( coEquipCheck( _cEquipData, _nExp ) );
	}
	/// <summary>
	/// The equipment arrays are indexed by slot, so each needs at least as many entries as
	/// _cEquipData.
	/// </summary>
	private IEnumerator coEquipCheck(PlayerUnitEquipment[] _cEquipData, int _nExp)
	{
		bool bMaster = false;
		List<int> listMasterEff = new List<int>();
		
		for(int i = 0; i < _cEquipData.Length; i++)
		{
			// A pooled row drops the master effect of an earlier result.
			m_goEquipEff[i].SetActive( false );
			if(_cEquipData[i] != null)
			{
				if(_cEquipData[i].is_master == TableCode.YesNo.YES)
				{
					//すでに熟練度マスター
					m_toggleEquip[i].SetToggleState((int)EQUIPMENT_EXP_TYPE.MASTER);
				}
				else
				{
					EquipmentBase cEquipData = MonoSingleton<EquipmentDataProcess>.Instance.GetEquipment( _cEquipData[i].player_equipment_id );
					// A piece reaches mastery when its proficiency plus this battle's exp meets
					// the base requirement: 80 + 30 against 100 qualifies. It shows VALID first
					// and switches to MASTER after the wait below.
					if( cEquipData != null && _cEquipData[i].proficiency + _nExp >= cEquipData.Base.proficiency )
					{
						//装備たどりつく.
						m_toggleEquip[i].SetToggleState((int)EQUIPMENT_EXP_TYPE.VALID);
						listMasterEff.Add( i );
						bMaster = true;
					}
					else
					{
						m_toggleEquip[i].SetToggleState((int)EQUIPMENT_EXP_TYPE.VALID);
					}
				}
			}
			else
			{
				m_toggleEquip[i].SetToggleState((int)EQUIPMENT_EXP_TYPE.INVALID);
			}
		}

		// This wait lets the plain states show before any mastery effect appears.
		yield return new WaitForSeconds( 1.0f );	//表示後のwait
		
		for(int i = 0; i < listMasterEff.Count; i ++)
		{
			int index = listMasterEff[i];
			m_goEquipEff[index].SetActive( true );
			m_toggleEquip[index].SetToggleState((int)EQUIPMENT_EXP_TYPE.MASTER);
			m_toggleEquipEff[index].SetToggleState((int)EQUIPMENT_EXP_TYPE.MASTER);
		}
		

		// After this second wait a single MASTER fly text is shown, however many pieces reached
		// mastery.
		yield return new WaitForSeconds( 1.0f );	//熟練度最大表示まち
		
		if(bMaster)
		{
			FlyText.Create(FlyText.Type.EquipMaster, m_goEquipRoot, "MASTER",transform, UICamera.mainCamera, 0.0f, 1.0f);
		}
	}

	/// <summary>経験値の上げ下げ</summary>
	private IEnumerator coExpUp(PlayerUnit _cUnit, int _nGetExp)
	{
		charIcon.SetExpBar(true);
		charIcon.SetEventLvUp(false);

		// Exp is added at _nGetExp / 2 per second for two seconds and clamped to exp + gain: from
		// 100 with a gain of 50 at 0.02 s per frame, each frame adds 0.5.
		int UnitExp = _cUnit.exp;
		float _fGetExp = _nGetExp;
		
		float fCurExp = UnitExp;
		float max_duration = 2f;
		float duration = max_duration;
		
		int maxUnitExp = (int)fCurExp + _nGetExp;
		int curUnitLevel = _cUnit.level;
		// Row L holds the exp at which level L starts, so the bar spans from the current level's
		// row to the next one's.
		master_unit_expRow cNextExp = Singleton<TableManager>.Instance.unit_expList.GetRow(_cUnit.level + 1);
		master_unit_expRow cCurExp = Singleton<TableManager>.Instance.unit_expList.GetRow(_cUnit.level);

		while (duration > 0)
		{
			float elaps = _fGetExp * Time.deltaTime / max_duration;
			if (fCurExp + elaps > maxUnitExp)
			{
				elaps = maxUnitExp - fCurExp;
			}
			fCurExp += elaps; 
			duration -= Time.deltaTime;

			// Crossing the next threshold finds the first row above the new exp, and its id minus
			// one becomes the level, but only up to the account's level. Past that cap exp is held
			// one below the threshold, so the bar stops just short of full.
			if(fCurExp >= cNextExp.threshold_exp)
			{
				master_unit_expRow cNewExp = GetNextLvExp(fCurExp);

				if(cNewExp.id - 1 <= MonoSingleton<AccountManager>.Instance.MyPageData.level)
				{
					cNextExp = cNewExp;
					curUnitLevel = cNextExp.id - 1;
					cCurExp = Singleton<TableManager>.Instance.unit_expList.GetRow(curUnitLevel);

					charIcon.SetLevel(curUnitLevel);
					charIcon.SetEventLvUp(true);
				}
				else if( fCurExp > cNextExp.threshold_exp - 1 )
				{
					fCurExp = cNextExp.threshold_exp - 1;
				}
			}

			long lCurLvExp = 0;
			if( cCurExp != null )
			{
				lCurLvExp = cCurExp.threshold_exp;
			}

			// Bar fill is progress inside the current level: with thresholds 100 and 200 and exp
			// 150, the slider gets 0.5. A missing current row counts as 0.
			float nDummyExp = fCurExp - lCurLvExp;
			float lDummyMaxExp = cNextExp.threshold_exp - lCurLvExp;
			charIcon.SetSliderExpBar(nDummyExp / lDummyMaxExp);

			if(duration <= 0)
			{
				Debug.Log("Exp Add End");
			}
			// Waits one frame, so the loop runs once per frame for about two seconds.
			yield return 0;
		}
	}

	/// <summary>次のレベルの経験値所得</summary>
	public master_unit_expRow GetNextLvExp(float curExp)
	{
		// Returns the first row, in the dictionary's iteration order, whose threshold is above
		// curExp; when none is, it returns the last row visited, and null for an empty table.
		master_unit_expRow data = null;
		
		foreach (KeyValuePair<int, master_unit_expRow> kvp in GCFreeDictionaryIterator.GCFreeIterator<int, master_unit_expRow>(Singleton<TableManager>.Instance.unit_expList.Data))
		{
			data = kvp.Value;
			if(curExp < kvp.Value.threshold_exp)
			{
				return kvp.Value;
			}
		}
		return data; //最大
	}
}
