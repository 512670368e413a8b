// Stand-in for NGUIAdvancedTypewriter, an NGUI typewriter add-on: shows the label's text a few characters at a time and runs onFinished when all of it shows.
using System.Collections.Generic;
using UnityEngine;

public class NGUIAdvancedTypewriter : MonoBehaviour
{
	/// <summary>
	/// The typewriter whose onFinished list is running.
	/// </summary>
	public static NGUIAdvancedTypewriter current;

	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UILabel mLabel;
	string mFullText = "";
	int mCurrentOffset = 0;
	float mNextChar = 0f;
	bool mActive = false;

	UILabel label
	{
		get
		{
			if (mLabel == null) mLabel = GetComponent<UILabel>();
			return mLabel;
		}
	}

	/// <summary>
	/// Takes the label's current text and starts typing it from the first character.
	/// </summary>
	public void ResetToBeginning()
	{
		Finish();
		mFullText = label.processedText;
		mCurrentOffset = 0;
		mNextChar = 0f;
		mActive = true;
		label.text = "";
	}

	/// <summary>
	/// Shows the first 'position' characters at once and types on from there.
	/// </summary>
	public void SetStartPosition(int position)
	{
		mCurrentOffset = Mathf.Clamp(position, 0, mFullText.Length);
		if (mActive) label.text = mFullText.Substring(0, mCurrentOffset);
	}

	/// <summary>
	/// Shows all the text at once and runs onFinished, if typing is going on.
	/// </summary>
	public void Finish()
	{
		if (!mActive) return;
		mActive = false;
		mCurrentOffset = mFullText.Length;
		label.text = mFullText;

		current = this;
		EventDelegate.Execute(onFinished);
		current = null;
	}

	void Update()
	{
		if (!mActive) return;

		mNextChar += Time.unscaledDeltaTime * charsPerSecond;
		while (mNextChar >= 1f && mCurrentOffset < mFullText.Length)
		{
			mNextChar -= 1f;

			// A colour tag such as [ff0000] or [-] comes out whole in one step.
			if (mFullText[mCurrentOffset] == '[')
			{
				int end = mFullText.IndexOf(']', mCurrentOffset);
				if (end > mCurrentOffset) mCurrentOffset = end;
			}
			++mCurrentOffset;
		}

		if (mCurrentOffset >= mFullText.Length)
		{
			Finish();
			return;
		}
		label.text = mFullText.Substring(0, mCurrentOffset);
	}
}
