// Small replacement for NGUI's NGUITools, written from the callers in src/.

/// <summary>
/// Helpers for the UI.
/// </summary>

static public class NGUITools
{
	/// <summary>
	/// Removes the colour marks ([rrggbb] and [-]) from a text, so a player cannot colour chat.
	/// </summary>

	static public string StripSymbols (string text)
	{
		if (text == null) return null;
		System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length);

		for (int i = 0; i < text.Length; ++i)
		{
			if (text[i] == '[')
			{
				if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']')
				{
					i += 2;
					continue;
				}
				if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text, i + 1, 6))
				{
					i += 7;
					continue;
				}
			}
			sb.Append(text[i]);
		}
		return sb.ToString();
	}

	static bool IsHex (string text, int start, int count)
	{
		for (int i = start; i < start + count; ++i)
		{
			if (!System.Uri.IsHexDigit(text[i])) return false;
		}
		return true;
	}
}
