/*
 * Fills one row of a recycled scroll list with a reward name and a "×count" label. It then stripes
 * the list by turning on one of two background objects according to the row index. One Set
 * overload looks the name up in the equipment or item master table by ItemType; the other takes a
 * name and count that are already resolved.
 */
using UnityEngine;


/// <summary>
/// UIScr_ItemGetAllItem
/// 受け取り装備取得テーブルで使用する装備データ.
/// </summary>
public class UIScr_ItemGetAllItem : UIRecycleScrollItem
{
	// Object References.
	[SerializeField] UILabel m_labelName = null;

	[SerializeField] UILabel m_labelCount = null;

	[SerializeField] GameObject[] m_goBG = null;

	// Methods.
	public void Set( GetItemData _cData, int _nIndex )
	{
		string strName = string.Empty;
		// ItemType 1 reads the equipment table and 0 reads the item table. Any other type, or an
		// id with no row, shows a "Not Found" text with the id instead of failing.
		if ( _cData.ItemType == 1 )
		{
			master_equipmentRow equipData = Singleton<TableManager>.Instance.equipmentList.GetRow( _cData.Data.item_id );
			if ( equipData != null )
			{
				strName = equipData.name;
			}
			else
			{
				strName = SB.Str( "Not Found EquipItem : ", _cData.Data.item_id );
			}
		}
		else if ( _cData.ItemType == 0 )
		{
			master_itemRow itemData = Singleton<TableManager>.Instance.itemList.GetRow( _cData.Data.item_id );
			if ( itemData != null )
			{
				strName = itemData.name;
			}
			else
			{
				strName = SB.Str( "Not Found Item : ", _cData.Data.item_id );
			}
		}
		else
		{
			strName = SB.Str( "Not Found ItemType : ", _cData.Data.item_id );
		}

		m_labelName.text = strName;
		m_labelCount.text = string.Format( "×{0}", _cData.Data.item_count );

		// Odd indexes show m_goBG[0] and even ones show m_goBG[1], so index 3 gets the first
		// background and index 4 the second. m_goBG needs at least two entries.
		if ( _nIndex % 2 == 1 )
		{
			m_goBG[ 0 ].SetActive( true );
			m_goBG[ 1 ].SetActive( false );
		}
		else
		{
			m_goBG[ 0 ].SetActive( false );
			m_goBG[ 1 ].SetActive( true );
		}
	}

	public void Set( string _strName, int _nCount, int _nIndex )
	{
		m_labelName.text = _strName;
		m_labelCount.text = string.Format( "×{0}", _nCount );

		if ( _nIndex % 2 == 1 )
		{
			m_goBG[ 0 ].SetActive( true );
			m_goBG[ 1 ].SetActive( false );
		}
		else
		{
			m_goBG[ 0 ].SetActive( false );
			m_goBG[ 1 ].SetActive( true );
		}
	}
}
