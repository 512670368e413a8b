/*
 * Pairs a player's facility record with its master table row. From these it derives level-scaled
 * stats and an estimate of production since the last server value. AddProductionVolume adds
 * production for elapsed time, capped at storage. UpdatePlayerFacility swaps in fresh server data
 * and refreshes the visit time.
 */
using UnityEngine;

public class FacilityServerData
{
	public PlayerFacility Data;

	public master_facilityRow Base;

	public float GetStat(int level = -1)
	{
		// Without a level argument, uses facility_level minus one, so level 1 adds no growth. For
		// example, level 3 gives base plus growth_value times 2. Negative values clamp to 0.
		int num = ((level != -1) ? level : (Data.facility_level - 1));
		if (num < 0)
		{
			num = 0;
		}
		switch (GD.FacilityEffectType.toEnum(Base.effect_type))
		{
		case FacilityEffectType.production:
			return (float)Base.producted_amount_per_minute + (float)Base.growth_value * (float)num;
		case FacilityEffectType.storage:
			return (float)Base.product_store_amount + (float)Base.growth_value * (float)num;
		case FacilityEffectType.unit_status_buff:
			return (float)Base.buff_status_value + (float)Base.growth_value * (float)num;
		case FacilityEffectType.max_value_up:
			return (float)Base.max_up_value + (float)Base.growth_value * (float)num;
		}
		// Any other effect type yields 0.
		return 0f;
	}
}
public class FacilityData
{
	public FacilityServerData serverData;

	public GameObject go;

	public GameObject goRsc;

	public GameObject goPrevRsc;

	public Facility FaclityProcess;

	private int addedVolume;

	public int CurrentProductionVolume
	{
		get
		{
			return serverData.Data.production_volume + addedVolume;
		}
	}

	public void Set(PlayerFacility data)
	{
		serverData = new FacilityServerData();
		serverData.Data = data;
		serverData.Base = Singleton<TableManager>.Instance.facilityList.GetRow(data.facility_id);
	}

	public void AddProductionVolume(double seconds)
	{
		// Replaces the added amount rather than accumulating it. For example, 10 per minute over
		// 90 seconds gives 15.
		addedVolume = (int)((double)serverData.Base.producted_amount_per_minute * (seconds / 60.0));
		// Caps the total at product_store_amount, and adds nothing once the server value already
		// meets it.
		if (CurrentProductionVolume > serverData.Base.product_store_amount)
		{
			if (serverData.Data.production_volume >= serverData.Base.product_store_amount)
			{
				addedVolume = 0;
			}
			else
			{
				addedVolume = serverData.Base.product_store_amount - serverData.Data.production_volume;
			}
		}
	}

	public void ResetAddedVolume()
	{
		addedVolume = 0;
	}

	public void UpdatePlayerFacility(PlayerFacility data)
	{
		serverData.Data = data;
		FaclityProcess.RefreshLastVisitTime();
	}
}
