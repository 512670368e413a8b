/*
 * Asks for confirmation before downloading resources in one batch. Set shows the normal panel for
 * type 0 or the all-download panel for type 1, with the size in readable form; any other type
 * hides both panels. Confirming checks free space and then reports BatchDownloading. Cancelling
 * reports GameStartWait. Both paths report through the callback from Set and then close the popup.
 */
using UnityEngine;

public class UIPopup_BatchDownload : UIPopup {
	[SerializeField] private UILabel m_labelTitle;
	[SerializeField] private UILabel m_labelDesc03;
	[SerializeField] private UIButton m_btnClose;
	[SerializeField] private UIButton m_btnOk;

	[SerializeField] private GameObject goNormalDesc;
	[SerializeField] private GameObject goAllDesc;
	[SerializeField] private UIButton m_btn_All_Ok;
	[SerializeField] private UIButton m_btn_All_Cancel;

	[SerializeField] private UILabel labelAllDesc01;
	[SerializeField] private UILabel labelAllDesc02;
	[SerializeField] private UILabel labelAllDesc03;
	[SerializeField] private UILabel labelAllDesc04;

	private System.Action<UIPopup_TitleTop.LoadingState> m_acState;

	private long dataSize;

	#region // MonoBehaviours
	void Awake( )
	{
		NGUIExtensions.SetEventOnClick( m_btnClose, EventClose );

		NGUIExtensions.SetEventOnClick( m_btnOk, EventOk );

		NGUIExtensions.SetEventOnClick( m_btn_All_Cancel, EventClose );

		NGUIExtensions.SetEventOnClick( m_btn_All_Ok, EventOk );

		// These start as plain texts. For type 1, Set overwrites desc 03 with the same string
		// formatted with the size.
		labelAllDesc01.text = SystemString.Get("label_all_download_desc_01");
		labelAllDesc02.text = SystemString.Get("label_all_download_desc_02");
		labelAllDesc03.text = SystemString.Get("label_all_download_desc_03");
		labelAllDesc04.text = SystemString.Get("label_all_download_desc_04");

		GlobalUtils.SetUISound( this.gameObject );

		NGUIExtensions.SoundCancel( m_btnClose );
	}
	#endregion // MonoBehaviours

	public void Set(long _dataSize, int type, System.Action<UIPopup_TitleTop.LoadingState> _acState)
	{
		m_acState = _acState;
		dataSize = _dataSize;

		m_labelTitle.text = SystemString.Get( "word_batch_download_check" );
		if (type == 0)
		{
			m_labelDesc03.text = SB.FormatStr(SystemString.Get( "msg_batch_download_question" ), GlobalUtils.LongToSizeString(_dataSize));
		}else{
			labelAllDesc03.text = SB.FormatStr(SystemString.Get("label_all_download_desc_03"), GlobalUtils.LongToSizeString(_dataSize));
		}

		goAllDesc.SetActive(type == 1);
		goNormalDesc.SetActive(type == 0);
	}

	void EventClose( GameObject _go )
	{
		// Stores the current resource hash under a per-user key, which ties the cancel to this
		// resource version.
		GlobalUtils.SetLocalData(SB.Str(MonoSingleton<AccountManager>.Instance.UserID, "_all_download_cancel"), MonoSingletonDontDestroyed<ResourceManager>.Instance.latestHash.ToString());
		m_acState(UIPopup_TitleTop.LoadingState.GameStartWait);
		ClosePopup(false);
	}

	void EventOk( GameObject _go )
	{
		// Bytes become megabytes by dividing by 1024 twice, so 524,288,000 bytes becomes 500. When
		// the space warning is shown, no state is reported and the popup only closes.
		if (GlobalUtils.ShowAvailableSpaceWarning ((int)(dataSize / 1024L / 1024L)) == false) {
			m_acState(UIPopup_TitleTop.LoadingState.BatchDownloading);
		}
		ClosePopup(false);
	}
}
