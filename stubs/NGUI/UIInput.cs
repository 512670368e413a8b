// Stand-in for NGUI's UIInput: holds the typed text; a change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>
	/// The input whose onChange list is running.
	/// </summary>
	public static UIInput current;

	/// <summary>
	/// Most characters kept; 0 for no limit.
	/// </summary>
	public int characterLimit = 0;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (mValue == v) return;
			mValue = v;

			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}
