/*
 * Connects one placed facility object to the my-page screen. Initialize wires its touch and
 * inspection callbacks and takes a floating icon from the UI pool. For production facilities, it
 * also starts a loop that grows the stored volume from server time and refreshes the icon. Taps on
 * the collider go to OnObjectPressed, and holds go to OnInspection; during a running inspection,
 * OnInspection shows the stored output and registers the facility with InspectionControll. Release
 * stops the loop and returns the icon, so it pairs with Initialize.
 */
using System;
using System.Collections;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// 마이페이지 내 시설
/// </summary>
public class Facility : MonoBehaviour
{
	private Action<FacilityData>	touchCB;
	/// <summary>
	/// Points at InspectionControll.OnTargeting once Initialize has found the my-page screen;
	/// touchCB is set at the same time and stays null without that screen, so taps then do nothing.
	/// </summary>
	private Action<InspectionData>	inspectionCB;
	
	public FacilityData				Data;


	private GameObject				goFloatingIcon;
	private FacilityFloatingIcon	floatingIcon;
	/// <summary>
	/// Kept so Release can stop the production loop; null for facilities whose effect type is not
	/// production.
	/// </summary>
	private Coroutine				productionProcess;
	/// <summary>
	/// Server-side last visit time that the production loop measures elapsed time from.
	/// </summary>
	private System.DateTime			LastVisitTime;


	/// <summary>
	/// False again after each Initialize; the first press or qualifying hold afterwards is consumed
	/// only to set it, and nothing else happens.
	/// </summary>
	public bool						IsCreateComplete = false;

	/// <summary>
	/// Receives the current production volume on every loop tick; only one listener is kept and
	/// Release clears it.
	/// </summary>
	private Action<int>				cbCallback;

	public IEnumerator Initialize(FacilityData data)
	{
		Data		= data;

		this.IsCreateComplete	= false;

		InitInteraction();

		MyPageScreen	myPage = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();
		if (myPage != null) {
			this.touchCB = myPage.OnFacilityTouch;
			this.inspectionCB = InspectionControll.Instance.OnTargeting;
			goFloatingIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/FacilityFloatingIcon", myPage.goFloat.transform);
			floatingIcon = goFloatingIcon.GetComponent<FacilityFloatingIcon>();

			// Waits for the icon to finish setup before deciding whether to show it; the icon's
			// own press is routed back to OnObjectPressed.
			yield return floatingIcon.Initialize(data, this.OnObjectPressed);

			if (data.CurrentProductionVolume > 0) {
				SetActiveFloatingIcon(true);
			}
		}

		// Must come before the production loop starts, because its first tick reads LastVisitTime.
		RefreshLastVisitTime();

		if(GD.FacilityEffectType.toEnum(data.serverData.Base.effect_type) == FacilityEffectType.production)
		{
			productionProcess = StartCoroutine(this.coProductionProcess());
		}
		else
		{
			productionProcess = null;
		}
	}

	private void InitInteraction()
	{
		CapsuleCollider col = this.gameObject.GetComponent<CapsuleCollider>();

		// The collider and both input subscriptions are added only when no capsule collider exists
		// yet, so calling Initialize again on the same object does not subscribe twice.
		if(col == null)
		{
			col = this.gameObject.GetOrAddComponent<CapsuleCollider>();

			col.center = new Vector3(0.0f, 5.0f, 0.0f);
			col.height = 3.0f;
			col.radius = 10.0f;

			// Polled every frame: a click while NGUI's hovered object is this facility counts as a
			// tap, and a hold of touch 0 counts as an inspection gesture.
			col.UpdateAsObservable().Where(_ => MonoSingletonDontDestroyed<InputManager>.Instance.IsClicked() && UICamera.hoveredObject == this.gameObject ).Subscribe( _ => { OnObjectPressed(); } );
			col.UpdateAsObservable().Where(_ => MonoSingletonDontDestroyed<InputManager>.Instance.IsHolded(0) && UICamera.hoveredObject == this.gameObject).Subscribe( _ =>
			{
				OnInspection();
			});
		}
	}

	public void OnObjectPressed()
	{
		if (! MonoSingletonDontDestroyed<GD>.Instance.IsAllowInput(this.gameObject)) {
			return;
		}

		// Tapping the object the camera is focused on releases that focus before the tap is
		// handled.
		if( WorldMapCameraProcess.Instance.FocusObject == Data.go )
			WorldMapCameraProcess.Instance.ReleaseFocusObject();

		if( IsCreateComplete == false )
		{
			IsCreateComplete = true;
			return;
		}

		if( touchCB != null )
			touchCB(Data);
	}

