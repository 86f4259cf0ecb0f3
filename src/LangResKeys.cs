/// <summary>
/// Language-file keys of the command console's controls (set as their Tag). Each value is the key
/// itself.
/// </summary>
internal static class LangResKeys
{
    public const string onlyFoundDuplicate = nameof(onlyFoundDuplicate);
    public const string run = nameof(run);
    public const string clear = nameof(clear);
    public const string help = nameof(help);
    public const string controller = nameof(controller);
}
