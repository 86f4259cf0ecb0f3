/*
 * Each method compares an AutoBool with exactly one named value, Yes, No or Auto, by plain
 * equality.
 */
using DuplicateSearcher.Enums;

internal static class AutoBoolExtensions
{
    public static bool IsYes(this AutoBool autoBool) => autoBool == AutoBool.Yes;

    public static bool IsNo(this AutoBool autoBool) => autoBool == AutoBool.No;

    public static bool IsAuto(this AutoBool autoBool) => autoBool == AutoBool.Auto;
}
