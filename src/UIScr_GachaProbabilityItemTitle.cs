/*
 * Sets the header of one probability section: every label is cleared and the star hidden first,
 * then the menu type decides what shows. Only Unit shows the star, the offer-ratio title and the
 * grade number; Soul, Item and Equip each fill just the second title with their own text.
 */
using UnityEngine;

public class UIScr_GachaProbabilityItemTitle : MonoBehaviour
{
	[SerializeField]
	private GameObject m_goStar;
	[SerializeField]
	private UILabel m_labelTitle;
	[SerializeField]
	private UILabel m_labelGrade;
	[SerializeField]
	private UILabel m_labelTitle2;

	public void Set(UIPopup_GachaProbability.MenuType _eType, int _nGrade = 0)
	{
		m_goStar.SetActive(false);
		m_labelTitle.text = string.Empty;
		m_labelGrade.text = string.Empty;
		m_labelTitle2.text = string.Empty;

		switch (_eType)
		{
		case UIPopup_GachaProbability.MenuType.Unit:
			m_goStar.SetActive(true);
			m_labelTitle.text = SystemString.Get("word_offer_ratio");
			m_labelGrade.text = SB.Str(_nGrade);
			break;
		case UIPopup_GachaProbability.MenuType.Soul:
			m_labelTitle2.text = SystemString.Get("word_unit_soul_fragment");
			break;
		case UIPopup_GachaProbability.MenuType.Item:
			m_labelTitle2.text = SystemString.Get("word_item");
			break;
		case UIPopup_GachaProbability.MenuType.Equip:
			m_labelTitle2.text = SystemString.Get("stat_equipment_value");
			break;
		}
	}
}
