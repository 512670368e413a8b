/*
 * Keeps present lists by present type in a dictionary created on the first setData; getData
 * returns null for a type never set.
 */
using System.Collections.Generic;

public class PresentDataProcess : MonoSingleton<PresentDataProcess>
{
	private Dictionary<PresentType, List<PlayerPresent>> dicData;

	public void setData(PresentType _eType, List<PlayerPresent> _listData)
	{
		if(null == this.dicData)
		{
			this.dicData = new Dictionary<PresentType, List<PlayerPresent>>();
		}
		if(!this.dicData.ContainsKey(_eType))
		{
			this.dicData.Add(_eType, new List<PlayerPresent>());
		}
		// Stores the caller's list reference, replacing whatever was there; the empty list added
		// just above is overwritten at once.
		this.dicData[_eType] = _listData;
	}

	public List<PlayerPresent> getData(PresentType _eType)
	{
		if(null == this.dicData || !this.dicData.ContainsKey(_eType))
		{
			return null;
		}
		return this.dicData[_eType];
	}
}
