/*
 * Holds one external tool's caption, path, arguments and run mode as read-only values;
 * ToolConfigStore saves these four fields and builds entries from them on load.
 */
#nullable enable

internal sealed class ToolEntry
{
	private readonly string caption;

	private readonly string path;

	private readonly string arguments;

	private readonly ToolRunMode runMode;

	public string Caption
	{
		get
		{
			return this.caption;
		}
	}

	public string Path
	{
		get
		{
			return this.path;
		}
	}

	public string Arguments
	{
		get
		{
			return this.arguments;
		}
	}

	public ToolRunMode RunMode
	{
		get
		{
			return this.runMode;
		}
	}

	/// <summary>
	/// Null arguments become empty strings, so Caption, Path and Arguments are never null.
	/// </summary>
	public ToolEntry(string caption, string path, string @params, ToolRunMode toolRunMode)
	{
		this.caption = (caption ?? string.Empty);
		this.path = (path ?? string.Empty);
		this.arguments = (@params ?? string.Empty);
		this.runMode = toolRunMode;
	}

	/// <summary>
	/// Gives the caption alone, so an entry built with a null caption prints as an empty string.
	/// </summary>
	public override string ToString()
	{
		return this.Caption;
	}
}
