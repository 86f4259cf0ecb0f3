/*
 * Fixes three search folders when the type loads and looks up files and directories in them. The
 * current directory is captured once before Init runs. Init takes the application base directory
 * and picks a root: an existing folder named by the DuplicateSearcher_Root environment variable,
 * else two levels above a base matching an App\net or bin\net pattern, else the base itself. Each
 * Find method tries the base, then the root when it differs, then the current directory when it
 * differs from both, and returns the first hit.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;


internal static class FileLocator
{
	private static FilePath baseDirectory;
	private static FilePath rootDirectory;
	private static FilePath currentDirectory;

	public static FilePath BaseDirectory
	{
		get => baseDirectory;
		private set => baseDirectory = value;
	}

	public static FilePath RootDirectory
	{
		get => rootDirectory;
		private set => rootDirectory = value;
	}
	public static FilePath CurrentDirectory
	{
		get => currentDirectory;
		private set => currentDirectory = value;
	}

	static FileLocator()
	{
		currentDirectory = FilePath.FromText(Environment.CurrentDirectory);
		Init();
	}

	private static void Init()
	{
		BaseDirectory = FilePath.FromText(AppContext.BaseDirectory);
		RootDirectory = BaseDirectory;

		// A set variable wins only when it names an existing directory; otherwise the path
		// patterns below are tried.
		string environmentVariable = Environment.GetEnvironmentVariable("DuplicateSearcher_Root") ?? string.Empty;
		if(StringExtensions.HasValue(environmentVariable) && System.IO.Directory.Exists(environmentVariable))
		{
			RootDirectory = FilePath.FromText(environmentVariable);
			return;
		}

		// Example: the base C:\Tool\App\net8.0\ matches, and combining it with ..\.. resolves to
		// C:\Tool\ as the root.
		if(Regex.IsMatch(FilePath.ToText(BaseDirectory), ".*\\\\App\\\\net.*[^\\\\]"))
		{
			RootDirectory = FilePath.FromText(System.IO.Path.GetFullPath(System.IO.Path.Combine(FilePath.ToText(BaseDirectory), "..\\..")));
			return;
		}

		if(Regex.IsMatch(FilePath.ToText(BaseDirectory), ".*\\\\bin\\\\net.*[^\\\\]"))
			RootDirectory = FilePath.FromText(System.IO.Path.GetFullPath(System.IO.Path.Combine(FilePath.ToText(BaseDirectory), "..\\..")));
	}

	public static string FindFile(string searchPattern, bool searchSubdirectories = false)
	{
		string foundFile = System.IO.Directory.EnumerateFiles(FilePath.ToText(BaseDirectory), searchPattern).FirstOrDefault();
		if(StringExtensions.HasValue(foundFile))
			return foundFile;

		// The root is skipped when its text equals the base, so no folder is searched twice.
		if(FilePath.ToText(RootDirectory) != FilePath.ToText(BaseDirectory))
			if(RootDirectory.IsExistingDirectory)
				foundFile = System.IO.Directory.EnumerateFiles(FilePath.ToText(RootDirectory), searchPattern).FirstOrDefault();

		if(StringExtensions.HasValue(foundFile))
			return foundFile;

		// The current directory is searched without an existence check, unlike the root.
		if(FilePath.ToText(CurrentDirectory) != FilePath.ToText(RootDirectory) && FilePath.ToText(CurrentDirectory) != FilePath.ToText(BaseDirectory))
			foundFile = System.IO.Directory.EnumerateFiles(FilePath.ToText(CurrentDirectory), searchPattern).FirstOrDefault();

		if(StringExtensions.HasValue(foundFile))
			return foundFile;

		// The recursive search covers the root only, and runs after the three flat searches have
		// failed.
		if(searchSubdirectories)
		{
			foundFile = System.IO.Directory.EnumerateFiles(FilePath.ToText(RootDirectory), searchPattern, SearchOption.AllDirectories).FirstOrDefault();
			if(StringExtensions.HasValue(foundFile))
				return foundFile;
		}

		return StringExtensions.ToStringOrEmpty(foundFile);
	}

	public static string FindDirectory(string searchPattern)
	{
		// Same order as FindFile, but each step looks for directory names that match the pattern.
		string foundDirectory = System.IO.Directory.EnumerateDirectories(FilePath.ToText(BaseDirectory), searchPattern).FirstOrDefault();
		if(StringExtensions.HasValue(foundDirectory))
			return foundDirectory;

		if(FilePath.ToText(RootDirectory) != FilePath.ToText(BaseDirectory))
			if(RootDirectory.IsExistingDirectory)
			{
				foundDirectory = System.IO.Directory.EnumerateDirectories(FilePath.ToText(RootDirectory), searchPattern).FirstOrDefault();
				if(StringExtensions.HasValue(foundDirectory))
					return foundDirectory;
			}

		// Directories get no recursive fallback; the last search's result is passed through
		// ToStringOrEmpty and returned.
		if(FilePath.ToText(CurrentDirectory) != FilePath.ToText(RootDirectory) && FilePath.ToText(CurrentDirectory) != FilePath.ToText(BaseDirectory))
			foundDirectory = System.IO.Directory.EnumerateDirectories(FilePath.ToText(CurrentDirectory), searchPattern).FirstOrDefault();

		return StringExtensions.ToStringOrEmpty(foundDirectory);
	}

	public static string FindFileInSubfolder(string searchPattern, string subfolder)
	{
		// The subfolder is appended to each search folder in turn, and FirstFileIn skips
		// combinations that do not exist.
		string foundFile = FirstFileIn(System.IO.Path.Combine(FilePath.ToText(BaseDirectory), subfolder), searchPattern);
		if(StringExtensions.HasValue(foundFile))
			return foundFile;

		if(FilePath.ToText(RootDirectory) != FilePath.ToText(BaseDirectory))
			if(RootDirectory.IsExistingDirectory)
			{
				foundFile = FirstFileIn(System.IO.Path.Combine(FilePath.ToText(RootDirectory), subfolder), searchPattern);
				if(StringExtensions.HasValue(foundFile))
					return foundFile;
			}

		if(FilePath.ToText(CurrentDirectory) != FilePath.ToText(RootDirectory) && FilePath.ToText(CurrentDirectory) != FilePath.ToText(BaseDirectory))
			foundFile = FirstFileIn(System.IO.Path.Combine(FilePath.ToText(CurrentDirectory), subfolder), searchPattern);

		return StringExtensions.ToStringOrEmpty(foundFile);
	}

	/// <summary>
	/// The first match in the folder, or null when the folder does not exist, so that the search
	/// goes on in the next folder.
	/// </summary>
	private static string FirstFileIn(string folder, string searchPattern) =>
		System.IO.Directory.Exists(folder) ? System.IO.Directory.EnumerateFiles(folder, searchPattern).FirstOrDefault() : null;
}
