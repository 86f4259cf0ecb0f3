namespace DuplicateSearcher.Enums
{
    /// <summary>
    /// A yes/no setting that can also be left to the program.
    /// </summary>
    internal enum AutoBool
    {
        Auto = 0,
        Yes,
        No,
    }
}
