/*
 * Shows one production reward badge. Set hides every effect and clears every count, then activates
 * the one slot that matches the effect type. It writes the count into that slot and sets the
 * slot's icon toggle to the same index.
 */
using UnityEngine;

public class UIProductionEffect : MonoBehaviour
{
	public UILabel[] labelCount;
	public GameObject[] goEffect;
	public UIStateToggle[] toggleIcon;
	
	public void Set(Item_EffectType effecttype, int count)
	{
		// labelCount needs at least as many entries as goEffect. All three arrays need at least
		// eight entries, since the cases below index up to 7.
		for (int i = 0; i < goEffect.Length; i++)
		{
			goEffect[i].SetActive(false);
			labelCount[i].text = string.Empty;
		}
		
		switch(effecttype)
		{
		// The slots are: 0 game coin, 1 manna, 2 discrete and 3 common ability material, 4 unit
		// exp, 5 platform or paid coin, 6 boxes, 7 fragments.
		case Item_EffectType.game_coin:
			goEffect[0].SetActive(true);
			labelCount[0].text = SB.Str("+", count);
			toggleIcon[0].SetToggleState(0);
			break;
		case Item_EffectType.manna_material:
			goEffect[1].SetActive(true);
			labelCount[1].text = SB.Str("+", count);
			toggleIcon[1].SetToggleState(1);
			break;
		case Item_EffectType.unit_exp_increase:
			goEffect[4].SetActive(true);
			labelCount[4].text = SB.Str("+", count);
			toggleIcon[4].SetToggleState(4);
			break;
		case Item_EffectType.ability_discrete_material:
			goEffect[2].SetActive(true);
			labelCount[2].text = SB.Str("+", count);
			toggleIcon[2].SetToggleState(2);
			break;
		case Item_EffectType.ability_common_material:
			goEffect[3].SetActive(true);
			labelCount[3].text = SB.Str("+", count);
			toggleIcon[3].SetToggleState(3);
			break;
		case Item_EffectType.platform_coin:
        case Item_EffectType.paid_pf_coin:
			goEffect[5].SetActive(true);
			labelCount[5].text = SB.Str("+", count);
			toggleIcon[5].SetToggleState(5);
			break;
		case Item_EffectType.random_box:
		case Item_EffectType.select_box:
		case Item_EffectType.suitable_box:
			goEffect[6].SetActive(true);
			labelCount[6].text = SB.Str("+", count);
			toggleIcon[6].SetToggleState(6);
			break;
		case Item_EffectType.unit_fragment:
		case Item_EffectType.same_grade_fragment:
		case Item_EffectType.same_class_fragment:
		case Item_EffectType.all_around_fragment:
			goEffect[7].SetActive(true);
			labelCount[7].text = SB.Str("+", count);
			toggleIcon[7].SetToggleState(7);
			break;
		default:
			// Any other effect type is shown in the manna slot.
			goEffect[1].SetActive(true);
			labelCount[1].text = SB.Str("+", count);
			toggleIcon[1].SetToggleState(1);
			break;
		}
	}
}
