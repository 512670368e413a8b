using UnityEngine;

public class UIPopup : MonoBehaviour
{
	// 팝업생성시 설정필요
	protected PopupType				m_PopupType;	// 팝업 타입
	protected UIPanel				m_panel;		// 팝업 패널
	protected int					m_depth;		// 팝업 Depth

	// 팝업생성시 애니메이션 설정
	public bool useFadeAnimation
	{
		// Any animation type other than None counts as faded.
		get{ return (PopupAnimateType.None == animType)?false:true; }
	}

	public virtual PopupAnimateType animType
	{
		get{ return PopupAnimateType.None; }
	}
	
	// 팝업 종류
	public PopupType popupType
	{
		get{ return m_PopupType; }
	}

	public int popupDepth
	{
		get{ return m_depth; }
	}
	public virtual float popupAlpha
	{
		get 
        {
            // Popups that have no panel yet report alpha 0.
            return ((null == m_panel) ? 0 : m_panel.alpha);
        }
	}
	
	// 입장
	public virtual void OnEnter(){ }

	// 나감
	public virtual void OnExit(){ }
	public virtual void SetPopupScale(float scale){}
	public virtual void SetPopupAlpha(float alpha)
	{
		if(null != m_panel)
		{
			m_panel.alpha = alpha;
		}
	}

	/// <summary>
	/// 팝업 뎁스, 타입
	/// 팝업 열기전 필수로 셋팅
	/// </summary>
	public void InitPopup( int depth, PopupType type )
	{
		// The panel is created on first init and kept, so calling InitPopup again only updates
		// depth and type.
		if(null == m_panel)
		{
			m_panel = gameObject.GetOrAddComponent<UIPanel>();
		}
		
		// default setting
		m_PopupType			= type;
		// The panel depth and the stored popup depth are set together so they always match.
		m_panel.depth		=  m_depth 			= depth;
        // Every popup gets the safe-area clip region from the main root.
        MonoStaticUI<UIMainRoot>.Instance.MakeUIPanelPadding(m_panel);
	}

	/// <summary>
	/// NGUI Panel Invaildate
	/// </summary>
	public void Invalidate()
	{
		if (null != m_panel)
		{
			m_panel.Invalidate(true);
		}
	}

	/// <summary>
	/// Default Android back just closes; subclasses override to run their own cancel logic.
	/// </summary>
	public virtual void OnAndroidEscape()
	{
		ClosePopup(false);
	}
    
	
	/// <summary>
	/// 팝업 닫기
	/// </summary>
	public void ClosePopup( bool forcequit = false ) 
	{
		MonoSingletonDontDestroyed<UIPopupManager>.Instance.HidePopup( this, forcequit );
	}

	/// <summary>
	/// 기본 UI Popup 닫기 버튼 이벤트 설정
	/// </summary>
	protected void SetCloseButtonEvent(UIButton btn)
	{
		if(null != btn)
		{
			btn.SetEventOnClick(ButtonEvent_Close);
		}
	}
	
	protected void ButtonEvent_Close(GameObject go)
	{
		// The close button goes through OnAndroidEscape so overrides like the message box cancel
		// apply to it too.
		OnAndroidEscape();
	}
}
