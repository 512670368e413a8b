// Stand-in for NGUI's UILabel: a widget holding its text. There is no font: every character counts as one fontSize square and lines break only at '\n'.
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Crispness
	{
		Never,
		OnDesktop,
		Always,
	}

	public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;
	public int fontSize = 16;

	string mText = "";

	/// <summary>
	/// Null is kept as an empty string.
	/// </summary>
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	/// <summary>
	/// The text as the label shows it.
	/// </summary>
	public string processedText
	{
		get
		{
			string final;
			Wrap(mText, out final);
			return final;
		}
	}

	/// <summary>
	/// Size of the shown text: the longest line by the number of lines, colour tags such as
	/// [ff0000] and [-] not counted.
	/// </summary>
	public Vector2 printedSize
	{
		get
		{
			string[] lines = StripTags(processedText).Split('\n');
			int longest = 0;
			for (int i = 0; i < lines.Length; ++i)
				if (lines[i].Length > longest) longest = lines[i].Length;
			return new Vector2(longest * fontSize, lines.Length * fontSize);
		}
	}

	/// <summary>
	/// Puts the text into the label's lines; true when all of it fits.
	/// </summary>
	public bool Wrap(string text, out string final)
	{
		final = text ?? "";
		return true;
	}

	static string StripTags(string s)
	{
		StringBuilder sb = new StringBuilder(s.Length);
		for (int i = 0; i < s.Length; ++i)
		{
			if (s[i] == '[')
			{
				int end = s.IndexOf(']', i);
				if (end > i)
				{
					i = end;
					continue;
				}
			}
			sb.Append(s[i]);
		}
		return sb.ToString();
	}
}
