/*
 * Looks up text by key in the systemstring table and turns each literal backslash-n in it into a
 * newline or removes it. Unknown keys come back marked with a trailing question mark, and the
 * "word_x" text is cached after its first lookup.
 */
using UnityEngine;
public static class SystemString  {

	private static systemstringRow row = null;
	
	private static string m_word_x = string.Empty;
	/// <summary>
	/// "x"という文字にあたる部分を取得できるプロパティ属性
	/// </summary>
	public static string word_x 
	{
		get{
			// An empty cache means the text has not been loaded yet; a missing row still caches
			// "word_x?" because that string is not empty.
			if(m_word_x.Length==0)
				m_word_x = SystemString.Get("word_x");
			return m_word_x;
		}
	}
	
	public static string Get(string key,bool _bIsNewLineCut = false){
		if(key == null)
			return string.Empty;
		row = TableManager.Instance.systemstringList.GetRow(key );
		if( row  != null ) {
			if( _bIsNewLineCut == true ) {
				string work = row.str_ja.Replace("\\n","");
				return  work;
			}
			string result = row.str_ja.Replace("\\n","\n");
			return 	result;
		}
		else {
			// A missing key returns the key with "?" appended, for example "abc" becomes "abc?",
			// so absent entries stay visible on screen.
			return key + "?";
		}
	}
}
