/// <summary>
/// How an external tool is run (stored by name in the tool config).
/// </summary>
internal enum ToolRunMode
{
    /// <summary>Run on the selected file.</summary>
    Normal = 0,
}
