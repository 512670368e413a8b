/*
 * Sends one line of typed text to a union request. The create button passes the text as a name,
 * while the officer and servant buttons parse it as a numeric id. Each handler hands the request
 * coroutine to TransparentLoading.Process and then calls ClosePopup.
 */
using UnityEngine;

public class UIPopup_UnionInputBox : UIPopup {

	// 닫기버튼
	public UIButton btnClose;

	// 인풋텍스트
	public UIInput inputText;
	
	// 생성버튼
	public UIButton btnCreate;

	// 조합원 요청 버튼
	public UIButton btnOfficer;

	// 서번트 요청 버튼
	public UIButton btnServant;


	private void Awake()
	{
		// 닫기버튼
		btnClose.SetEventOnClick(EventClose);

		// 생성하기
		btnCreate.SetEventOnClick(EventCreate);

		// 조합원 요청
		btnOfficer.SetEventOnClick(EventOfficer);

		// 서번트 요청
		btnServant.SetEventOnClick(EventServant);

		// ETC
		this.gameObject.SetUISound();
		btnClose.SoundCancel();
	}
	
	// 닫기버튼
	void EventClose(GameObject go)
	{
		ClosePopup(false);
	}

	// 생성하기
	void EventCreate(GameObject go)
	{
		TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnionCreate(inputText.value));
		ClosePopup(false);
	}

	// 조합원 요청
	void EventOfficer(GameObject go)
	{
		// inputText.value must parse as a 64-bit integer. Convert.ToInt64 throws on other text,
		// and then neither the request nor ClosePopup runs.
		TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnionOfficerRequest(System.Convert.ToInt64(inputText.value)));
		ClosePopup(false);
	}

	// 서번트 요청
	void EventServant(GameObject go)
	{
		TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnionServantRequest(System.Convert.ToInt64(inputText.value)));
		ClosePopup(false);
	}

}
