/*
 * Turns a wildcard into regex text: listed metacharacters get a backslash, ? becomes a dot, and *
 * becomes a resource string.
 */
using System;
using System.Text;


public static class WildcardConverter
{
	public static string ToRegexPattern(string wildcard)
	{
		char[] specialChars = new char[] { '\\', '(', ')', '[', '{', '^', '$', '+', '.', '<', '>' };
		StringBuilder sb = new StringBuilder(wildcard.Length * 2);

		foreach (char c in wildcard)
		{
			switch (c)
			{
				case '*':
					sb.Append(ResourceLookup.GetString(1045));
					break;
				case '?':
					sb.Append(".");
					break;
				default:
					if (specialChars.Contains(c))
					{
						sb.Append('\\');
					}
					sb.Append(c);
					break;
			}
		}
		// No anchors are added, so the pattern can match inside longer text unless the caller
		// anchors it.
		return sb.ToString();
	}
}
