/*
 * Shows the terms-of-use agreement as a native UniWebView over the NGUI popup. Set labels the
 * buttons and requests the privacy policy page. When the HTML arrives, it builds a fresh web view,
 * fits it to widgetForRectangle and loads the page while a loading overlay waits on m_bLoad. Links
 * tapped in the page open in the external browser. Agreeing stores a PlayerPrefs flag and reports
 * ReadyToStart through the callback given to Set, and closing the popup destroys the web view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPopup_Agreement : UIPopup {
	[SerializeField] private UILabel m_labelTitle;
	[SerializeField] private UILabel m_labelCaption;

	[SerializeField] private UIButton m_btnClose;

	[SerializeField] private UIButton m_btnCancel;
	[SerializeField] private UILabel m_labelCancel;

	[SerializeField] private UIButton m_btnOk;
	[SerializeField] private UILabel m_labelOk;

	[SerializeField] private UIButton m_btnScrollUp;
	[SerializeField] private UIButton m_btnScrollDown;

	[SerializeField] private UIScrollView m_scrollView;
	[SerializeField] private UILabel m_labelTxt;

	/// <summary>
	/// Callback kept by Set; EventOk invokes it without a null check, so Set must have run before
	/// OK is pressed.
	/// </summary>
	private System.Action<UIPopup_TitleTop.LoadingState> m_acState;
	
	/// <summary>
	/// Static, so it is shared by every instance. OnLoadComplete adds the web view object's name
	/// after each successful load; in this class that name is always "UniWebView".
	/// </summary>
	public static HashSet<string> guids = new HashSet<string>();
	
	private string m_url = string.Empty;
	protected UniWebView _webView;
	
	// 이용약관 동의 팝업 영역
	public UIWidget widgetForRectangle;

	/// <summary>
	/// False from Set until OnLoadComplete fires, whether or not the load succeeded; coLoadWebView
	/// polls it every frame.
	/// </summary>
	bool m_bLoad = false;

	#region // MonoBehaviours
	void Awake( )
	{
		NGUIExtensions.SetEventOnClick( m_btnClose, EventClose );

		NGUIExtensions.SetEventOnClick( m_btnCancel, EventClose );

		NGUIExtensions.SetEventOnClick( m_btnOk, EventOk );

		NGUIExtensions.SetEventOnClick( m_btnScrollUp, EventScrollUp );

		NGUIExtensions.SetEventOnClick( m_btnScrollDown, EventScrollDown );

		GlobalUtils.SetUISound( this.gameObject );
		
		NGUIExtensions.SoundCancel( m_btnCancel );
		
		NGUIExtensions.SoundCancel( m_btnClose );
	}
	#endregion // MonoBehaviours

	public void Set(System.Action<UIPopup_TitleTop.LoadingState> _acState)
	{
		m_acState = _acState;

		m_labelTitle.text = SystemString.Get( "word_agreement_title" );

		m_labelCancel.text = SystemString.Get( "word_cancel" );
		m_labelOk.text = SystemString.Get( "word_agree" );

		m_url = SB.Str(Setting.instance.m_WebServerAddr, "privacyPolicy/");
		m_bLoad = false;
		
		StartCoroutine( MonoSingleton<APIRequest>.Instance.coPrivacyPolicyView(
			delegate(string result) {
				// Destroys any web view left by an earlier Set call, so only one native view
				// exists at a time.
				CloseWebView();

				_webView = new GameObject("UniWebView").AddComponent<UniWebView>();
				_webView.OnLoadBegin += OnLoadBegin;
				_webView.OnLoadComplete += OnLoadComplete;
				_webView.OnWebViewShouldClose += OnWebViewShouldClose;
				_webView.OnReceivedMessage += OnReceivedMessage;
				_webView.backButtonEnable = false;

				_webView.OnReceivedKeyCode += OnReceivedKeyCode;

				SetWebViewEdgeInsets();

				TransparentLoading.Process(true, coLoadWebView());
				
				Debug.Log(SB.Str("base url:", Setting.instance.m_WebServerAddr));
				// The page arrives as an HTML string, so the server address is passed as the base
				// URL for its relative links.
				_webView.LoadHTMLString(result, Setting.instance.m_WebServerAddr);
		}));
	}
	
	IEnumerator coLoadWebView()
	{
		while (m_bLoad == false)
			yield return null;
	}

	public override void OnExit()
	{
		// 웹뷰 종료로 이동
		CloseWebView();
	}
	
	public override void OnEnter()
	{
	}

	IEnumerator coLoading()
	{
		yield return null;
		m_labelTxt.text = "1\n2\n3\n4\n5\n6\n7\n8\n9\n10\n11\n12\n13\n14\n15\n16\n17\n18\n19\n20";
	}

	void EventScrollUp( GameObject _go )
	{
	}

	void EventScrollDown( GameObject _go )
	{
	}

	void EventClose( GameObject _go )
	{
		ClosePopup(false);
	}

	void QuitGame()
	{
		Application.Quit();
	}

	void EventOk( GameObject _go )
	{
		// The flag is stored before the callback runs, so it is already set when the title flow
		// moves to ReadyToStart; Cancel and Close store nothing.
		PlayerPrefs.SetInt("_TERMS_OF_USE_", 1);

		m_acState(UIPopup_TitleTop.LoadingState.ReadyToStart);

		ClosePopup(false);
	}

	private void CloseWebView()
	{
		if (null == _webView)
			return;

		if (_webView.gameObject != null)
		{
			Debug.Log("webview destroy! ");
			GameObject.Destroy (_webView.gameObject);
			_webView = null;
		}
	}
	
	/// 웹 뷰가 가려야하는 면적  Rectangular(left, top, right-left, bottom-top)
	private void SetWebViewEdgeInsets()
	{
		if (null == _webView)
			return;
			
		// NGUI worldCorners run bottom-left, top-left, top-right, bottom-right. Index 2 gives left
		// as the gap from the widget's right edge to the screen's right edge, and top as the gap
		// above the widget.
		var uiCamera = MonoStaticUI<UIMainRoot>.Instance.UICamera;
		var rect = new Rect();
		
		// left
		float left = Screen.width - uiCamera.WorldToScreenPoint(widgetForRectangle.worldCorners[2]).x;

		// top
		float top = Screen.height - uiCamera.WorldToScreenPoint(widgetForRectangle.worldCorners[2]).y;

		// width
		float width = uiCamera.WorldToScreenPoint(widgetForRectangle.worldCorners[2]).x - uiCamera.WorldToScreenPoint(widgetForRectangle.worldCorners[1]).x;

		// height
		float height = uiCamera.WorldToScreenPoint(widgetForRectangle.worldCorners[1]).y-uiCamera.WorldToScreenPoint(widgetForRectangle.worldCorners[0]).y;


		rect.Set(left, top, width, height);
		
		var scale = UniWebViewHelper.screenScale;
		
		// Top and bottom both use the top gap, and left and right both use the side gap, so the
		// margins are symmetric. Example: screen width 1080, top-right corner at x 980 and scale 2
		// give a gap of 100 and left and right insets of 50.
		var insetTop = (int)(rect.y / scale);
		var insetLeft = (int)(rect.x / scale);
		var insetBottom = (int)(rect.y / scale);
		var insetRight = (int)(rect.x / scale);
		
		for(int i =0; i<4; i++)
		{
			Debug.Log(uiCamera.WorldToScreenPoint(widgetForRectangle.worldCorners[i]).x+" , "+uiCamera.WorldToScreenPoint(widgetForRectangle.worldCorners[i]).y);
		}
		
		Debug.Log(scale);
		Debug.Log(SB.Str(rect.x,",",rect.y,",",rect.width,",",rect.height));
		Debug.Log(SB.Str(insetTop, ",", insetLeft, ",", insetBottom, ",", insetRight));
		Debug.Log(SB.Str(Screen.width, ",", Screen.height));
		
		_webView.insets = new UniWebViewEdgeInsets(insetTop, insetLeft, insetBottom, insetRight);
	}
	
	protected bool OnWebViewShouldClose(UniWebView webView) {
		
		OnAndroidEscape();
		return true;
	}
	
	private void OnLoadBegin(UniWebView webView, string loadingUrl) {
	}
	
	private void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
		
		// Set before success is checked, so the loading overlay also ends after a failed load,
		// which leaves no web view shown.
		m_bLoad = true;
		
		if (success) {
			Debug.Log("webview show! ");
			webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
			
			if (!guids.Contains(webView.gameObject.name))
			{
				guids.Add(webView.gameObject.name);
			}
		} else {
			Debug.Log("Something wrong in webview loading: " + errorMessage);
		}
	}
	
	private void OnReceivedKeyCode(UniWebView webView, int keyCode) {
		if (keyCode == 4) { // It is the Back key code on Android
			OnAndroidEscape();
		}
	}

	/// <summary>
	/// The native view draws over the Unity view, so it is hidden while the app is out of focus and
	/// shown again when focus returns.
	/// </summary>
	private void OnApplicationFocus(bool hasFocus)
	{
		if (!hasFocus)
		{
			if (_webView != null)
			{
				_webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
			}
		}else{
			if(_webView != null)
			{
				_webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
			}
		}
	}
	
	IEnumerator coRestore()
	{
		yield return new WaitForSeconds(1.0f);
		if (_webView != null)	_webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
	}
	
	/// <summary>
	/// Links in the page use the uniwebview scheme, so they arrive here instead of navigating. The
	/// scheme is swapped for https and the address opens outside the app.
	/// </summary>
	protected virtual void OnReceivedMessage(UniWebView webView, UniWebViewMessage message) {
		string url = message.rawMessage;
		url = url.Replace("uniwebview://", "https://");
		Application.OpenURL(url);
		Debug.Log("OnReceivedMessage:"+message.rawMessage);
		Debug.Log("OnReceivedMessage:"+url);
	}
	
	// calc Screen AdjustmentRate when iPhone X is set to landscape
	public float screenAdjustmentRate() {
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		float manualWidth = root.manualWidth;
		float manualHeight = root.manualHeight;
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		
		// Returns 1 unless the screen's aspect is narrower than the UIRoot manual size. Example:
		// manual 1280x720 on a 1024x768 screen gives fixedWidth 1024/1280*720 = 576, then 576/768
		// = 0.75.
		float rateScreenSize = screenWidth / screenHeight;
		float rateManualSize = (float)manualWidth / (float)manualHeight;
		
		if (rateScreenSize < rateManualSize) { // 1.x ~ 1.7 short distortion
			
			float fixedWidth = (screenWidth / (float)manualWidth) * (float)manualHeight;
			
			return fixedWidth / screenHeight;
		}
		
		return 1.0f;
	}
}
