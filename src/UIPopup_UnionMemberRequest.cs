/*
 * Manages union membership requests through tab handlers that switch state. Selecting the officer
 * or servant waiting tab loads that list from the server and fills up to five rows. Each row's
 * approve and reject buttons act on the matching entry of UnionDataProcess's list for the current
 * state, and their completion reloads the list and marks beChanged. Closing passes beChanged to
 * the callback given to Set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPopup_UnionMemberRequest : UIPopup {

	public enum RequestState
	{
		officer_req,
		servant_req,
		officer_wait,
		servant_wait,
		user_search,

	}

	// 닫기버튼
	public UIButton btnClose;

	// 조합원요청
	public UIButton btnOfficerReq;

	// 서번트요청
	public UIButton btnServantReq;


	// 조합원대기
	public UIButton btnOfficerWait;

	// 서번트대기
	public UIButton btnServantWait;


	// 유저검색
	public UIButton btnSearch;

	// 요청목록 탭
	public GameObject goRequest;

	// 대기목록 탭
	public GameObject goWait;

	// 검색목록 탭
	public GameObject goSearchOption;

	// 검색결과
	public GameObject goResult;

	// 헤더의 현재 UI 탭 상태
	private RequestState state;

	// 대기 리스트
	public GameObject[] goWaitListObj;

	public UILabel[] labelWaitList_Name;
	public UILabel[] labelWaitList_Level;
	public UILabel[] labelWaitList_UnionName;
	public UILabel[] labelWaitList_LastLogin;

	public UIButton[] btnWaitList_Apply;	// 승인
	public UIButton[] btnWaitList_Cancel;	// 거부

	/// <summary>
	/// Set to true by OfficerComplete or ServantComplete, so the close callback can tell whether
	/// anything was approved or rejected while the popup was open.
	/// </summary>
	private bool beChanged;
	private System.Action<bool> closeCB;

	private void Awake()
	{
		// 닫기버튼
		btnClose.SetEventOnClick(EventClose);

		// 승인버튼
		for(int i = 0; i < btnWaitList_Apply.Length; ++i)
			btnWaitList_Apply[i].SetEventOnClick(EventWaitApply);

		// 거부버튼
		for(int i = 0; i < btnWaitList_Cancel.Length; ++i)
			btnWaitList_Cancel[i].SetEventOnClick(EventWaitCancel);


		// ETC
		this.gameObject.SetUISound();
		btnClose.SoundCancel();
	}

	// 닫기버튼
	void EventClose(GameObject go)
	{
		if( closeCB != null )
			closeCB(beChanged);

		ClosePopup(false);
	}

	/// <summary>
	/// Starts on the officer request tab with every wait row hidden and beChanged cleared, so an
	/// earlier opening leaves nothing behind.
	/// </summary>
	public void Set(System.Action<bool> cb)
	{
		state = RequestState.officer_req;
		beChanged = false;
		ResetWaitList();
		closeCB = cb;
	}

	// 조합원 요청버튼
	public void EventOfficerReq()
	{
		ResetWaitList();
		state = RequestState.officer_req;
	}

	// 서번트 요청버튼
	public void EventServantReq()
	{
		ResetWaitList();
		state = RequestState.servant_req;
	}


	// 조합원 대기버튼
	public void EventOfficerWait()
	{
		// 라디오버튼의 true 일때만
		if(UIToggle.current.value == false)
			return;

		// Approve and reject read state to choose between the officer and servant lists, so it has
		// to switch together with the rows the coroutine fills.
		state = RequestState.officer_wait;
		StartCoroutine(coOfficerRequestProcess());
	}

	// 서번트 대기버튼
	public void EventServantWait()
	{
		// 라디오버튼의 true 일때만
		if(UIToggle.current.value == false)
			return;

		state = RequestState.servant_wait;
		StartCoroutine(coServantRequestProcess());
	}

	// 유저검색
	public void EventSearch()
	{
		state = RequestState.user_search;

		// 검색창 띄우기
		ResetWaitList();
	}


	// 조합원 요청 프로세스
	IEnumerator coOfficerRequestProcess()
	{
		// Input stays blocked while the list request runs. The old rows are hidden only after the
		// response arrives.
		UIBlackScreen.Instance.SetBlock(true);

		yield return MonoSingleton<APIRequest>.Instance.coUnionOfficerRequestList();

		// 우선 대기목록 다 비우고
		ResetWaitList();

		// UnionDataProcess singleton의 InstanceOfficerWaitList를 사용하여 최대 5명까지 지정

		for(int i = 0; i < UnionDataProcess.Instance.InstanceOfficerWaitList.Count; ++i)
		{
			// 5명 넘어가면 break;
			if(i > 4)
				break;
			else
			{
				// Row i shows list entry i, with the player id as its name. With seven entries,
				// rows 0 to 4 are filled and entries 5 and 6 are not shown.
				goWaitListObj[i].SetActive(true);

				// 이름에는 임시로 ID 지정
				labelWaitList_Name[i].text = SB.Str("ID:", UnionDataProcess.Instance.InstanceOfficerWaitList[i].player_id);
				labelWaitList_LastLogin[i].text = SB.Str(UnionDataProcess.Instance.InstanceOfficerWaitList[i].modified);
			}
		}
		

		UIBlackScreen.Instance.SetBlock(false);

		yield break;
	}


	// 서번트 요청 프로세스
	IEnumerator coServantRequestProcess()
	{
		UIBlackScreen.Instance.SetBlock(true);

		yield return MonoSingleton<APIRequest>.Instance.coUnionServantRequestList();

		// 우선 대기목록 다 비우고
		ResetWaitList();

		// UnionDataProcess singleton의 InstanceServantWaitList를 사용하여 최대 5명까지 지정

		for(int i = 0; i < UnionDataProcess.Instance.InstanceServantWaitList.Count; ++i)
		{
			// 5명 넘어가면 break;
			if(i > 4)
				break;
			else
			{
				goWaitListObj[i].SetActive(true);

				// 이름에는 임시로 ID 지정
				labelWaitList_Name[i].text = SB.Str("ID:", UnionDataProcess.Instance.InstanceServantWaitList[i].player_id);
				labelWaitList_LastLogin[i].text = SB.Str(UnionDataProcess.Instance.InstanceServantWaitList[i].modified);				
			}
		}
		

		UIBlackScreen.Instance.SetBlock(false);

		yield break;
	}

	/// <summary>
	/// 대기목록 리스트 다 닫기
	/// </summary>
	void ResetWaitList()
	{
		for(int i = 0; i < goWaitListObj.Length; ++i)
		{
			goWaitListObj[i].SetActive(false);
		}
	}


	/// <summary>
	/// 승인 클릭시
	/// </summary>
	void EventWaitApply(GameObject go)
	{
		// The clicked button is found by comparing GameObjects, and its index i is used directly
		// as the list index. This holds because row i was filled from entry i. Outside the two
		// wait states a click does nothing.
		for(int i = 0; i < btnWaitList_Apply.Length; ++i)
		{
			if(go == btnWaitList_Apply[i].gameObject)
			{
				if(state == RequestState.officer_wait)
					TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnionOfficerAgree(UnionDataProcess.Instance.InstanceOfficerWaitList[i].id, OfficerComplete));
				else if(state == RequestState.servant_wait)
					TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnionServantAgree(UnionDataProcess.Instance.InstanceServantWaitList[i].id, ServantComplete) );
			}
		}
	}

	/// <summary>
	/// 거부 클릭시
	/// </summary>
	void EventWaitCancel(GameObject go)
	{
		// Reject uses the same index mapping and the same completion callbacks as approve.
		for(int i = 0; i < btnWaitList_Cancel.Length; ++i)
		{
			if(go == btnWaitList_Cancel[i].gameObject)
			{
				if(state == RequestState.officer_wait)
					TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnionOfficerCancel(UnionDataProcess.Instance.InstanceOfficerWaitList[i].id, OfficerComplete));
				else if(state == RequestState.servant_wait)
					TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnionServantCancel(UnionDataProcess.Instance.InstanceServantWaitList[i].id, ServantComplete) );
			}
		}
	}

	/// <summary>
	/// 리스트 리프레쉬
	/// </summary>
	public void RefreshListData(RequestState refreshState)
	{
		switch(refreshState)
		{
		case RequestState.officer_wait:
			StartCoroutine(coOfficerRequestProcess());
			break;

		case RequestState.servant_wait:
			StartCoroutine(coServantRequestProcess());
			break;
		}
	}

	/// <summary>
	/// The value argument is not read. The method reloads the servant list and marks that something
	/// changed.
	/// </summary>
	public void ServantComplete(int value)
	{
		RefreshListData(RequestState.servant_wait);
		beChanged = true;
	}

	public void OfficerComplete(int value)
	{
		RefreshListData(RequestState.officer_wait);
		beChanged = true;
	}
}
