/*
 * Hosts a native UniWebView over the area of widgetForRectangle for pages that end by redirecting
 * to an SNS callback URL. Set closes any earlier view and creates a new one with its handlers and
 * insets. It also starts a loading overlay whose coroutine ends when OnLoadComplete sets m_bLoad.
 * When a loaded URL contains the provider's callback path, its query is parsed into a token and
 * verifier and passed to the Set callback, and then the view and popup close. Any other page is
 * shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UIPopup_WebView : UIPopup
{
	/// <summary>
	/// This is Android's back key code as reported to OnReceivedKeyCode.
	/// </summary>
	private const int AndroidBackKeyCode = 4;

	public UIButton btnClose;
	public UIWidget widgetForRectangle;
	public UILabel labelTitle;
	public UILabel labelDesc;

	private System.Action<int, string, string> callback;

	private string m_url;
	private bool m_bLoad;
	/// <summary>
	/// A value of 1 selects the Twitter path and oauth keys, and 2 selects code/state. Any other
	/// value uses the Facebook path but reads no keys.
	/// </summary>
	private int snsProvider;

    protected UniWebView _webView = null;
	void Start () {

		SetCloseButtonEvent(btnClose);
	}

	override public void OnAndroidEscape()
	{
		CloseWebView();
		base.OnAndroidEscape();
	}

	public void Set(string title, string url, int provider, System.Action<int , string, string> ac)
	{
		callback = ac;
		labelTitle.text = title;
		labelDesc.text = string.Empty;
		snsProvider = provider;
		m_url = url;
		// This is reset so the loading coroutine started below waits for this load.
		m_bLoad = false;
		Debug.Log("set webview - " + m_url);

		// The cookie for the web server address is set before the view loads, so requests to that
		// address carry it.
		UniWebView.SetCookie(Setting.instance.m_WebServerAddr,
			Setting.instance.Cookie_id);

		CloseWebView();
		
		// Create a GameObject to hold the webview;
		_webView = new GameObject("UniWebView").AddComponent<UniWebView>();

		// Set its URL.
		_webView.url = m_url;

		// Add event callback.
		_webView.OnLoadBegin += OnLoadBegin;
		_webView.OnLoadComplete += OnLoadComplete;
		_webView.OnWebViewShouldClose += OnWebViewShouldClose;
		_webView.OnReceivedMessage += OnReceivedMessage;

		_webView.backButtonEnable = false;

		_webView.OnReceivedKeyCode += OnReceivedKeyCode;
		
		SetWebViewEdgeInsets ();
		// The overlay waits on coLoadWebView, which yields each frame until OnLoadComplete sets
		// m_bLoad.
		TransparentLoading.Process(true, coLoadWebView());
		_webView.Load();
	}

	IEnumerator coLoadWebView(){
		while(!m_bLoad)
			yield return null;
	}

	void CalculateWebViewEdgeInsets(ref int ntop, ref int nleft, ref int nbottom, ref int nright){
		UIWidget controlView = widgetForRectangle;
		
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		
		float pixelRate = (float)Screen.height * TsScreenAdjustment.screenAdjustmentRate / root.manualHeight;
		
		Debug.Log ("pixelRate" + pixelRate);
		
		Debug.Log ("TsScreenAdjustment.screenAdjustmentRate" + TsScreenAdjustment.screenAdjustmentRate);
		
		int nx = (int)(controlView.cachedTransform.localPosition.x * pixelRate);
		int ny = (int)(-controlView.cachedTransform.localPosition.y * pixelRate);
		
		int w = (int)(controlView.width * pixelRate);
		int h = (int)(controlView.height * pixelRate);
		
		int white_x = (Screen.width - w) /2;
		int white_y = (Screen.height - h) /2;
		
		ntop = white_y + ny;
		nleft = white_x + nx;
		nright = white_x - nx;
		nbottom = white_y - ny;

		Debug.Log (controlView.cachedTransform.localPosition);

		Debug.Log ("nx " + nx);
		Debug.Log ("ny " + ny);

		if (GlobalUtils.RunningOnRetinaIOS ()) {
			ntop = ntop / 2;
			nleft = nleft / 2;
			nbottom = nbottom / 2;
			nright = nright / 2;
		}
	}

	private void CloseWebView(){
		if (null == _webView)
			return;
		
		if (_webView.gameObject != null) {
			Debug.Log ("webview destroy! ");
			Destroy(_webView.gameObject);
			// Nulling the field keeps OnApplicationFocus and later calls from using a destroyed
			// view.
			_webView = null;
		}
	}

	private void SetWebViewEdgeInsets()
	{
		if (null == _webView)
			return;

		Camera ngui_camera = MonoStaticUI<UIMainRoot>.Instance.UICamera;
		UIWidget widget = widgetForRectangle;
		Rect bounds = new Rect ();
		// NGUI worldCorners run bottom-left, top-left, top-right, bottom-right. So x and y here
		// are the right and top screen margins, and width and height are the widget's size on
		// screen.
		bounds.Set(Screen.width - ngui_camera.WorldToScreenPoint (widget.worldCorners [2]).x,
		           Screen.height - ngui_camera.WorldToScreenPoint (widget.worldCorners [2]).y,
		           ngui_camera.WorldToScreenPoint (widget.worldCorners [2]).x - ngui_camera.WorldToScreenPoint (widget.worldCorners [1]).x,
		           ngui_camera.WorldToScreenPoint (widget.worldCorners [1]).y - ngui_camera.WorldToScreenPoint (widget.worldCorners [0]).y);

		// Insets are top, left, bottom, right. Top and bottom both take the top margin, and left
		// and right both take the left margin. For a 1280-wide screen and a widget from x 140 to
		// 1140, the side insets are 1280 - 1000 - 140 = 140.
		_webView.insets = new UniWebViewEdgeInsets ((int)bounds.y, 
		                                            Screen.width - (int)bounds.width - (int)bounds.x, 
		                                            (int)bounds.y, 
		                                            Screen.width - (int)bounds.width - (int)bounds.x);



	}
	protected bool OnWebViewShouldClose(UniWebView webView) {
		OnAndroidEscape();
		return true;
	}
	
	void OnLoadBegin(UniWebView webView, string loadingUrl) {
		
		Debug.Log ("webview load begin! :" + webView.currentUrl);
	}
	
	void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
		// This is set whether or not loading succeeded, so the loading coroutine finishes either
		// way.
		m_bLoad = true;
		if (success) {
			Debug.Log("webview show! :" + webView.currentUrl);
			string callbackUrl = string.Empty;
			if(snsProvider == 1)
			{
				callbackUrl = Setting.instance.m_WebServerAddr + "data/callback/twitter";
			}
			else
			{
				callbackUrl = Setting.instance.m_WebServerAddr + "data/callback/facebook";
			}
				
			string url = webView.currentUrl;
			// Example: ".../data/callback/twitter?oauth_token=A&oauth_verifier=B" with provider 1
			// gives token A and verifier B. Provider 2 reads code and state instead.
			if(url.Contains(callbackUrl))
			{
				string[] param = url.Split('?');
				if(param.Length > 1)
				{
					string queryString = param[1];

					string token = string.Empty;
					string verifier = string.Empty;

					string[] querys = queryString.Split('&');
					for(int i=0; i<querys.Length; ++i)
					{
						string[] keyVal = querys[i].Split('=');

						if(snsProvider == 1)
						{
							if(keyVal[0] == "oauth_token")
							{
								token = keyVal[1];
							}
							else if(keyVal[0] == "oauth_verifier")
							{
								verifier = keyVal[1];
							}
						}
						else if(snsProvider == 2)
						{
							if(keyVal[0] == "code")
							{
								token = keyVal[1];
							}
							else if(keyVal[0] == "state")
							{
								verifier = keyVal[1];
							}
						}
					}

					if(callback != null)
					{
						callback(snsProvider, token, verifier);
					}

					CloseWebView();
					ClosePopup();
					// This returns before Show, so the callback page itself is not displayed.
					return;
				}
			}
			
			webView.Show();
			
			// The view's GameObject name is recorded in the static guids set, which all instances
			// share.
			if(!guids.Contains(webView.gameObject.name))
			{
				guids.Add(webView.gameObject.name);
			}
		} else {
			Debug.Log("Something wrong in webview loading: " + errorMessage);
		}
		
		labelDesc.text = string.Empty;
	}
	
	static public HashSet<string> guids = new HashSet<string>();
	
	void OnReceivedKeyCode(UniWebView webView, int keyCode) {
		if(keyCode == AndroidBackKeyCode)
		{
			OnAndroidEscape();
		}
	}
	
	
	/// <summary>
	/// The native view is hidden while the app is out of focus and shown again when focus returns.
	/// </summary>
	void OnApplicationFocus(bool hasFocus) {
		if(!hasFocus)
		{
			if(_webView != null)
				_webView.Hide();
		}
		else
		{
			if(_webView != null)
                _webView.Show();
		}
	}
	
	protected virtual void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
	{
		Debug.Log("OnReceivedMessage:" + message.path);
		Debug.Log("OnReceivedMessage:" + message.rawMessage);
		Debug.Log("OnReceivedMessage:" + message.scheme);
		
	}
}
