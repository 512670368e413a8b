/*
 * Displays one present-box entry in a recycled scroll list and hands the entry back through a
 * callback when its receive button is pressed. Set first clears the row and returns any pooled
 * reward icon. It then picks the item or equipment display, fills the title and caption, and
 * chooses by present type between the receive button and the disabled received state. The date and
 * the remaining-time countdown come from two helpers; the countdown runs as a coroutine that
 * refreshes its label every ten seconds until the limit passes. Clearing also runs when the object
 * is disabled or its UI resources are released, so a reused row starts empty.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プレゼントボックススクローラーアイテム
/// </summary>
public class UIScr_PresentItem : UIRecycleScrollItem
{
	[SerializeField] private UILabel	m_labelContent		= null;
	[SerializeField] private UILabel	m_labelDetailCont	= null;
	[SerializeField] private UILabel	m_labelReceiveDate	= null;
	[SerializeField] private UILabel	m_labelLimitTimeTitle	= null;
	[SerializeField] private UILabel	m_labelLimitTime	= null;
	[SerializeField] private UIButton	m_btnGet			= null;
	[SerializeField] private UILabel	m_labelGet			= null;
	[SerializeField] private GameObject	m_goDisableBtn		= null;
	[SerializeField] private UILabel	m_labelDisableBtn	= null;
	[SerializeField] private GameObject m_goInfo			= null;

	/// <summary>
	/// Pooled reward icon taken in Set; null while none is held, and returned by setInit under the
	/// same prefab path it was taken with.
	/// </summary>
	private GameObject		m_goRewardIcon	= null;
	private PlayerPresent	m_cData			= null;
	private Action<PlayerPresent> m_Action	= null;
	/// <summary>
	/// Running countdown started by setLimitDate, kept so a later Set can stop it before starting
	/// another.
	/// </summary>
	private Coroutine		m_coLimitDate	= null;
	private UIPopup_ItemDetail.ItemType		m_eType			= UIPopup_ItemDetail.ItemType.Item;

	private void Awake()
	{
		// Wired once; the click reaches whatever callback Set last stored in m_Action.
		m_btnGet.SetEventOnClick( EventGet );

		GlobalUtils.SetUISound( this.gameObject );
	}

	private void OnDisable()
	{
		setInit();
	}

#region UIリソース解放
	public override void OnReleaseUIResources()
	{
		setInit();
	}
#endregion // UIリソース解放

	/// <summary>
	/// Empties every label and hides the receive button; the icon is returned only if one is held,
	/// and the field is nulled so a second call does not return it twice.
	/// </summary>
	private void setInit()
	{
		m_labelContent.text		= string.Empty;
		m_labelDetailCont.text	= string.Empty;
		m_labelReceiveDate.text	= string.Empty;
		m_labelLimitTimeTitle.text	= string.Empty;
		m_labelLimitTime.text	= string.Empty;
		m_labelGet.text			= string.Empty;
		m_btnGet.gameObject.SetActive( false );
		if( m_goRewardIcon != null )
		{
			UIPool.Instance.Return( "UI/Prefab/RewardIcon", m_goRewardIcon );
			m_goRewardIcon = null;
		}
	}

	//==============================
	// public
	//==============================
	/// <summary>
	/// セット
	/// </summary>
	/// <param name="_cData">情報</param>
	/// <param name="_eType">種別</param>
	public void Set( PlayerPresent _cData, PresentType _eType, Action<PlayerPresent> _Action )
	{
		// Clearing comes first, so a null present leaves an empty row while m_cData and m_Action
		// keep their previous values.
		setInit();
		if( _cData == null )
			return;
		
		m_cData = _cData;
		m_Action = _Action;

		// An entry with item_id 0 is treated as equipment and shown from equipment_id; for
		// equipment the count is also passed to SetEquipCount.
		if( m_cData.item_id != 0 )
		{
			m_eType = UIPopup_ItemDetail.ItemType.Item;
		}
		else
		{
			m_eType = UIPopup_ItemDetail.ItemType.Equip;
		}

		m_goRewardIcon = UIPool.Instance.GetGameObject( "UI/Prefab/RewardIcon", m_goInfo.transform );
		RewardIcon iRewardIcon = m_goRewardIcon.GetComponent<RewardIcon>();
		switch( m_eType )
		{
			case UIPopup_ItemDetail.ItemType.Item:
				iRewardIcon.SetItem( m_cData.item_id, m_cData.count, Singleton<GlobalUtils>.Instance.cbTabItemDetail );
				break;

			case UIPopup_ItemDetail.ItemType.Equip:
				iRewardIcon.SetEquipment( m_cData.equipment_id, m_cData.count, Singleton<GlobalUtils>.Instance.cbTabEquipmentDetail );
				iRewardIcon.SetEquipCount( true, m_cData.count );
				break;
		}

		m_labelContent.text		= m_cData.title;
		m_labelDetailCont.text	= m_cData.caption;

		// Limit and NoLimit both show the receive button and the creation date, but only Limit
		// starts a countdown; Receive shows the disabled button with the completion text and the
		// received time instead.
		switch( _eType )
		{
			case PresentType.Limit:	// 期限あり
				m_labelGet.text = SystemString.Get( "word_reception" );
				m_btnGet.gameObject.SetActive( true );
				m_goDisableBtn.SetActive( false );
				setDate( m_cData.created.date );
				setLimitDate( m_cData.limit_time );
				break;
			
			case PresentType.NoLimit:	// 期限なし
				m_labelGet.text = SystemString.Get( "word_reception" );
				m_btnGet.gameObject.SetActive( true );
				m_goDisableBtn.SetActive( false );
				setDate( m_cData.created.date );
				setLimitDate( null );
				break;
			
			case PresentType.Receive:		// 受け取り済み
				m_labelDisableBtn.text = SystemString.Get( "word_reception_complete" );
				m_btnGet.gameObject.SetActive( false );
				m_goDisableBtn.SetActive( true );
				setDate( m_cData.received_time );
				setLimitDate( null );
				break;
		}
	}

	//---------------------------------------
	// Private;
	//---------------------------------------
	/// <summary>
	/// 受取期限セット
	/// </summary>
	private void setDate( string _strDate )
	{
		// Null or empty input blanks the label instead of being parsed.
		if( string.IsNullOrEmpty( _strDate ) )
		{
			m_labelReceiveDate.text	= string.Empty;
		}
		else
		{
			// DateTime.Parse uses the current culture and throws on text it cannot read; the
			// fields are printed without zero padding, so month 3 and minute 7 appear as 3 and 7.
			DateTime zDate = DateTime.Parse( _strDate );
			string strCont = string.Format( "{0}-{1}-{2} {3}:{4}",
				zDate.Year, zDate.Month, zDate.Day,
				zDate.Hour, zDate.Minute
				);

			m_labelReceiveDate.text = strCont;
		}
	}

	/// <summary>
	/// 有効期間セット
	/// </summary>
	private void setLimitDate( string _strDate )
	{
		// Stopping the previous countdown first keeps a single coroutine writing m_labelLimitTime.
		if( m_coLimitDate != null )
		{
			StopCoroutine( m_coLimitDate );
			m_coLimitDate = null;
		}

		// With no limit, both the title and the time label are blanked and no coroutine starts.
		if( string.IsNullOrEmpty( _strDate ) )
		{
			m_labelLimitTimeTitle.text	= string.Empty;
			m_labelLimitTime.text		= string.Empty;
			return;
		}

		m_labelLimitTimeTitle.text	= SystemString.Get( "word_next" );

		if( string.IsNullOrEmpty( _strDate )  )
			return;

		m_coLimitDate = StartCoroutine( coLimitDate( _strDate ) );
	}

	private IEnumerator coLimitDate( string _strDate )
	{
		// The limit is parsed once, and each pass compares it with the server time rather than the
		// device clock.
		DateTime	zLimitDate	= DateTime.Parse( _strDate );

		while( true )
		{
			DateTime	zNowDate	= GlobalGameDataProcess.Instance.ServerTime;

			int check = DateTime.Compare( zLimitDate, zNowDate );
			// Once the limit is reached or passed the loop ends, and the label keeps the last text
			// written.
			if( check <= 0 )
			{
				break;
			}

			TimeSpan	zGapSpan	= ( zLimitDate - zNowDate );
			string		strValue = null;
			// Four or more whole days use the localized day message; 1 to 3 days give days plus
			// hours and minutes, e.g. 2 days 3 hours 7 minutes gives 2日3:7; under a day gives only
			// hours and minutes, e.g. 3:7.
			if( zGapSpan.Days > 3 )
			{
				strValue = SB.FormatStr( SystemString.Get( "msg_remain_day" ), zGapSpan.Days );
			}
			else if( zGapSpan.Days > 0 )
			{
				strValue = string.Format( "{0}日{1}:{2}", zGapSpan.Days, zGapSpan.Hours, zGapSpan.Minutes );
			}
			else
			{
				strValue = string.Format( "{0}:{1}", zGapSpan.Hours, zGapSpan.Minutes );
			}
			m_labelLimitTime.text = strValue;
			// Because of the ten-second wait, the minute shown can lag by up to that long.
			yield return new WaitForSeconds( 10.0f );
		}
	}

	//---------------------------------------
	// Event;
	//---------------------------------------
	//--------------------
	// Get;
	//--------------------
	private void EventGet( GameObject _go )
	{
		// Passes the present last given to Set; nothing happens if no callback was supplied.
		if( m_Action != null )
		{
			m_Action( m_cData );
		}
	}
}