	public void	OnInspection()
	{
		// Acts only while InspectionControll has a bulk inspection running.
		if( InspectionControll.Instance.IsPlaying == false )
			return;

		if (! MonoSingletonDontDestroyed<GD>.Instance.IsAllowInput(this.gameObject)) {
			return;
		}

		if( IsCreateComplete == false )
		{
			IsCreateComplete = true;
			return;
		}

		// Only production facilities with stored output take part.
		if(GD.FacilityEffectType.toEnum(Data.serverData.Base.effect_type) == FacilityEffectType.production && Data.CurrentProductionVolume > 0)
		{
			// Skips a facility InspectionControll already reports as collected in this gesture, so
			// the result is shown once.
			if(InspectionControll.Instance.isEndEvent(InspectionType.facility, Data.serverData.Data.id))
				return;

			MyPageScreen	myPage = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();
			if (myPage != null) {
				master_itemRow	itemData = Singleton<TableManager>.Instance.itemList.GetRow(Data.serverData.Base.target_item_id);
				if (itemData != null) {
					// Builds a local production result from the target item's table row and the
					// current volume, so a volume of 12 is shown as 12 of that item.
					GotFacilityProductions	facilityProduction	= new GotFacilityProductions();
					facilityProduction.item_category = itemData.category;
					facilityProduction.item_effect_type = itemData.effect_type;
					facilityProduction.player_facility = Data.serverData.Data;
					facilityProduction.item_count = Data.CurrentProductionVolume;
					Debug.Log("Facility Production:" + facilityProduction.item_count);
					myPage.GetFacilityProductionEvent(facilityProduction, true, true);
				}
			}
			// Registers the facility for the batched server request that
			// InspectionControll.setRelease sends when the gesture ends.
			InspectionData	inspectData	= new InspectionData(InspectionType.facility, Data.serverData.Data.facility_id, Data.serverData.Data.id);
			this.inspectionCB(inspectData);
		}
	}

	public void Release()
	{
		cbCallback = null;
		if(productionProcess != null)
			StopCoroutine(productionProcess);

		if(goFloatingIcon != null)
		{
			// The icon is released before being returned to the pool, and both fields are nulled
			// so later Set calls do nothing.
			floatingIcon.Release();
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/FacilityFloatingIcon", goFloatingIcon, false);
			goFloatingIcon = null;
			floatingIcon = null;
		}

	}

	public void SetProductionIcon(GotFacilityProductions data)
	{
		if (floatingIcon != null) {
			// When the icon finishes, it calls onFacilityProductionIconRelease, which hides its
			// production icon again.
			floatingIcon.SetProduction(data, onFacilityProductionIconRelease);
		}
	}

	public void SetActiveFloatingIcon(bool flag)
	{
		if (floatingIcon != null) {
			floatingIcon.SetFloating(flag);
		}
	}

	private void	onFacilityProductionIconRelease(GameObject go)
	{
		if (floatingIcon != null) {
			floatingIcon.SetProductionIcon(false);
		}
	}

	public void SetProgressBar(bool flag)
	{
		if( floatingIcon != null)
			floatingIcon.SetProgressBar(flag);
	}

	public void SetCursor(bool flag)
	{
		if( floatingIcon != null)
			floatingIcon.SetCursor(flag);
	}

	private IEnumerator coProductionProcess()
	{
		while(true)
		{
			// Volume is added only once at least a full minute has passed, so after 59 s nothing
			// is added; AddProductionVolume gets the total seconds since the last visit on every
			// tick.
			System.TimeSpan span = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime - this.LastVisitTime;
			if (span.TotalMinutes >= 1) {
				Data.AddProductionVolume(span.TotalSeconds);
			}

			// Shows the icon once output exists, unless it is already floating or an inspection is
			// running.
			if( Data.CurrentProductionVolume > 0 && floatingIcon != null && !floatingIcon.isFloating && !InspectionControll.Instance.IsPlaying)
			{
				SetActiveFloatingIcon(true);
			}

			if( cbCallback != null )
				cbCallback(Data.CurrentProductionVolume);

			if (floatingIcon != null)
				floatingIcon.RefreshInfo();

			// About five ticks per second.
			yield return new WaitForSeconds(0.2f);
		}
	}

	public void RefreshLastVisitTime()
	{
		// Convert.ToDateTime throws on a string it cannot parse.
		LastVisitTime = System.Convert.ToDateTime(Data.serverData.Data.last_visit_time);
		if (floatingIcon != null)
			floatingIcon.RefreshInfo();
	}

	public void SetProductionCallback(Action<int> cb)
	{
		cbCallback = cb;
	}
}
