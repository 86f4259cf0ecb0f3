/*
 * Saves and loads the list of external tools as JSON, with each tool stored as a dictionary of
 * caption, path, arguments and run mode under resource-string keys. The location depends on
 * SearchSettings.CanWriteCache. When it returns true, Save writes under FileLocator's root and
 * Load asks FileLocator to find the file; otherwise both use the data folder. Load appends to
 * Tools without clearing it, so a second call adds the entries again.
 */
using System;
using System.Collections.Generic;
using System.IO;

#nullable enable

internal sealed class ToolConfigStore
{
	public List<ToolEntry> Tools
	{
		get
		{
			return this.tools;
		}
		set
		{
			this.tools = value;
		}
	}

	public void Save()
	{
		List<object> list = new List<object>();
		foreach (ToolEntry tool in this.Tools)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			fields.Add(ResourceLookup.GetString(1035), tool.Caption);
			fields.Add(ResourceLookup.GetString(1036), tool.Path);
			fields.Add(ResourceLookup.GetString(1037), tool.Arguments);
			// Stored as the enum name so Load can parse it back with Enum.TryParse.
			fields.Add(ResourceLookup.GetString(742), tool.RunMode.ToString());
			list.Add(fields);
		}
		string contents = System.Text.Json.JsonSerializer.Serialize<List<object>>(list, null);
		FilePath folder = SearchSettings.DataFolder;
		if (SearchSettings.CanWriteCache())
		{
			folder = FileLocator.RootDirectory;
		}
		string path = Path.Combine(FilePath.ToText(folder), ResourceLookup.GetString(1038));
		// With no tools, nothing is written and the path is passed to DeleteQuietly instead.
		if (this.Tools.Count > 0)
		{
			File.WriteAllText(path, contents);
			return;
		}
		FileAttributeHelper.DeleteQuietly(path);
	}

	public void Load()
	{
		try
		{
			string path = Path.Combine(FilePath.ToText(SearchSettings.DataFolder), ResourceLookup.GetString(1038));
			if (SearchSettings.CanWriteCache())
			{
				path = FileLocator.FindFile(ResourceLookup.GetString(1038), false);
			}
			if (!File.Exists(path))
			{
				return;
			}
			List<Dictionary<string, string>>? list = System.Text.Json.JsonSerializer.Deserialize<List<Dictionary<string, string>>>(File.ReadAllText(path), null);
			if (list == null)
			{
				return;
			}
			foreach (Dictionary<string, string> fields in list)
			{
				ToolRunMode runMode;
				// A missing or unknown run mode leaves runMode at the enum's default value.
				Enum.TryParse<ToolRunMode>(DictionaryExtensions.GetValueOrNull<string, string>(fields, ResourceLookup.GetString(742)), out runMode);
				ToolEntry item = new ToolEntry(DictionaryExtensions.GetValueOrNull<string, string>(fields, ResourceLookup.GetString(1035)), DictionaryExtensions.GetValueOrNull<string, string>(fields, ResourceLookup.GetString(1036)), DictionaryExtensions.GetValueOrNull<string, string>(fields, ResourceLookup.GetString(1037)), runMode);
				this.Tools.Add(item);
			}
		}
		catch (Exception ex)
		{
			// Any read or parse failure is logged, and the tools added before it stay in the list.
			AppLog.LogError(ex, ResourceLookup.GetString(1039));
		}
	}

	private List<ToolEntry> tools = new List<ToolEntry>();

	private const string ToolsFileName = "externaltools.cfg";
}
