/*
 * Keeps a slider UI over a world object. After each frame, the owner's position plus an offset is
 * projected through the map camera to screen space and back through the UI camera, then shifted
 * locally. SetValue fills the slider and tints it, and ActivateUI shows the object with one of two
 * labels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class WorldCharUI : MonoBehaviour
{
	private GameObject	OwnerObject;
	private Vector3		screenpos;
	private Vector3		worldpos;

	public UISlider		Slider;
	public UISprite		bgBack;
	public GameObject	dominatingText;
	public GameObject	rebuildingText;

	private Vector3		LocalPos = Vector3.zero;
	private Vector3		OffsetPos = Vector3.zero;

	public void Set(GameObject go)
	{
		OwnerObject = go;
		// Offset is added in world space above the owner before projection.
		OffsetPos = new Vector3 (0.5f, 3.5f, 0f);
	}

	public void RunUpdateUIPos()
	{
		if( gameObject.activeSelf )
			StartCoroutine(UpdateUIPos());
	}

	private IEnumerator UpdateUIPos()
	{
		while(true)
		{
			yield return new WaitForEndOfFrame();

			if (Camera.main && this.OwnerObject != null)
			{
				this.screenpos	= WorldMapCameraProcess.Instance.MainCamera.WorldToScreenPoint(this.OwnerObject.transform.position + OffsetPos);
				this.worldpos = MonoStaticUI<UIMainRoot>.Instance.UICamera.ScreenToWorldPoint(this.screenpos);
				this.worldpos.z	= 0;
				this.transform.position	= this.worldpos;
				this.transform.rotation	= Quaternion.identity;

				LocalPos = transform.localPosition;
				// Fixed shift in UI local units applied after placement, e.g. a projected (100,
				// 200) ends at (66, 100).
				LocalPos.x -= 34.0f;
				LocalPos.y -= 100.0f;
				transform.localPosition = LocalPos;
			}
		}
	}

	public void SetValue(float fElaps, float fTotal, bool isRebuild)
	{
		// The fill updates only while active, but the tint always changes; fTotal of zero gives an
		// infinite or NaN ratio.
		if( this.gameObject.activeSelf )
			Slider.value = fElaps/fTotal;

		if(isRebuild)
		{
			bgBack.color = new Color(0.0f, 0.0f, 1.0f);
		}
		else
		{
			bgBack.color = new Color(1.0f, 1.0f, 1.0f);
		}
	}

	public void ActivateUI(int type, bool value)
	{
		this.gameObject.SetActive(value);

		// Type 0 shows the dominating label, and any other type shows the rebuilding label.
		dominatingText.SetActive( type==0 ? true : false );
		rebuildingText.SetActive( type==0 ? false : true );
	}


}
