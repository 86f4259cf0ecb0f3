/// <summary>
/// The user's choice for a file whose access rules differ from its link target's.
/// </summary>
internal enum ro
{
    /// <summary>Link it as it is.</summary>
    msi = 0,

    /// <summary>Copy its access rules to the target first.</summary>
    msj = 1,
}
