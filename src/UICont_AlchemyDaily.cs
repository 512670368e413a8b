/*
 * Shows two paid facility slots in the alchemy content, each with a lock panel, remaining term,
 * stored amount and collect button. setEnable sets the subtitle and runs coRefreshContent under
 * TransparentLoading; it fills both names and calls setDataUI, which reads mining data and the
 * facility table. Awake binds the buttons by array index: slot 0 uses info[0] and facility id 4,
 * slot 1 uses info[1] and id 5. Collecting waits for the server request, then shows a popup with
 * the amount.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class UICont_AlchemyDaily : UIContent
{
	/// <summary>
	/// Each array below holds one entry per slot; setDataUI indexes them with the same i it uses
	/// for cData.info and cData.facility.
	/// </summary>
	[SerializeField] UILabel 	m_labelSubTitle;
	// 소금 제조소 		각 2개
	[SerializeField] UILabel[] 	m_labelFactoryName;
	// 결제 해금 중지 UI
	[SerializeField] GameObject[] 	m_goLock;
	// 결제 해금 UI
	[SerializeField] GameObject[] 	m_goUnLock;
	[SerializeField] UILabel[] 	m_labelLockPaymentRelease;	//	[0] : 해금시 필요한 결제
	[SerializeField] UIButton[]	m_btnLockPayment;	// [0] : 함수 EventPayment_01
						// [1] : 함수 EventPayment_02
	[SerializeField] UILabel[] 	m_labelLockPayment;	//	결제해금 단어 표시
	[SerializeField] UILabel[] 	m_labelLockStop;	//	중지 단어 표시
	[SerializeField] UILabel[] 	m_labelULRemainDay;	//	20일 남음
	[SerializeField] UILabel[] 	m_labelULSaveStone;	//	보관 소금 : 
	[SerializeField] UILabel[] 	m_labelULSaveStoneCnt;	//	25∕∕25 (2배 보유가능)
	[SerializeField] UILabel[] 	m_labelULTip;		//	보관한도는 2배로 늘어나며, 하루 1회 소금채굴을 추가 획득 합니다.
	[SerializeField] UIButton[] 	m_btnULGet;		//	채굴된 소금수령
	[SerializeField] UILabel[] 	m_labelULGet;		//	수령하기
	[SerializeField] UIStateToggle[] m_toggleBadge;

	void Awake()
	{
		// Binding by fixed index needs elements 0 and 1 in both button arrays.
		NGUIExtensions.SetEventOnClick(m_btnLockPayment[0], EventPayment_01);
		NGUIExtensions.SetEventOnClick(m_btnLockPayment[1], EventPayment_02);
		NGUIExtensions.SetEventOnClick(m_btnULGet[0], EventGetCash_01);
		NGUIExtensions.SetEventOnClick(m_btnULGet[1], EventGetCash_02);
		
		GlobalUtils.SetUISound(gameObject);
	}

	public override void setEnable(object _obj = null)
	{
		base.setEnable(_obj);

        m_labelSubTitle.text = SystemString.Get("msg_alchemy_cash_subtitle");

		TransparentLoading.Process(true, coRefreshContent());
	}

    public override void setDisable()
	{
		base.setDisable();
	}

	/// <summary>
	/// 이 컨텐츠 본연의 UI를 갱신하는 함수.
	/// </summary>
	protected override IEnumerator coRefreshContent()
	{
		// Both slots share one format string, filled with 1 and 2.
		m_labelFactoryName[0].text	= SB.FormatStr(SystemString.Get("word_alchemy_cash_title"), 1);
		m_labelFactoryName[1].text	= SB.FormatStr(SystemString.Get("word_alchemy_cash_title"), 2);
		setDataUI();

		yield return null;
	}

	private void setDataUI()
	{
		MiningCampTopData cData = MonoSingleton<AlchemyDataProcess>.Instance.getMiningData();
		// The first pass sets every slot to locked with payment text; the second pass unlocks a
		// slot only while its term is still running.
		for ( int i = 0; i < cData.info.Count; ++i)
		{
			m_goLock[i].SetActive(true);
			m_goUnLock[i].SetActive(false);
			m_labelLockPaymentRelease[i].text = SB.FormatStr(SystemString.Get("msg_payment_release"), cData.info[i].remaining);
			m_labelLockPayment[i].text = SystemString.Get("word_paid_pf_coin_buy");
			m_labelULRemainDay[i].text = SystemString.Get("msg_stopping");
		}

		for (int i = 0; i < cData.facility.Count; ++i)
		{	
			master_facilityRow row = Singleton<TableManager>.Instance.facilityList.GetRow(cData.facility[i].facility_id);
			m_labelULSaveStone[i].text	= SB.FormatStr(SystemString.Get("msg_save_stone"),	" :");
			// Wraps the count in an NGUI colour tag; 10 stored with a cap of 25 gives
			// "[ffd905]10/25" inside the word_count format.
			m_labelULSaveStoneCnt[i].text	= SB.FormatStr(SystemString.Get("word_count"),		"[ffd905]" + cData.facility[i].production_volume +"/"+ row.product_store_amount);
			m_toggleBadge[i].SetToggleState(0);

			// 채굴된 소금 수령 숫자 이미지 띄우기
			if (cData.facility[i].production_volume > 0)
			{
				// The badge is lit only when there is something to collect.
				m_toggleBadge[i].SetToggleState(1);
			}
			m_labelULTip[i].text		= SystemString.Get("msg_save_stone_limit_tip");
			
			// 날짜 체크 처리
			if (string.IsNullOrEmpty(cData.facility[i].valid_term) == false)
			{
				var EndDate = System.DateTime.Parse(cData.facility[i].valid_term);
				var CurDate = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
				var RemainDate = EndDate - CurDate;

				int Hour = RemainDate.Hours;
                
				// Shows the largest non-zero unit through the same format: 2 days 5 hours shows 2,
				// 5 hours shows 5, and anything under an hour shows 1. A term at or past server
				// time matches no branch, so the slot stays locked from the first pass.
				if (RemainDate.Days > 0)
				{
					m_labelULRemainDay[i].text = SB.FormatStr(SystemString.Get("msg_remain_day"), RemainDate.Days);
					m_goLock[i].SetActive(false);
					m_goUnLock[i].SetActive(true);
				}
				else if (RemainDate.Hours > 0)
				{
					m_labelULRemainDay[i].text = SB.FormatStr(SystemString.Get("msg_remain_day"), RemainDate.Hours);
					m_goLock[i].SetActive(false);
					m_goUnLock[i].SetActive(true);
				}
				else if (RemainDate.Minutes > 0 || RemainDate.Seconds > 0)
				{
					m_labelULRemainDay[i].text = SB.FormatStr(SystemString.Get("msg_remain_day"), 1);
					m_goLock[i].SetActive(false);
					m_goUnLock[i].SetActive(true);
				}
			}
			else
			{
				// A facility with no term stays locked.
				m_goLock[i].SetActive(true);
				m_goUnLock[i].SetActive(false);
			}

			m_labelULGet[i].text	= SystemString.Get("word_collect");
		}
		
	}

	//==============================================================
	// EventLock
	#region
	private void EventPayment_01(GameObject _go)
	{
		// Opens the not-enough-cash popup with the slot's remaining value from info[0].
		MiningCampTopData cData = MonoSingleton<AlchemyDataProcess>.Instance.getMiningData();
		UIPopup_NotEnoughCash popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughCash>(PopupType.NotEnoughCash);
		if(popup != null)
		{
			popup.Set(cData.info[0].remaining);
		}
	}

    void EventPayment_02(GameObject _go)
    {
        MiningCampTopData cData = MonoSingleton<AlchemyDataProcess>.Instance.getMiningData();
        UIPopup_NotEnoughCash popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughCash>(PopupType.NotEnoughCash);
        if (popup != null)
        {
            popup.Set(cData.info[1].remaining);
        }
    }

    /// <summary>
    /// Same popup as the payment button, but only after the player facility matching
    /// info[0].facility_id is found; it returns quietly if the list is null or nothing matches.
    /// </summary>
    private void EventRelease_01(GameObject _go)
	{
		MiningCampTopData cData = MonoSingleton<AlchemyDataProcess>.Instance.getMiningData();
		if ( cData.facility == null )
		{
			return;
		}

		PlayerFacility facility;
		facility = cData.facility.Find(x => x.facility_id == cData.info[0].facility_id);

		if ( facility == null )
		{
			return;
		}

		UIPopup_NotEnoughCash popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughCash>(PopupType.NotEnoughCash);
		if(popup != null)
		{
			popup.Set(cData.info[0].remaining);
		}
	}

	/// <summary>
	/// Slot 1 counterpart of EventRelease_01, using info[1].
	/// </summary>
	private void EventRelease_02(GameObject _go)
	{
		MiningCampTopData cData = MonoSingleton<AlchemyDataProcess>.Instance.getMiningData();
		if ( cData.facility == null )
		{
			return;
		}

		PlayerFacility facility;
		facility = cData.facility.Find(x => x.facility_id == cData.info[1].facility_id);
		
		if ( facility == null )
		{
			return;
		}
		
		UIPopup_NotEnoughCash popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughCash>(PopupType.NotEnoughCash);
		if(popup != null)
		{
			popup.Set( cData.info[1].remaining);
		}
	}
	#endregion
	//==============================================================

	//==============================================================
	// Event Get Cash
	#region
	private IEnumerator coFacilityCash(int _nFacilityID, int _nUnitID, int _nCash)
	{
		yield return MonoSingleton<APIRequest>.Instance.coFacilityGetFacilityProductions(_nFacilityID.ToString());

		master_facilityRow row = Singleton<TableManager>.Instance.facilityList.GetRow( _nFacilityID );
		if ( row != null )
			FacilityProcess.PlayProductionSound( row.target_product );

		UIPopup_AlchemyDailyGet popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_AlchemyDailyGet>(PopupType.AlchemyDailyGet);
		if(popup != null)
		{
			popup.Set(_nUnitID, _nCash);
		}
	}

	void EventGetCash_01(GameObject _go)
	{
		MiningCampTopData cData = MonoSingleton<AlchemyDataProcess>.Instance.getMiningData();
		// Slot 0 collects from facility id 4; nothing happens if it is absent or has produced
		// nothing.
		PlayerFacility facility = cData.facility.Find(x => x.facility_id == 4);
		if (facility != null)
		{
			if(facility.production_volume > 0)
			{
				TransparentLoading.Process(true, coFacilityCash(facility.facility_id, 1, facility.production_volume));
			}
		}
	}

	void EventGetCash_02(GameObject _go)
	{
		MiningCampTopData cData = MonoSingleton<AlchemyDataProcess>.Instance.getMiningData();
		// Slot 1 collects from facility id 5 under the same conditions.
		PlayerFacility facility = cData.facility.Find(x => x.facility_id == 5);
		if (facility != null)
		{
			if (facility.production_volume > 0)
			{
				TransparentLoading.Process(true, coFacilityCash(facility.facility_id, 2, facility.production_volume));
			}					
		}
	}

	
	#endregion
	//==============================================================

	/// <summary>
	/// 도움말 클릭 시 팝업 호출
	/// </summary>
	/// <param name="_go"></param>
	private void EventHelp(GameObject _go)
	{
		// Opens article 6 through the same call the banners use for URL rows.
		GLink.sharedInstance().executeArticle(6);
	}
}
