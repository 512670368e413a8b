namespace pc2unity_20
{
	/// <summary>
	/// Base of the files last picked for import (ResntObjFile, ResentPCfile): FillStatistic reads
	/// the file at path and writes a summary of it to StatisticString.
	/// </summary>
	[System.Serializable]
	public abstract class ResentFile
	{
		public string StatisticString = string.Empty;

		public abstract bool FillStatistic(string path);
	}
}
