/*
 * Shows a remaining-count row for an item. When a date string is given, it parses the string and
 * starts a coroutine that reads server time every second until the object is disabled.
 */
using UnityEngine;
using System.Collections;

public class UIScr_ItemExpirationDateItem : UIRecycleScrollItem
{
	[SerializeField]
	private UILabel m_labelRemain;
	[SerializeField]
	private UILabel m_labelTime;
	[SerializeField]
	private UILabel m_labelCount;

	void OnDisable()
	{
		StopAllCoroutines();
	}

	public void Set(int _nCount, string _strDate)
	{
		m_labelRemain.text = SystemString.Get("msg_remain");
		m_labelCount.text = SB.FormatStr(SystemString.Get("word_count"), _nCount);

		// A null or empty date skips parsing and starts no coroutine.
		if (string.IsNullOrEmpty(_strDate))
		{
			return;
		}

		System.DateTime dateFinish = System.DateTime.Parse(_strDate);

		StartCoroutine(coTimeCheck(dateFinish));
	}

	private IEnumerator coTimeCheck(System.DateTime _date)
	{
		while (true)
		{
			yield return new WaitForSeconds(1.0f);
			System.DateTime curDate = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
		}
	}
}
