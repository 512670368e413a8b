/*
 * Shows one unit's name, level, fealty and a pooled character icon; each Set returns any previous
 * icon to the pool before looking the unit up again, and an unknown id fills only the name label
 * with the id.
 */
using UnityEngine;

public class UIScr_FacilityProposalUnit : UIRecycleScrollItem
{
	/// <summary>
	/// Fixed maximum shown after the current fealty in the formatted label.
	/// </summary>
	private const int	Max_Fealty_Count = 100;

	public UILabel      labelName;
	public Transform 	tsmCharIcon;
	private GameObject	goCharIcon;

	private CharIcon	charIcon;
	public UILabel		labelLevel;
	public UILabel		labelFealty;

	void Awake()
	{
	}

	public void ReleaseItem()
	{
	}

	public void Set(int unit_id)
	{
		OnReleaseUIResources();
		UnitData unitData = MonoSingleton<CharacterDataProcess>.Instance.GetUnitDataByItemIndex (unit_id);
		if (unitData != null) {
			goCharIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject ("UI/Prefab/Ico_CharaIcon", tsmCharIcon);
			charIcon = goCharIcon.GetComponent<CharIcon> ();

			charIcon.Set (unitData, null);

			labelName.text = unitData.Base.name_ja;
			labelLevel.text = SB.Str (unitData.Data.level);

			int fealty    = MonoSingleton<CharacterDataProcess>.Instance.GetFealtyByItemIndex (unit_id);
			labelFealty.text = SB.FormatStr(SystemString.Get("msg_charinfo_fealty"), fealty, Max_Fealty_Count);

		} else {
			labelName.text = SB.Str ("unknown:", unit_id);
		}
	}

	public override void OnReleaseUIResources()
	{
		// Clears the references after returning the icon, so a second call does nothing.
		if (goCharIcon != null) {
			MonoSingletonDontDestroyed<UIPool>.Instance.Return ("UI/Prefab/Ico_CharaIcon", goCharIcon);
			goCharIcon = null;
			charIcon = null;
		}
	}
}
