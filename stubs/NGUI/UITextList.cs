// Small replacement for NGUI's UITextList, written from the callers in src/.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of lines (chat, notices, GM results) shown on textLabel, one per line.
/// </summary>

public class UITextList : MonoBehaviour
{
	public UILabel textLabel;

	List<string> mLines = new List<string>();

	/// <summary>
	/// Adds a line at the end.
	/// </summary>

	public void Add (string text)
	{
		mLines.Add(text);
		Show();
	}

	/// <summary>
	/// Removes all lines.
	/// </summary>

	public void Clear ()
	{
		mLines.Clear();
		Show();
	}

	void Show ()
	{
		if (textLabel != null) textLabel.text = string.Join("\n", mLines.ToArray());
	}
}
