/*
 * Shows a gacha draw's results as covered slots that reveal into reward icons. onLoadingProcess
 * clears the previous draw, flattens items, units and equipment into one list and loads a cover
 * effect plus a hidden end effect into each slot. Tapping a slot or running coShowAllIcon marks
 * slots open, plays a sound chosen by unit grade and builds a pooled RewardIcon. Tapping a unit
 * instead loads its 3D model, light effect and character camera, hides the grid and passes the
 * unit id to the open callback; PlayUnitAni then plays its entrance, and SetGachaItemRoot(true)
 * tears that view down and rebuilds opened icons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaResultProcess : MonoBehaviour
{
	/// <summary>
	/// Per-slot record of one result: onLoadingProcess fills only the one of itemData, unitData and
	/// equipmentData the result carries, pos_index is its slot in tsmGachaItem, and isOpen marks it
	/// revealed.
	/// </summary>
	public class ItemIconEffect
	{
		public GameObject iconEffect;

		public GameObject iconEndEffect;

		public GameObject itemIcon;

		public GachaItem itemData;

		public GachaUnit unitData;

		public GachaEquipment equipmentData;

		public int pos_index;

		public bool isOpen;
	}

	public GameObject goGachaItemRoot;

	public GameObject goBGRoot;

	public UITexture texCharImg;

	public Transform[] tsmGachaItem;

	public UIWidget[] btnGachaItem;

	public UIWidget btnBG;

	/// <summary>
	/// One entry per tsmGachaItem slot; slots a draw does not fill stay null, and filled records
	/// are reused rather than recreated by later draws.
	/// </summary>
	private ItemIconEffect[] itemIconEffectList;

	private GameObject goUnit;

	private GameObject goUnitCam;

	private GameObject goOpenUnitEffect;

	private System.Action<int> cbOpen;

	private System.Action cbBG;

	/// <summary>
	/// Unit slot last opened by coShowUnitDetail; coPlayUnitAni reads its unit id, so PlayUnitAni
	/// must come after that.
	/// </summary>
	private ItemIconEffect currentItemInfo;

	/// <summary>
	/// Keeps coShowAllIcon from running twice while the first run is still waiting between slots.
	/// </summary>
	private bool isOpening;

	private void Awake()
	{
		itemIconEffectList = new ItemIconEffect[tsmGachaItem.Length];
		// EventGachaItem matches buttons to slots by index, so btnGachaItem must not be longer
		// than tsmGachaItem.
		for (int i = 0; i < btnGachaItem.Length; i++)
		{
			btnGachaItem[i].SetEventOnClick(EventGachaItem);
		}
		btnBG.SetEventOnClick(EventBG);
	}

	public void Release()
	{
		if (texCharImg != null)
		{
			texCharImg.transform.parent = base.transform;
			texCharImg.SetActive(false);
		}
		if (goOpenUnitEffect != null)
		{
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goOpenUnitEffect);
		}
		if (goUnitCam != null)
		{
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goUnitCam);
			goUnitCam = null;
		}
		if (goUnit != null)
		{
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goUnit);
			goUnit = null;
		}
		// Slot records stay in the list; only their pooled objects are returned and the itemIcon
		// reference cleared.
		for (int i = 0; i < itemIconEffectList.Length; i++)
		{
			if (itemIconEffectList[i] != null)
			{
				MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(itemIconEffectList[i].iconEffect);
				MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(itemIconEffectList[i].iconEndEffect);
				MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", itemIconEffectList[i].itemIcon);
				itemIconEffectList[i].itemIcon = null;
			}
		}
	}

	public System.Collections.IEnumerator onLoadingProcess(GachaResult gachaData)
	{
		// Clears the previous draw before reusing the same slots and re-enables colliders that
		// opening turned off.
		Release();
		for (int i = 0; i < tsmGachaItem.Length; i++)
		{
			tsmGachaItem[i].GetComponent<BoxCollider>().enabled = true;
		}
		SetGachaItemRoot(true);
		// Results are flattened as items, then units, then equipment, and each one's slot is its
		// position here: with 2 items and 1 unit, the unit lands in slot 2.
		List<UIPopup_GachaResult.GachaResultItem> list = new List<UIPopup_GachaResult.GachaResultItem>();
		for (int j = 0; j < gachaData.item.Count; j++)
		{
			UIPopup_GachaResult.GachaResultItem itemResult = new UIPopup_GachaResult.GachaResultItem();
			itemResult.item = gachaData.item[j];
			list.Add(itemResult);
		}
		for (int k = 0; k < gachaData.unit.Count; k++)
		{
			UIPopup_GachaResult.GachaResultItem unitResult = new UIPopup_GachaResult.GachaResultItem();
			unitResult.unit = gachaData.unit[k];
			list.Add(unitResult);
		}
		for (int l = 0; l < gachaData.equipment.Count; l++)
		{
			UIPopup_GachaResult.GachaResultItem equipmentResult = new UIPopup_GachaResult.GachaResultItem();
			equipmentResult.equipment = gachaData.equipment[l];
			list.Add(equipmentResult);
		}
		string eff_filename = string.Empty;
		string effend_filename = string.Empty;
		for (int i = 0; i < list.Count; i++)
		{
			// Items and equipment share the plain cover; units get the unit cover, or its R
			// variant when their initial grade has grade_number 3 or more.
			if (list[i].item != null || list[i].equipment != null)
			{
				eff_filename = "Effect/UI/ef_Icon_gacha_other.prefab";
				effend_filename = "Effect/UI/ef_Icon_gacha_other_end.prefab";
			}
			else if (list[i].unit != null)
			{
				eff_filename = "Effect/UI/ef_Icon_gacha_unit.prefab";
				effend_filename = "Effect/UI/ef_Icon_gacha_unit_end.prefab";
				master_unitRow row = Singleton<TableManager>.Instance.unitList.GetRow(list[i].unit.unit_id);
				master_gradeRow gradeRow = Singleton<TableManager>.Instance.gradeList.GetRow(row.initial_grade);
				if (gradeRow != null && gradeRow.grade_number >= 3)
				{
					eff_filename = "Effect/UI/ef_Icon_gacha_unit_R.prefab";
					effend_filename = "Effect/UI/ef_Icon_gacha_unit_R_end.prefab";
				}
			}
			// The callback reads i when it runs, so it places this result only if it fires before
			// the yield finishes and the loop moves on.
			yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<GameObject>(eff_filename, delegate(GameObject x)
			{
				int index = i;
				// A single result goes to slot 10 instead of slot 0, so tsmGachaItem needs at
				// least 11 entries; 10 results fill slots 0 to 9.
				if (list.Count == 1)
				{
					index = 10;
				}
				if (itemIconEffectList[index] == null)
				{
					itemIconEffectList[index] = new ItemIconEffect();
				}
				// Every field is overwritten here because the record may be left from an earlier
				// draw.
				itemIconEffectList[index].isOpen = false;
				itemIconEffectList[index].equipmentData = list[i].equipment;
				itemIconEffectList[index].unitData = null;
				if (list[i].unit != null)
				{
					// unitData is cleared first and only set when present, so a reused slot holds
					// no unit from an earlier draw.
					itemIconEffectList[index].unitData = list[i].unit;
				}
				itemIconEffectList[index].itemData = list[i].item;
				itemIconEffectList[index].pos_index = index;
				GameObject effect = Object.Instantiate(x);
				GameObjectExtensions.SetLayerRecursively(effect, "GUI");
				effect.transform.parent = tsmGachaItem[index];
				effect.transform.localPosition = Vector3.zero;
				effect.transform.localScale = Vector3.one;
				itemIconEffectList[index].iconEffect = effect;
			});
			yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<GameObject>(effend_filename, delegate(GameObject x)
			{
				int index = i;
				if (list.Count == 1)
				{
					index = 10;
				}
				if (itemIconEffectList[index] == null)
				{
					itemIconEffectList[index] = new ItemIconEffect();
				}
				GameObject effect = Object.Instantiate(x);
				GameObjectExtensions.SetLayerRecursively(effect, "GUI");
				effect.transform.parent = tsmGachaItem[index];
				effect.transform.localPosition = Vector3.zero;
				effect.transform.localScale = Vector3.one;
				// The end effect starts hidden and is shown when the slot opens.
				effect.SetActive(false);
				itemIconEffectList[index].iconEndEffect = effect;
			});
		}
		SetLayerArrangeForBG(goBGRoot);
	}

	/// <summary>
	/// Waits for the end of the frame, then reapplies the bottom-layer setup to goBGRoot.
	/// </summary>
	public System.Collections.IEnumerator coLoadingProgressForUnit()
	{
		yield return new WaitForEndOfFrame();
		SetLayerArrangeForBG(goBGRoot);
	}

	/// <summary>
	/// Picks the same cover and end-effect paths as the loop in onLoadingProcess, writing them
	/// through the ref parameters; a result with no item, equipment or unit leaves both strings as
	/// passed in.
	/// </summary>
	private void setEffectLoad(UIPopup_GachaResult.GachaResultItem _cData, ref string _eff_filename, ref string _effend_filename)
	{
		if (_cData.item != null || _cData.equipment != null)
		{
			_eff_filename = "Effect/UI/ef_Icon_gacha_other.prefab";
			_effend_filename = "Effect/UI/ef_Icon_gacha_other_end.prefab";
		}
		else if (_cData.unit != null)
		{
			_eff_filename = "Effect/UI/ef_Icon_gacha_unit.prefab";
			_effend_filename = "Effect/UI/ef_Icon_gacha_unit_end.prefab";
			master_unitRow row = Singleton<TableManager>.Instance.unitList.GetRow(_cData.unit.unit_id);
			master_gradeRow gradeRow = Singleton<TableManager>.Instance.gradeList.GetRow(row.initial_grade);
			if (gradeRow != null && gradeRow.grade_number >= 3)
			{
				_eff_filename = "Effect/UI/ef_Icon_gacha_unit_R.prefab";
				_effend_filename = "Effect/UI/ef_Icon_gacha_unit_R_end.prefab";
			}
		}
	}

	public void SetOpenUnitCallback(System.Action<int> cb)
	{
		cbOpen = cb;
	}

	public void SetBGCallback(System.Action cb)
	{
		cbBG = cb;
	}

	public System.Collections.IEnumerator coShowAllIcon()
	{
		if (isOpening)
		{
			yield break;
		}
		isOpening = true;
		// Opens each filled, unopened slot in index order, 0.3 s apart, so 10 covered slots take
		// about 3 s; each icon is built after its wait.
		for (int i = 0; i < itemIconEffectList.Length; i++)
		{
			if (itemIconEffectList[i] == null || itemIconEffectList[i].isOpen)
			{
				continue;
			}
			itemIconEffectList[i].iconEffect.SetActive(false);
			itemIconEffectList[i].iconEndEffect.SetActive(true);
			itemIconEffectList[i].isOpen = true;
			if (itemIconEffectList[i].unitData != null)
			{
				master_unitRow row = Singleton<TableManager>.Instance.unitList.GetRow(itemIconEffectList[i].unitData.unit_id);
				master_gradeRow gradeRow = Singleton<TableManager>.Instance.gradeList.GetRow(row.initial_grade);
				// Units whose initial grade number is 3 or more get the distinct effect sound.
				if (gradeRow != null && gradeRow.grade_number >= 3)
				{
					MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_004", 0f);
				}
				else
				{
					MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_003", 0f);
				}
			}
			else
			{
				MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_003", 0f);
			}
			yield return new WaitForSeconds(0.3f);
			StartCoroutine(coItemOpen(itemIconEffectList[i]));
		}
		// After all slots are revealed, every slot collider is turned off so taps no longer reach
		// EventGachaItem.
		for (int j = 0; j < tsmGachaItem.Length; j++)
		{
			tsmGachaItem[j].GetComponent<BoxCollider>().enabled = false;
		}
		isOpening = false;
	}

	private System.Collections.IEnumerator coItemOpen(ItemIconEffect itemIconEffect)
	{
		// Any icon already in the slot goes back to the pool first, so rebuilding from
		// SetGachaItemRoot does not stack icons.
		yield return new WaitForEndOfFrame();
		if (itemIconEffect.itemIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", itemIconEffect.itemIcon);
		}
		GameObject obj = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", tsmGachaItem[itemIconEffect.pos_index]);
		itemIconEffect.itemIcon = obj;
		RewardIcon component = obj.GetComponent<RewardIcon>();
		if (itemIconEffect.itemData != null)
		{
			// An item with unit_id 0 shows directly; otherwise coUnitIconChange shows that unit
			// first and then switches to the item.
			if (itemIconEffect.itemData.unit_id == 0)
			{
				component.SetItem(itemIconEffect.itemData.item_id, itemIconEffect.itemData.count, Singleton<GlobalUtils>.Instance.cbTabItemDetail, false);
			}
			else
			{
				StartCoroutine(coUnitIconChange(component, itemIconEffect));
			}
		}
		else if (itemIconEffect.unitData != null)
		{
			component.SetUnit(itemIconEffect.unitData.unit_id, 1, Singleton<GlobalUtils>.Instance.cbTabUnitDetail, false);
			component.SetUnitGrade(itemIconEffect.unitData.grade, itemIconEffect.unitData.sub_grade);
			component.SetAbilityPower(1);
		}
		else if (itemIconEffect.equipmentData != null)
		{
			component.SetEquipment(itemIconEffect.equipmentData.equipment_id, 1, Singleton<GlobalUtils>.Instance.cbTabEquipmentDetail, false);
		}
		// Turning off the slot collider stops an opened slot from taking further taps.
		BoxCollider itemCollider = tsmGachaItem[itemIconEffect.pos_index].GetComponent<BoxCollider>();
		if (itemCollider != null)
		{
			itemCollider.enabled = false;
		}
	}

	/// <summary>
	/// Hides the end effect, shows the unit on the icon for one second, then shows the end effect
	/// again and swaps the icon to the item, marked as changed.
	/// </summary>
	private System.Collections.IEnumerator coUnitIconChange(RewardIcon _scrIcon, ItemIconEffect _cData)
	{
		_cData.iconEndEffect.SetActive(false);
		yield return null;
		_scrIcon.SetUnit(_cData.itemData.unit_id, 1, null, false);
		_scrIcon.SetUnitGrade(_cData.itemData.grade, _cData.itemData.sub_grade);
		yield return new WaitForSeconds(1f);
		_cData.iconEndEffect.SetActive(true);
		_scrIcon.SetItem(_cData.itemData.item_id, _cData.itemData.count, Singleton<GlobalUtils>.Instance.cbTabItemDetail, false);
		_scrIcon.SetChange(true);
	}

	/// <summary>
	/// Finds the tapped button's slot, skipping empty and open ones; the reveal repeats one step of
	/// coShowAllIcon, but units go through WhiteOutLoading to coShowUnitDetail while other results
	/// start it directly.
	/// </summary>
	private void EventGachaItem(GameObject go)
	{
		for (int i = 0; i < btnGachaItem.Length; i++)
		{
			if (itemIconEffectList[i] == null || itemIconEffectList[i].isOpen)
			{
				continue;
			}
			if (btnGachaItem[i].gameObject == go)
			{
				itemIconEffectList[i].iconEffect.SetActive(false);
				itemIconEffectList[i].iconEndEffect.SetActive(true);
				itemIconEffectList[i].isOpen = true;
				if (itemIconEffectList[i].unitData != null)
				{
					master_unitRow row = Singleton<TableManager>.Instance.unitList.GetRow(itemIconEffectList[i].unitData.unit_id);
					master_gradeRow gradeRow = Singleton<TableManager>.Instance.gradeList.GetRow(row.initial_grade);
					if (gradeRow != null && gradeRow.grade_number >= 3)
					{
						MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_004", 0f);
					}
					else
					{
						MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_003", 0f);
					}
				}
				else
				{
					MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_003", 0f);
				}
				if (itemIconEffectList[i].unitData != null)
				{
					WhiteOutLoading.Process(coShowUnitDetail(itemIconEffectList[i]));
				}
				else
				{
					StartCoroutine(coShowUnitDetail(itemIconEffectList[i]));
				}
			}
		}
	}

	/// <summary>
	/// Waits 0.3 s; non-units only get their icon. For a unit it loads the model and light effect
	/// one after the other, hides the grid, takes the 3D character camera and passes the unit id to
	/// cbOpen.
	/// </summary>
	public System.Collections.IEnumerator coShowUnitDetail(ItemIconEffect itemIcon)
	{
		yield return new WaitForSeconds(0.3f);
		if (itemIcon.unitData == null)
		{
			StartCoroutine(coItemOpen(itemIcon));
			yield break;
		}
		master_unit_rscRow row = Singleton<TableManager>.Instance.unit_rscList.GetRow(itemIcon.unitData.unit_id);
		yield return MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromAssetBundleAsync(row.resource, delegate(GameObject x)
		{
			goUnit = x;
			GameObjectExtensions.SetLayerRecursively(goUnit, "CHARUI3D");
		});
		yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<GameObject>("Effect/UI/ef_gacha_unit_R_light_start.prefab", delegate(GameObject x)
		{
			goOpenUnitEffect = Object.Instantiate(x);
			GameObjectExtensions.SetLayerRecursively(goOpenUnitEffect, "CHARUI3D");
		});
		currentItemInfo = itemIcon;
		SetGachaItemRoot(false);
		goUnitCam = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Etc/CharUI3D_CHAR");
		if (cbOpen != null)
		{
			cbOpen(itemIcon.unitData.unit_id);
		}
	}

	/// <summary>
	/// True when every filled slot is open, and also when no slot is filled.
	/// </summary>
	public bool CheckAllOpen()
	{
		bool result = true;
		for (int i = 0; i < itemIconEffectList.Length; i++)
		{
			if (itemIconEffectList[i] != null && !itemIconEffectList[i].isOpen)
			{
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the unit model to the pool and reports whether one was out, so a caller can tell a
	/// unit view was still open.
	/// </summary>
	public bool CheckOpenUnit()
	{
		if (goUnit != null)
		{
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goUnit);
			goUnit = null;
			return true;
		}
		return false;
	}

	public void SetGachaItemRoot(bool value)
	{
		// Showing the grid first tears down the unit view: the character image goes back under
		// this object hidden, and camera and model return to the pool.
		if (value)
		{
			if (texCharImg != null)
			{
				texCharImg.transform.parent = base.transform;
				texCharImg.SetActive(false);
			}
			if (goUnitCam != null)
			{
				MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goUnitCam);
				goUnitCam = null;
			}
			if (goUnit != null)
			{
				MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goUnit);
				goUnit = null;
			}
		}
		goGachaItemRoot.SetActive(value);
		if (!value)
		{
			return;
		}
		// Opened slots have both effects hidden and their icon rebuilt through coItemOpen.
		for (int i = 0; i < itemIconEffectList.Length; i++)
		{
			if (itemIconEffectList[i] != null && itemIconEffectList[i].isOpen)
			{
				itemIconEffectList[i].iconEndEffect.SetActive(false);
				itemIconEffectList[i].iconEffect.SetActive(false);
				StartCoroutine(coItemOpen(itemIconEffectList[i]));
			}
		}
	}

	/// <summary>
	/// Moves the bottom UI camera and go to the GUI_BOTTOM layer, optionally parents go under the
	/// bottom UI root, then turns that camera off and on again.
	/// </summary>
	private void SetLayerArrangeForBG(GameObject go, bool isSetChild = false)
	{
		GameObjectExtensions.SetLayerRecursively(MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject, "GUI_BOTTOM");
		GameObjectExtensions.SetLayerRecursively(go, "GUI_BOTTOM");
		if (isSetChild)
		{
			MonoStaticUI<UIMainRoot>.Instance.SetChild(UIRootType.Bottom, go);
		}
		MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(false);
		MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(true);
	}

	public void PlayUnitAni()
	{
		StartCoroutine(coPlayUnitAni());
	}

	/// <summary>
	/// Needs goUnit and currentItemInfo, both set by coShowUnitDetail.
	/// </summary>
	private System.Collections.IEnumerator coPlayUnitAni()
	{
		List<Material> matList = new List<Material>();
		List<Color> destColorList = new List<Color>();
		Renderer[] renderers = goUnit.GetComponentsInChildren<Renderer>();
		if (renderers != null)
		{
			// Each material's current _RimColor is saved and replaced with white; matList and
			// destColorList grow together, so index k pairs a material with its original color.
			for (int i = 0; i < renderers.Length; i++)
			{
				if (renderers[i].materials == null)
				{
					continue;
				}
				Material[] materials = renderers[i].materials;
				for (int j = 0; j < materials.Length; j++)
				{
					if (materials[j] != null && materials[j].shader != null)
					{
						Color color = materials[j].GetColor("_RimColor");
						destColorList.Add(color);
						materials[j].SetColor("_RimColor", new Color(1f, 1f, 1f));
						matList.Add(materials[j]);
					}
				}
			}
		}
		texCharImg.SetActive(true);
		// The texture is only requested if the image is really active after being switched on; the
		// callback hides it again, and it is shown for good after 0.7 s.
		if (texCharImg.isActiveAndEnabled)
		{
			master_unitRow row = Singleton<TableManager>.Instance.unitList.GetRow(currentItemInfo.unitData.unit_id);
			MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetCallback<Texture>(row.character_img, delegate(Texture x)
			{
				if (texCharImg != null)
				{
					texCharImg.mainTexture = x;
				}
				texCharImg.SetActive(false);
			});
		}
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_014", 0f);
		yield return new WaitForSeconds(0.7f);
		texCharImg.SetActive(true);
		SetLayerArrangeForBG(texCharImg.gameObject, true);
		// Each rim fades from white back to its saved color over 0.5 s, the same length as the
		// following wait.
		for (int k = 0; k < matList.Count; k++)
		{
			StartCoroutine(coBlink(matList[k], destColorList[k], 0.5f));
		}
		yield return new WaitForSeconds(0.5f);
		goUnit.GetComponent<Animation>().CrossFade("key_motion");
		unit_voiceRow voice = Singleton<TableManager>.Instance.unit_voiceList.GetRow(currentItemInfo.unitData.unit_id);
		if (voice != null)
		{
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play(voice.voice_key, 0f);
		}
		// Switches to combat_idle once 90% of key_motion has played, e.g. after 1.8 s of a 2 s
		// clip, so the cross-fade overlaps the clip's end.
		yield return new WaitForSeconds(goUnit.GetComponent<Animation>().GetClip("key_motion").length * 0.9f);
		if (goUnit != null && goUnit.GetComponent<Animation>() != null)
		{
			goUnit.GetComponent<Animation>().CrossFade("combat_idle");
		}
	}

	private System.Collections.IEnumerator coBlink(Material mat, Color destColor, float fTime)
	{
		yield return GlobalUtils.ProcessDelta(fTime, delegate(float x)
		{
			// Each channel moves from 1 toward destColor by x: x of 0 gives white, 1 the saved
			// color, and r of 0.2 at x 0.5 gives 0.6.
			float r = Mathf.Lerp(1f, destColor.r, x);
			float g = Mathf.Lerp(1f, destColor.g, x);
			float b = Mathf.Lerp(1f, destColor.b, x);
			mat.SetColor("_RimColor", new Color(r, g, b));
		}, null);
	}

	private void EventBG(GameObject go)
	{
		// A tap on the background is only forwarded when a callback was set through SetBGCallback.
		if (cbBG != null)
		{
			cbBG();
		}
	}
}
