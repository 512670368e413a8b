using UnityEngine;

public class UIPopup_UnionReport : UIPopup {

	private enum ReportType
	{
		daily,
		indivisual,
	}

	// 닫기버튼
	public UIButton btnClose;

	// 확인 버튼
	public UIButton btnOK;

	// 일당
	public GameObject goDaily;

	// 개인당
	public GameObject goIndivisual;

	// 개인당, 일당 Toggle
	private ReportType reportType;

	private void Awake()
	{
		// 닫기버튼
		btnClose.SetEventOnClick(EventClose);

		// 닫기버튼
		btnOK.SetEventOnClick(EventClose);

		// ETC
		this.gameObject.SetUISound();
		btnClose.SoundCancel();
	}

	// 닫기버튼
	void EventClose(GameObject go)
	{
		ClosePopup(false);
	}

	// 일당기여도 
	public void EventDaily()
	{
		// 라디오버튼의 true 일때만
		if(UIToggle.current.value == false)
			return;

		reportType = ReportType.daily;

		ResetDataWindow();
	}

	// 개인당기여도
	public void EventIndivisual()
	{
		// 라디오버튼의 true 일때만
		if(UIToggle.current.value == false)
			return;

		reportType = ReportType.indivisual;

		ResetDataWindow();
	}

	// 데이터창들 리셋
	void ResetDataWindow()
	{
		// Exactly one of the two panels is visible, chosen by reportType.
		goDaily.SetActive(reportType == ReportType.daily);
		goIndivisual.SetActive(reportType == ReportType.indivisual);
	}

}
