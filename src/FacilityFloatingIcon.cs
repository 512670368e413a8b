/*
 * Shows a floating UI marker above a facility's world object, including the target item icon, a
 * production popup, a progress bar and a cursor. Initialize must run first: it loads the item icon
 * from UIPool, stores the touch callback and leaves the floating, progress and cursor parts
 * hidden. LateUpdate projects the facility object into UI space each frame. SetProduction and
 * SetProgressBar start timed coroutines that end by invoking a callback or showing the cursor.
 * Release returns the pooled popup and icon objects.
 */
using System;
using System.Collections;
using UnityEngine;

public class FacilityFloatingIcon : MonoBehaviour
{
    public UILabel labelCount;

    public Transform tsmItemIcon;
    private ItemIcon itemIcon;
    private GameObject goItemIcon;

    public GameObject goFloatingIcon;
    public UISprite sprIconImg;

    public GameObject goFloating;
    public GameObject goProduction;
    public GameObject goProgressBar;
    public GameObject goCursor;

    private GameObject goItemGet;

    private UIProductionEffect productionEffect;

    public UILabel labelTempProductionCount;

    /// <summary>
    /// Mirrors goFloating's own active flag, not whether the marker is visible in the hierarchy.
    /// </summary>
    public bool isFloating
    {
        get
        {
            return goFloating.activeSelf;
        }
    }


    public UISlider sliderProgress;

    public UIStateToggle toggleFrame;

    private System.Action<GameObject> callback;

    private GotFacilityProductions Data;

    private GameObject targetObject;

    private FacilityData FacilityData;

    private Action cbTouch;

    void Awake()
    {
        // A click on the frame calls the callback passed to Initialize. A drag over it starts the
        // facility's inspection. If no listener is found, drag is not hooked up.
        toggleFrame.SetEventOnClick(EventTouch);

        UIEventListener eventListener = UIEventListener.Get(toggleFrame.gameObject);

        if(eventListener == null)
        {
            return;
        }

        eventListener.onDragOver += EventTouchDrag;
    }

    public void LateUpdate()
    {
        UpdatePosition();
    }

    public IEnumerator Initialize(FacilityData facilityData, Action cb)
    {
        FacilityData = facilityData;

        this.goFloating.SetActive(true);
        this.goProduction.SetActive(true);

        if(FacilityData != null)
        {
            targetObject = FacilityData.go;
        }

        var prevFloatingPos = goFloating.transform.localPosition;
        var prevProductionPos = goProduction.transform.localPosition;

        // Parked at a far-off position while the icon loads asynchronously, then put back once
        // loading is done.
        goFloating.transform.localPosition = GlobalUtils.AndromedaPos;
        goProduction.transform.localPosition = GlobalUtils.AndromedaPos;

        var targetRow = Singleton<TableManager>.Instance.itemList.GetRow(FacilityData.serverData.Base.target_item_id);

        if (targetRow != null)
        {
            goItemIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmItemIcon);
            itemIcon = goItemIcon.GetComponent<ItemIcon>();
            // The load callback hides the icon's count and the production object.
            yield return itemIcon.SetAsync(FacilityData.serverData.Base.target_item_id, null, true, () =>
            {
                itemIcon.SetActiveCount(false);
                this.goProduction.SetActive(false);
            });
            yield return ItemIconManager.SetItemIconAsync(sprIconImg, FacilityData.serverData.Base.target_item_id);
        }
        else
        {
            this.goProduction.SetActive(false);
        }

        goFloating.transform.localPosition = prevFloatingPos;
        goProduction.transform.localPosition = prevProductionPos;

        goFloating.SetActive(false);
        goProgressBar.SetActive(false);
        goCursor.SetActive(false);

        cbTouch = cb;
        RefreshInfo();
    }

    /// <summary>
    /// The target's world position is projected through the world map camera into UI camera space,
    /// then raised 50 local units so the marker floats above the facility.
    /// </summary>
    private void UpdatePosition()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        
        if(targetObject != null)
        {
            transform.position = GlobalUtils.WorldPositionToUI(targetObject.transform.position, WorldMapCameraProcess.Instance.MainCamera, MonoStaticUI<UIMainRoot>.Instance.UICamera);
            transform.localPosition += new Vector3(0, 50, 0);
        }
    }

    /// <summary>
    /// Reparents the object under this marker and resets its local position and scale.
    /// </summary>
    public void SetChild(GameObject go)
    {
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
    }

    public void SetProduction(GotFacilityProductions data, System.Action<GameObject> cb)
    {
        Data = data;

        

        // The popup is fetched from InstanceManager only once and reused on later calls until
        // Release returns it.
        if (goItemGet == null)
        {
            goItemGet = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Prefab/FacilitiesItemGet");
            productionEffect = goItemGet.GetComponent<UIProductionEffect>();
        }

        SetChild(goItemGet);

        productionEffect.Set(GD.ItemEffectType.toEnum(data.item_effect_type), data.item_count);

        goItemGet.SetActive(true);
        goFloating.SetActive(false);
        // For example, an item count of 5 shows "+5".
        labelCount.text = "+" + data.item_count;

        if (FacilityData != null)
        {
            targetObject = FacilityData.go;
        }

        callback = cb;
        // Each call starts its own 2-second timer. All running timers invoke whichever callback
        // was stored last.
        StartCoroutine(coProductionProcess());
        RefreshInfo();
    }

    public void SetFloating(bool state)
    {
        goFloating.SetActive(state);
    }

    public void SetProductionIcon(bool state)
    {
        goProduction.SetActive(state);
    }

    public void SetProgressBar(bool state)
    {
        goProgressBar.SetActive(state);
        if(state)
        {
            // Each true call starts a separate fill from 0.
            StartCoroutine(coProgressProcess());
        }
    }

    IEnumerator coProductionProcess()
    {
        yield return new WaitForSeconds(2);
        goItemGet.SetActive(false);
        if (callback != null)
        {
            callback(gameObject);
        }
    }

    IEnumerator coProgressProcess()
    {
        sliderProgress.value = 0;
        // The slider grows 0.7 per second, so it takes about 1.43 seconds to fill. Yielding 0
        // waits one frame per step.
        while (sliderProgress.value < 1)
        {
            yield return 0;
            sliderProgress.value += Time.deltaTime * 0.7f;
        }

        goCursor.SetActive(true);
    }

    public void Release()
    {
        if (goItemGet != null)
        {
            MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goItemGet);
            goItemGet = null;
        }

        if(goItemIcon != null)
        {
            // Uses the same pool key as Initialize. Clearing the references makes repeated calls
            // do nothing.
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goItemIcon);
            goItemIcon = null;
            itemIcon = null;
        }
    }

    public void SetCursor(bool flag)
    {
        goCursor.SetActive(flag);
    }

    public void RefreshInfo()
    {
    }

    void EventTouch(GameObject go)
    {
        if (cbTouch != null)
        {
            cbTouch();
        }
    }

    private void EventTouchDrag(GameObject go)
    {
        FacilityData.FaclityProcess.OnInspection();
    }
}
