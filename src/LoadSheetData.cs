/// <summary>
/// 수정한 CSV 파일만 불러 들리도록 처리하기 위한 CLASS로....
/// </summary>
public class LoadSheetData
{
	public BaseTableList tableList;
	public string path;

	public LoadSheetData(BaseTableList t, string p)
	{
		tableList = t;
		path = p;
	}
}
