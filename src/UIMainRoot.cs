/*
 * Persistent NGUI root that survives scene loads and holds the UI cameras plus a set of sub-roots
 * in goOtherRoots, indexed by casting a UIRootType value. Awake creates the touch effect under
 * this root and caches the UICamera component that SetEventMask writes to. AddChild and SetChild
 * place objects under a chosen sub-root. MakeUIPanelPadding fits a panel's clip region inside the
 * screen minus the four padding values.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

/// <summary>
/// Gameflow와는 관계없는 루트 메뉴; MenuActor가 따로 존재함
/// </summary>
public class UIMainRoot : MonoStaticUI<UIMainRoot>
{
	public UIRoot UIRoot;
	public Camera UICamera;
	public Camera UIBottomCamera;
	public UICamera UICameraComponent;
	public GameObject goRoot;
	public GameObject[] goOtherRoots;
	public GameObject goTouchEffect;

	// Screen Safe Area를 위한 
	private float paddingLeft;
	private float paddingRight;
	private float paddingTop;
	private float paddingBottom;

	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad( this.gameObject );

		NGUIDebug.debugRaycast = false;

		UICameraComponent = UICamera.GetComponent<UICamera>();

		// The touch effect is parented under this root with zero local offset and unit scale, so
		// it lives as long as the root does.
		goTouchEffect = (GameObject)Instantiate(Resources.Load("UI/Prefab/TouchEffectProcess"));
		goTouchEffect.transform.parent = transform;
		goTouchEffect.transform.localPosition = Vector3.zero;
		goTouchEffect.transform.localScale = Vector3.one;
	}

    public GameObject AddChild(UIRootType rootType, string path )
	{
		// The enum value is used directly as an array index, so goOtherRoots needs an entry at
		// every index a caller passes.
		GameObject obj = NGUITools.AddChild( goOtherRoots[(int)rootType], Resources.Load( path ) as GameObject );
        
        // UIPanel 인 경우, Safe Area 적용
        UIPanel _panel = obj.GetComponent<UIPanel>();
        if( _panel!= null )
        {
            // Only a UIPanel on the prefab's top object gets the safe-area region; panels deeper
            // in the hierarchy are left as loaded.
            MakeUIPanelPadding(_panel);
        }

        return obj;
	}
	
	public void SetChild(UIRootType rootType, GameObject go )
	{
		GameObject root = goOtherRoots[(int)rootType];
		// A null slot leaves the object where it is, with no error.
		if( root != null )
		{
			Transform t = go.transform;
			t.parent = root.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			
			// Only the object itself takes the root's layer, not its children.
			go.layer = root.layer;
			
			// Lets NGUI widgets under the moved object look up their new parent panel.
			NGUITools.MarkParentAsChanged(go);
		}
	}
	
	public GameObject GetRoot( UIRootType rootType )
	{
		return goOtherRoots[(int)rootType];
	}
	
	public void VisiblePanel(int index, bool isVisible)
	{
		UIPanel panel = goOtherRoots[index].GetComponent<UIPanel>();
		if( panel != null)
		{
			// Setting alpha hides the sub-root without deactivating it, so its objects keep
			// running.
			panel.alpha = (isVisible) ? 1 : 0;
		}
	}

	public void MakeUIPanelPadding(UIPanel panel)
	{
		if(panel == null || UIRoot == null)
		{
			return;
		}

		// The region's centre shifts by half the padding difference. For example, paddingLeft 40,
		// paddingRight 0, Screen.width 1000 and pixelSizeAdjustment 1 give diffX 20 and width 960,
		// so the region spans from 40 to 1000 across the screen.
		float diffX = (paddingLeft - paddingRight) * 0.5f;
		float diffY = (paddingBottom - paddingTop) * 0.5f;
		float width = Screen.width * UIRoot.pixelSizeAdjustment - paddingLeft - paddingRight;
		float height = Screen.height * UIRoot.pixelSizeAdjustment - paddingTop - paddingBottom;

		// Constrains content to the region without clipping what is drawn.
		panel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
		panel.baseClipRegion = new Vector4(diffX, diffY, width, height);
		panel.softBorderPadding = false;
	}

	/// <summary>
	/// UI Camera의 이벤트 수신 레이어 마스크 설정
	/// </summary>
	public void SetEventMask( int mask )
	{
		UICameraComponent.eventReceiverMask = mask;
	}
}
