using UnityEngine;
using System.Collections;

/// <summary>
/// 각 화면별 Content, 배너, 팝업에 관련된 최상위 스크립트
/// </summary>
public class UIContent : MonoBehaviour
{
	/// <summary>
	/// 패널 깊이를 리턴하고자 할 때 접근
	/// base.transform.parent.parent 에 있는 UIPanel 깊이 + 1 을 리턴
	/// </summary>
	public int Panel_Depth
	{
		get
		{
			// Assumes the content sits two levels under a UIPanel; a missing grandparent or panel
			// throws instead of returning a depth.
			UIPanel _panel = base.transform.parent.parent.GetComponent<UIPanel>();
			return _panel.depth + 1;
		}
	}

	public virtual void setEnable(object _obj = null)
	{  
		this.gameObject.SetActive(true);
	}

	public virtual void setDisable()
	{
		this.gameObject.SetActive(false);
	}
		
	public void RefreshContent()
	{
		// The refresh coroutine runs through TransparentLoading, so subclasses override
		// coRefreshContent rather than this method.
		TransparentLoading.Process(true, coRefreshContent());
	}

    protected virtual IEnumerator coRefreshContent() { yield return null; }
}
