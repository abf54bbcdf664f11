using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// English texts by key, from the Resources/Localization table (lines "KEY=text"), loaded once.
/// </summary>
public static class GetLocalization
{
	private static Dictionary<string, string> s_strings;

	/// <summary>
	/// The text for the key; a key the table lacks returns the key itself.
	/// </summary>
	public static string GetString(string key)
	{
		if (s_strings == null)
		{
			s_strings = new Dictionary<string, string>();
			TextAsset table = Resources.Load<TextAsset>("Localization");
			foreach (string line in table.text.Split('\n'))
			{
				int split = line.IndexOf('=');
				if (split > 0)
				{
					s_strings[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r');
				}
			}
		}

		string text;
		if (s_strings.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}
}
