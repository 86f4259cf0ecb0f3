/*
 * Wraps one path string in an immutable value, storing null as empty, and offers path arithmetic
 * over it. Instance members hand the text to static string helpers and wrap the result in a new
 * FilePath, so each operation yields a fresh value. Comparisons turn forward slashes into
 * backslashes, and CompareTo and EqualsPath ignore case.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

internal readonly struct FilePath : IComparable
{
	private readonly string value;

	public static char[] SeparatorChars = new[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };

	public static string DirectorySeparator = System.IO.Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture);

	public static string AltDirectorySeparator = System.IO.Path.AltDirectorySeparatorChar.ToString(CultureInfo.InvariantCulture);

	private string PathText => StringExtensions.OrEmpty(this.value);

	public FilePath(string path)
	{
		this.value = string.Empty;
		// Null input is stored as empty text; PathText covers the default value, whose field is
		// null.
		this.value = (path ?? string.Empty);
	}

	public bool IsEmptyPath => StringExtensions.HasNoLength(this.PathText);

	/// <summary>
	/// Only checks that the text has a value; the file system is not consulted.
	/// </summary>
	public bool IsExistingDirectory => StringExtensions.HasValue(this.PathText);

	public int Length => this.PathText.Length;

	public FilePath Combine(string name)
	{
		return FilePath.FromText(FilePath.CombinePaths(this.PathText, name));
	}

	public FilePath GetDirectory(bool includeSeparator = false)
	{
		return FilePath.FromText(FilePath.GetParentPath(this.PathText, includeSeparator));
	}

	public FilePath GetRoot()
	{
		return FilePath.FromText(FilePath.GetRootPart(this.PathText));
	}

	public FilePath GetFileName()
	{
		return FilePath.FromText(System.IO.Path.GetFileName(this.PathText));
	}

	public FilePath WithTrailingSeparator()
	{
		return FilePath.FromText(FilePath.EnsureTrailingSeparator(this.PathText));
	}

	public FilePath WithoutTrailingSeparator()
	{
		return FilePath.FromText(FilePath.TrimTrailingSeparator(this.PathText));
	}

	public bool ContainsText(string text, bool ignoreCase = false)
	{
		return this.PathText.IndexOf(StringExtensions.ToStringOrEmpty(text), ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
	}

	public bool StartsWithText(string text, bool ignoreCase = false)
	{
		return this.PathText.StartsWith(text, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
	}

	public override string ToString()
	{
		return this.PathText;
	}

	/// <summary>
	/// FilePath and string operands are compared case-insensitively; any other object, null
	/// included, makes this instance sort after it.
	/// </summary>
	public int CompareTo(object obj)
	{
		if(obj is FilePath)
			return FilePath.ComparePathsIgnoreCase(FilePath.FromText(this.PathText), (FilePath)obj);

		if(obj is string)
			return FilePath.ComparePathsIgnoreCase(FilePath.FromText(this.PathText), FilePath.FromText((string)obj));

		return 1;
	}

	public static string ToText(FilePath path) => path.PathText;

	public static FilePath FromText(string text) => new FilePath(text);

	public static string CombinePaths(string first, string second)
	{
		// When either side is empty, the other is returned as is, without the invalid-character
		// removal done below.
		if(StringExtensions.IsNullOrEmpty(first))
			return StringExtensions.ToStringSafe(second);

		if(StringExtensions.IsNullOrEmpty(second))
			return StringExtensions.ToStringSafe(first);

		return System.IO.Path.Combine(ArchiveReader.RemoveInvalidPathChars(first), ArchiveReader.RemoveInvalidPathChars(second));
	}

	public static string GetRootPart(string path)
	{
		// https://docs.microsoft.com/en-us/dotnet/standard/io/file-path-formats
		if(path == null)
			return string.Empty;

		// Texts of 260 characters or more are cut back to their last separator at or before index
		// 259 before the root is taken.
		if(path.Length >= 260)
		{
			path = ArchiveReader.RemoveInvalidPathChars(path);
			int separatorIndex = path.LastIndexOfAny(FilePath.SeparatorChars, 259);
			path = path.Substring(0, separatorIndex);
		}

		// For texts that start with the prefix from resource 6, the root runs up to and including
		// the first backslash after that prefix.
		if(path.StartsWith(ResourceLookup.GetString(6)))
		{
			int index = path.IndexOf('\\', ResourceLookup.GetString(6).Length);
			if(index > 0)
				return path.Substring(0, index + 1);
		}

		return StringExtensions.ToStringSafe(System.IO.Path.GetPathRoot(path));
	}

	public static string GetParentPath(string path, bool includeSeparator = false)
	{
		if(StringExtensions.IsNullOrEmpty(path))
			return string.Empty;

		string root;

		try
		{
			root = FilePath.GetRootPart(path);
			if(root.Length == path.Length)
				return path;
		}
		catch(ArgumentException)
		{
			// If taking the root throws ArgumentException, it is retried with invalid path
			// characters turned into '#'.
			root = FilePath.GetRootPart(FilePath.ReplaceInvalidChars(path, '#'));
			if(root.Length == path.Length)
				return path;
		}

		// The search starts one character before the end, so a trailing separator is passed over.
		// Example: C:\a\b\ finds the separator at index 4 and gives C:\a, or C:\a\ with
		// includeSeparator. C:\a finds index 2, which is not past the root C:\, so the root is
		// returned.
		int separatorIndex = path.LastIndexOfAny(FilePath.SeparatorChars, Math.Max(0, path.Length - 1 - 1));
		int parentLength = includeSeparator ? separatorIndex + 1 : separatorIndex;
		if(parentLength > root.Length)
			return path.Substring(0, parentLength);

		return root;
	}

	public static string ReplaceInvalidChars(string path, char replacement)
	{
		foreach(char invalidChar in System.IO.Path.GetInvalidPathChars())
			if(path.IndexOf(invalidChar) >= 0)
				path = path.Replace(invalidChar, replacement);

		return path;
	}

	public static string GetLastSegment(string path)
	{
		if(StringExtensions.HasNoLength(path))
			return StringExtensions.ToStringSafe(path);

		// Example: C:\a\b gives b; a trailing separator gives empty text, and a text with no
		// separator is returned whole.
		int separatorIndex = path.LastIndexOfAny(FilePath.SeparatorChars, path.Length - 1);
		if(separatorIndex < 0)
			return path;

		return path.Substring(separatorIndex + 1);
	}

	public static string EnsureTrailingSeparator(string path)
	{
		if(StringExtensions.IsNullOrEmpty(path))
			return string.Empty;

		char c = StringExtensions.LastChar(path);
		if(c != System.IO.Path.DirectorySeparatorChar && c != System.IO.Path.AltDirectorySeparatorChar)
			path += System.IO.Path.DirectorySeparatorChar;

		return path;
	}

	public static string TrimTrailingSeparator(string path)
	{
		if(StringExtensions.IsNullOrEmpty(path))
			return string.Empty;

		char c = StringExtensions.LastChar(path);
		if(c == System.IO.Path.DirectorySeparatorChar || c == System.IO.Path.AltDirectorySeparatorChar)
		{
			// Drive paths longer than three characters lose every trailing separator. A bare drive
			// root such as C:\, and any text that is its own root, keep theirs.
			if(path.Length > 3 && path[1] == ':')
				return path.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);

			if(path.Length == 3 && path[1] == ':')
				return path;

			if(FilePath.GetRootPart(path) == path)
				return path;

			return path.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
		}

		return path;
	}

	public static FilePath GetTempDirectory() => FilePath.FromText(System.IO.Path.GetTempPath());

	public bool EqualsPath(FilePath other) => FilePath.ComparePaths(this, other, StringComparison.OrdinalIgnoreCase) == 0;

	public static int ComparePaths(FilePath left, FilePath right, StringComparison comparison)
	{
		// IsSameReference is consulted first, and a match gives 0 without normalizing either side.
		if(MiscExtensions.IsSameReference(left.value, right.value))
			return 0;

		return string.Compare(left.GetNormalizedText(), right.GetNormalizedText(), comparison);
	}

	public static int ComparePathsIgnoreCase(FilePath left, FilePath right)
	{
		if(MiscExtensions.IsSameReference(left.value, right.value))
			return 0;

		return string.Compare(left.GetNormalizedText(), right.GetNormalizedText(), StringComparison.OrdinalIgnoreCase);
	}

	private string GetNormalizedText()
	{
		string text = this.PathText;
		// Example: C:/a and C:\a both become C:\a here, so they compare equal.
		if(this.PathText.IndexOf('/') >= 0)
			return text.Replace('/', '\\');

		return text;
	}
}
