/*
 * Places facility models on numbered map slots and runs their construction and upgrade
 * presentations. Initialize maps the map generator's child objects to slot numbers. CreateFacility
 * registers a FacilityData under its hex id and starts an asset bundle load, and
 * coFacilityLoadComplete builds the scene object, swaps variation textures and, depending on
 * proposalEventType, either shows the model at once or starts a touch-driven build sequence. That
 * sequence ends in a report popup whose close handler may extend the ground or open the facility
 * info popup. Release returns pooled models and destroys their scene objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FacilityProcess : MonoBehaviour
{
    // 시설별 최고 레벨.
	const int max_resource_level = 5;

    GameObject CenterObject;

    /// <summary>
    /// Facilities keyed by hex_id, the number of the slot they stand on.
    /// </summary>
    Dictionary<int, FacilityData> facilityList = new Dictionary<int, FacilityData>();
	/// <summary>
	/// Sorted, so GetEmptyFacilityPos hands out the lowest allowed free slot number first.
	/// </summary>
	SortedDictionary<int, GameObject> slotList = new SortedDictionary<int, GameObject>(); //slotNumber / GameObject
    MapObjectGenerator mapObjectGenerator;

    /// <summary>
    /// A touch flag shared by every build sequence of this component. OnTouch sets it, and only
    /// coFacilityProposalEvent clears it, when a build starts incomplete.
    /// </summary>
    bool bFacilityTouch = false;

    public void Initialize(MapObjectGenerator generator)
    {
        mapObjectGenerator = generator;
        slotList.Clear();
        GameObject go = null;
        int index = 0;
        for (int i = 0; i < mapObjectGenerator.transform.childCount; ++i)
        {
            go = mapObjectGenerator.transform.GetChild(i).gameObject;
            // Each child's name must be a number, since Convert.ToInt32 throws on a name such as
            // "Slot1". If a number repeats, the first child is kept and an error is logged.
            index = System.Convert.ToInt32(go.name);
            if(slotList.ContainsKey(index) == false)
            {
                slotList.Add(index, go);
            }
            else
            {
                Debug.LogError("Error. Duplicate a facility index.");
            }
        }
    }

    public void Release()
    {
        // If Initialize never ran, Release does nothing, and facilityList is left intact too.
        if(mapObjectGenerator != null)
        {
            slotList.Clear();
            foreach (KeyValuePair<int, FacilityData> kvp in facilityList)
            {
				// Entries whose model never finished loading are skipped, so their roots are not
				// destroyed; the list is still cleared afterwards.
				if (kvp.Value.goRsc == null)
					continue;

                var facility = kvp.Value.go.GetComponent<Facility>();
                
                facility.Release();

                // The model goes back to the InstanceManager pool before its wrapper root is
                // destroyed.
                MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(kvp.Value.goRsc);

                UnityEngine.Object.Destroy(kvp.Value.go);
            }
            facilityList.Clear();
        }
    }

    public void SetCenterObject(GameObject go) { CenterObject = go; }

    public FacilityData RefreshFacility(FacilityData srcFacilityData, PlayerFacility data)
    {
        // Overwrites the server data in place and returns the same object.
        srcFacilityData.serverData.Data = data;

        return srcFacilityData;
    }

    //시설을 업그레이드 시킨다.
    public void UpgradeFacility(FacilityData facility, int proposalEventType)
    {
        var masterFacility = Singleton<TableManager>.Instance.facilityList.GetRow(facility.serverData.Data.facility_id);
        // The level is clamped to 5 before naming, so level 7 loads "<resource_name>_05".
        string resource_name = GetFacilityNameByLevel(masterFacility.resource_name, facility.serverData.Data.facility_level <= max_resource_level ? facility.serverData.Data.facility_level : max_resource_level);

        StartCoroutine(coLoadFacility(resource_name, facility, proposalEventType));
    }

    //비어있는 시설 슬롯의 위치를 가져온다.
    public int GetEmptyFacilityPos()
    {
        foreach (KeyValuePair<int, GameObject> kvp in slotList)
        {
            // Skips slots that MyPageDataProcess does not allow yet. Returns -1 when no allowed
            // slot is free.
            if (!MonoSingleton<MyPageDataProcess>.Instance.AllowFacilityPos(kvp.Key))
                continue;

			if (facilityList.ContainsKey(kvp.Key) == false)
                return kvp.Key;
        }

        return -1;
    }

    public bool IsMaxLevelFacility(int facility_id)
    {
        // These three types always use the top-level model, whatever their stored level.
        if (facility_id == (int)eFacilityType.Market ||
            facility_id == (int)eFacilityType.The_Forge ||
            facility_id == (int)eFacilityType.Headquarters)
            return true;

        return false;
    }

    //최초 생성할때 사용한다.
    public FacilityData CreateFacility(PlayerFacility srcData, int proposalEventType = 0)
    {
        // A duplicate hex_id logs an error and returns null. The returned data is registered at
        // once, but its go and goRsc are filled only when the asynchronous load finishes.
        if (!facilityList.ContainsKey(srcData.hex_id))
        {
            var masterFacility = Singleton<TableManager>.Instance.facilityList.GetRow(srcData.facility_id);
            string resource_name = string.Empty;
            //최대레벨일 경우 리소스 다른걸 사용한다.
            if (!IsMaxLevelFacility(srcData.facility_id))
            {
                resource_name = GetFacilityNameByLevel(masterFacility.resource_name, srcData.facility_level);
            }
            else
            {
                resource_name = GetFacilityNameByLevel(masterFacility.resource_name, max_resource_level);
            }

            FacilityData data = new FacilityData();
            data.Set(srcData);
            facilityList.Add(srcData.hex_id, data);
            StartCoroutine(coLoadFacility(resource_name, data, proposalEventType));
            return data;
        }
        else
        {
            Debug.LogError("Failed LoadFacility. Duplicate slotnumber");
        }

        return null;
    }

    public string GetFacilityNameByLevel ( string rscname, int level )
    {
        // Appends "_0" and the clamped level, so ("rsc", 3) gives "rsc_03" and ("rsc", 9) gives
        // "rsc_05".
        return SB.Str(rscname, "_0", level <= max_resource_level ? level : max_resource_level);
    }
    //최초 생성할때
    System.Collections.IEnumerator coLoadFacility(string filename, FacilityData data, int proposalEventType)
    {
        // The loaded prefab is passed to coFacilityLoadComplete, which runs under the transparent
        // loading overlay.
        yield return MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromAssetBundleAsync("Facility/" + filename + ".prefab", (x) =>
        {
            TransparentLoading.Process(true, coFacilityLoadComplete(x, data, proposalEventType));
        });
    }

    System.Collections.IEnumerator coFacilityLoadComplete(GameObject obj, FacilityData data, int proposalEventType)
    {
        Debug.Log("FacilityLoadComplete:" + obj.name);

        // The loaded model is wrapped in a fresh root named after the facility table id. Slot
        // parenting and the Facility component both work on this root.
        GameObject rootObj = new GameObject("Facility" + data.serverData.Data.facility_id);
        obj.transform.parent = rootObj.transform;

        data.go = rootObj;
        // The previous model is kept in goPrevRsc so an upgrade can return it to the pool after
        // the build sequence. The old Facility component is released before the new one is made.
        data.goPrevRsc = data.goRsc;

        if (data.FaclityProcess != null)
            data.FaclityProcess.Release();

        data.goRsc = obj;

        //시설 설치 파라메터의 위치에 오브젝트를 놓는다.
        GameObject parentObj = null;
        // Without a matching slot, the root stays unparented where it was created.
        if (slotList.TryGetValue(data.serverData.Data.hex_id, out parentObj))
        {
            data.go.transform.parent = parentObj.transform;
            data.go.transform.localPosition = Vector3.zero;
            data.go.transform.localRotation = Quaternion.identity;
        }

        // The model stays hidden until the presentation chosen below shows it.
        data.goRsc.SetActive(false);

        var facility = data.go.GetOrAddComponent<Facility>();
        // Initialization is awaited before the component is stored on data, so FaclityProcess is
        // set from here on.
        yield return facility.Initialize(data);
        data.FaclityProcess = facility;

        GlobalUtils.SetCustomShader(data.goRsc);

        // Gathers every non-null material on the model's renderers for the texture swap below.
        List<Material> materialList = new List<Material>();
        var modelRenderers = data.goRsc.GetComponentsInChildren<Renderer>();
        foreach (var render in modelRenderers)
        {
            if (render.materials != null)
            {
                foreach (var material in render.materials)
                {
                    if (material != null)
                        materialList.Add(material);
                }
            }
        }
        
        //===== 교체할 텍스처가 있는지 체크해 보자.
        List<facility_variation_rscRow> listVariationRsc;
        // Each variation row names a material and a texture. Textures load one row at a time, and
        // each is set as _MainTex on materials whose name, minus the " (Instance)" suffix, equals
        // the row's material.
        if (Singleton<TableManager>.Instance.facility_variation_rscDictionary.TryGetValue(data.serverData.Base.id, out listVariationRsc))
        {
            for (int i = 0; i < listVariationRsc.Count; ++i)
            {
                yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<Texture>(listVariationRsc[i].texture, x =>
                {
                    Debug.Log(materialList.Count);
                    for (int j = 0; j < materialList.Count; j++)
                    {
                        Debug.Log(j + "/" + i);
                        if (materialList[j].name.Replace(" (Instance)", string.Empty) == listVariationRsc[i].material)
                        {
                            materialList[j].SetTexture("_MainTex", x);
                            Debug.Log(data.serverData.Base.id + ":" + materialList[j].name + "/" + listVariationRsc[i].material + ">" + x);
                        }
                    }
                });
            }
        }
        //=====-

        if (proposalEventType == 1 || proposalEventType == 3)
        { //처음 건설한다.
            // Types 1 and 3 are new construction and must wait for completion. Any other type is
            // marked complete up front, so the wait in coFacilityProposalEvent passes at once.
            data.FaclityProcess.IsCreateComplete = false;
        }
        else
        { //기존에 있던 시설을 업그레이드 한다.
            data.FaclityProcess.IsCreateComplete = true;
        }

        //0 은 그냥 로드임.
        if (proposalEventType == 0)
        {
            // Type 0 is a plain load: the model is shown and no presentation runs.
            data.goRsc.SetActive(true);
            yield break;
        }

        //3 은 튜토리얼 처음 건물임.
        if (proposalEventType == 3)
        {
            // Type 3 runs the tutorial sequence, and every other nonzero type runs the regular
            // one.
            StartCoroutine(coFacilityProposalTutorialEvent(obj, data, proposalEventType, OnTouch));
        }
        else
        {
            StartCoroutine(coFacilityProposalEvent(obj, data, proposalEventType, OnTouch));
        }
    }

    private void OnTouch()
    {
        // Passed in as the touch callback, so once any sequence finishes, the shared flag stays
        // set for later sequences.
        bFacilityTouch = true;
    }

    //시설 튜토리얼 이벤트.
    public IEnumerator coFacilityProposalTutorialEvent(GameObject obj, FacilityData data, int proposalEventType, Action cbTouch = null)
    {
        // Uses effect channel 1, where the regular sequence uses 0. After half a second, the
        // progress bar shows for 1.5 seconds.
        data.goRsc.SetActive(false);
        var mypage = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();    

        if (mypage != null)
            mypage.PlayEffect_FacilityBuild_Start(1, data.goRsc);
       
        yield return new WaitForSeconds(0.5f);

        data.FaclityProcess.SetProgressBar(true);
        yield return new WaitForSeconds(1.5f);     
        data.FaclityProcess.SetProgressBar(false);
        data.FaclityProcess.SetCursor(false);

        // Waits frame by frame until OnTouch sets the flag or a touch completes the build.
        while (!bFacilityTouch && !data.FaclityProcess.IsCreateComplete)
            yield return 0;

        // cbTouch runs only after the wait; here it sets bFacilityTouch.
        if (cbTouch != null)
            cbTouch();

        data.goRsc.SetActive(true);

        if (mypage != null)
            mypage.PlayEffect_FacilityBuild_End(1, data.goRsc);

        yield return new WaitForSeconds(1.5f);

        if (mypage != null)
            mypage.ClearEffect_FacilityBuild(1);
    }

    public IEnumerator coFacilityProposalEvent(GameObject obj, FacilityData data, int proposalEventType, Action cbTouch = null)
    {
        // Routes input only to this facility while its build plays.
        MonoSingletonDontDestroyed<GD>.Instance.goExclusiveInputObject = data.FaclityProcess.gameObject;

        data.goRsc.SetActive(false);
        // New construction clears the shared touch flag, while upgrades leave it as it is.
        if (!data.FaclityProcess.IsCreateComplete)
        {
            bFacilityTouch = false;
        }

        var mypage = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();        

        if (mypage != null)
            mypage.PlayEffect_FacilityBuild_Start(0, data.goRsc);

        WorldMapCameraProcess.Instance.SetFocusObject(obj, WorldMapCameraProcess.FocusType.far, WorldMapCameraProcess.FocusActionType.none);

        yield return new WaitForSeconds(0.5f);

        data.FaclityProcess.SetProgressBar(true);
        yield return new WaitForSeconds(1.5f);     
        data.FaclityProcess.SetProgressBar(false);
                
        // 시설 생성 커서 클릭해 연출중단
        while (!data.FaclityProcess.IsCreateComplete) 
            yield return 0;

        

        // The wait above ends only when IsCreateComplete becomes true, and for upgrades it already
        // is.
        if (cbTouch != null)
            cbTouch();

        // For an upgrade (type 2), the previous model is returned to the pool only after the build
        // finishes, and the level-up sound plays. Other types play the construction sound.
        if (proposalEventType == 2)
        {
            MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(data.goPrevRsc);
            data.goPrevRsc = null;

            MonoSingletonDontDestroyed<SoundManager>.Instance.Play("factory_level_up", 0);
        }
        else
        {
            MonoSingletonDontDestroyed<SoundManager>.Instance.Play("building_construction", 0);
        }

        data.goRsc.SetActive(true);

        if (mypage != null)
            mypage.PlayEffect_FacilityBuild_End(0, data.goRsc);

        data.FaclityProcess.SetCursor(false);

        yield return new WaitForSeconds(1.5f);

        if (mypage != null)
            mypage.ClearEffect_FacilityBuild(0);

        // Releases the camera focus set at the start of the sequence.
        WorldMapCameraProcess.Instance.ReleaseFocusObject();

        // 건설 후 여는 팝업이 신규 기지, 업그레이드 공통으로 쓰이는 팝업이라
        // 튜토리얼 단계에 따른 팝업 레이어 관련 처리를 서버에서 주는 튜토리얼 스텝값으로 판단해 아래처럼 작성
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
            MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(true, new Vector3(149.6f, -272.6f, 0), 150f * 2, 100f * 2);

        // 건설 보고서 팝업.
        UIPopup_FacilityEvent popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_FacilityEvent>(PopupType.FacilityEvent, true, false);
        // Closing the report popup calls onCreatePopupClose with this facility's data.
        if (popup != null)
            popup.Set(data, onCreatePopupClose);

        // The final step lifts the UI block.
        MonoSingletonDontDestroyed<GD>.Instance.SetBlockAllUI(false);
    }

    public void LoadAllFacility()
    {
        if (MonoSingleton<MyPageDataProcess>.Instance.Facilities == null)
            return;

        for (int i = 0; i < MonoSingleton<MyPageDataProcess>.Instance.Facilities.Count; i++)
        {
            var data = MonoSingleton<MyPageDataProcess>.Instance.Facilities[i].Data;
            // Uses the default type 0, so every stored facility appears without a build sequence.
            CreateFacility(data);
        }
    }

    void SaveFacilityInfo(int index, int level, int slotnumber)
    {
        // The key is "<UserID>_facility_<slot>" and the value is "index_level_slot".
        string strSaveInfo = SB.Str(MonoSingleton<AccountManager>.Instance.UserID, "_facility_", slotnumber);

        string strFacility = PlayerPrefs.GetString(strSaveInfo);
        // PlayerPrefs.GetString returns an empty string for a missing key. The per-user
        // "<UserID>_facility_count" therefore rises only on a slot's first save, for example from
        // 0 to 1, and later saves just overwrite the value.
        if (strFacility != null && strFacility.Length > 0)
        {
            PlayerPrefs.SetString(strSaveInfo, SB.Str(index, "_", level, "_", slotnumber));
        }
        else
        {
            string strCount = SB.Str(MonoSingleton<AccountManager>.Instance.UserID, "_facility_count");
            int nCount = PlayerPrefs.GetInt(strCount);
            Debug.Log(nCount);
            nCount++;
            PlayerPrefs.SetInt(strCount, nCount);

            PlayerPrefs.SetString(strSaveInfo, SB.Str(index, "_", level, "_", slotnumber));
        }
    }

    public FacilityData IsExistFacilityByHexId(int pos)
    {
        // Scans the values even though they are keyed by hex_id. Returns null when no facility
        // stands on pos.
        foreach (KeyValuePair<int, FacilityData> kvp in facilityList)
        {
            if (pos == kvp.Value.serverData.Data.hex_id)
            {
                return kvp.Value;
            }
        }
        return null;
    }

    public FacilityData GetFacilityByFacilityId(int facility_id)
    {
        foreach (KeyValuePair<int, FacilityData> kvp in facilityList.GCFreeIterator())
        {
            // Matches the server instance id (Data.id), whereas GetFacilityByMasterFacilityId
            // matches the table id (facility_id). Both return the first match or null.
            if (kvp.Value.serverData.Data.id == facility_id)
            {
                return kvp.Value;
            }
        }
        return null;
    }

    public FacilityData GetFacilityByMasterFacilityId(int master_facility_id)
    {
        foreach (KeyValuePair<int, FacilityData> kvp in facilityList.GCFreeIterator())
        {
            if (kvp.Value.serverData.Data.facility_id == master_facility_id)
            {
                return kvp.Value;
            }
        }
        return null;
    }

    public void UpdateFacilityProductionCount(int facility_id, int count)
    {
        foreach (KeyValuePair<int, FacilityData> kvp in facilityList.GCFreeIterator())
        {
            if (kvp.Value.serverData.Data.id == facility_id)
            {
                // Subtracts the collected amount and resets the added volume. For example, 30
                // minus 50 gives -20, which is clamped to 0 and hides the floating icon. Every
                // entry is checked rather than stopping at the first match.
                kvp.Value.serverData.Data.production_volume -= count;
                kvp.Value.ResetAddedVolume();
                if (kvp.Value.serverData.Data.production_volume <= 0)
                {
                    kvp.Value.serverData.Data.production_volume = 0;
                    kvp.Value.FaclityProcess.SetActiveFloatingIcon(false);
                }
            }
        }
    }
    //시설 건설 완료작업.
    private void onCreatePopupClose(FacilityData facilityData)
    {
        string unlockText = string.Empty;
        // The current facility count decides whether the ground extends. A positive zone number
        // resets the MyPage screen; otherwise the info popup opens for this facility.
        var nNewZone = MonoSingleton<MyPageDataProcess>.Instance.CheckExtendGround(facilityList.Count, ref unlockText);
        if (nNewZone > 0)
        {   // 자원 시설 하나 건설시 잠금 해제후 지형 확장
            MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.MyPage);
        }
        else
        {
            if (facilityData != null)
            {
                var popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_FacilityInfo>(PopupType.FacilityInfo, true, false);
                popup.Set(facilityData, 0);
            }
        }

        var mypageScreen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();
        if (mypageScreen != null)
        {
            // Both MyPage end hooks run, whichever branch was taken.
            mypageScreen.TutorialRequestEnd();
            mypageScreen.ColosseoUnlockEnd();
        }

        Debug.Log(SB.Str("--------------------- ", nNewZone));
    }

    public static void PlayProductionSound ( string target_product )
    {
        // Maps the produced resource to a sound. action_point shares the elixir sound, and unknown
        // names fall back to the item sound.
        switch (target_product)
        {
            case "platform_coin":
                {
                    MonoSingletonDontDestroyed<SoundManager>.Instance.Play("factory_get_stone", 0);
                }
                break;

            case "elixir":
                {
                    MonoSingletonDontDestroyed<SoundManager>.Instance.Play("factory_get_elixir", 0);
                }
                break;

            case "game_coin":
                {
                    MonoSingletonDontDestroyed<SoundManager>.Instance.Play("factory_get_gold", 0);
                }
                break;

            case "action_point":
                {
                    MonoSingletonDontDestroyed<SoundManager>.Instance.Play("factory_get_elixir", 0);
                }
                break;

            case "item":
                {
                    MonoSingletonDontDestroyed<SoundManager>.Instance.Play("factory_get_item", 0);
                }
                break;

            default:
                {
                    MonoSingletonDontDestroyed<SoundManager>.Instance.Play("factory_get_item", 0);
                }
                break;
        }
    }

    void OnGUI()
    {
    }
}
