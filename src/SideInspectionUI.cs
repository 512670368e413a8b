/*
 * Keeps a stack of pooled InspectionChar popups in fixed slots. AddSlot shifts each popup one slot
 * along, returns the popup pushed off the end to the pool, and fills slot 0 with a new one. Each
 * popup's release callback returns that popup to the pool, and Release empties every slot.
 */
using UnityEngine;

public class SideInspectionUI : MonoBehaviour
{
	public GameObject[] goSlotRoot;

	public GameObject[] goSlotUIObject;

	public void AddSlot(UnitData unitData)
	{
		// Walks backward so each popup moves into a slot already vacated. The last slot's popup
		// goes back to the pool instead of moving.
		for (int slot = goSlotUIObject.Length - 1; slot >= 0; slot--)
		{
			if (slot == goSlotUIObject.Length - 1)
			{
				if (goSlotUIObject[slot] != null)
				{
					MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/InspectionChar", goSlotUIObject[slot]);
					goSlotUIObject[slot] = null;
				}
			}
			else if (goSlotUIObject[slot] != null)
			{
				goSlotUIObject[slot + 1] = goSlotUIObject[slot];
				// Reparents the popup under the next slot's root and zeroes its local position so
				// it sits at that slot.
				goSlotUIObject[slot + 1].transform.parent = goSlotRoot[slot + 1].transform;
				goSlotUIObject[slot + 1].transform.localPosition = Vector3.zero;
				goSlotUIObject[slot] = null;
			}
		}
		goSlotUIObject[0] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/InspectionChar", goSlotRoot[0]);
		InspectionChar component = goSlotUIObject[0].GetComponent<InspectionChar>();
		if (component != null)
		{
			WorldActor worldActor = MonoSingleton<WorldCharManager>.Instance.GetWorldActor(unitData.Data.id);
			// The text stays empty when no world actor exists for the unit id.
			string text = string.Empty;
			if (worldActor != null)
			{
				text = worldActor.GetCurrentFealtyUpText();
			}
			StartCoroutine(component.SetAsync(unitData.Base.id, text, ReleaseChar));
		}
	}

	private void ReleaseChar(GameObject gameobj)
	{
		for (int slot = goSlotUIObject.Length - 1; slot >= 0; slot--)
		{
			if (goSlotUIObject[slot] != null && gameobj == goSlotUIObject[slot])
			{
				MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/InspectionChar", goSlotUIObject[slot]);
				goSlotUIObject[slot] = null;
			}
		}
	}

	public void Release()
	{
		for (int slot = goSlotUIObject.Length - 1; slot >= 0; slot--)
		{
			if (goSlotUIObject[slot] != null)
			{
				MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/InspectionChar", goSlotUIObject[slot]);
				goSlotUIObject[slot] = null;
			}
		}
	}
}
