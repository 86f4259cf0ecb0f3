/// <summary>
/// The user's choice for a file whose access rules differ from its link target's.
/// </summary>
internal enum AccessRuleChoice
{
    /// <summary>Link it as it is.</summary>
    LinkAsIs = 0,

    /// <summary>Copy its access rules to the target first.</summary>
    CopyAccessRules = 1,
}
