/// <summary>
/// What a built-in rule profile holds (stored as a number in the settings).
/// </summary>
internal enum RuleKind
{
    None = 0,
    IgnoredNames,
    IgnoredFolders,
    ProtectedFolders,
}
