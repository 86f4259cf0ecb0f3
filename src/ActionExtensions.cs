/*
 * Runs an action and logs and swallows any exception it throws, so the exception never reaches the
 * caller.
 */
using System;

internal static class ActionExtensions
{
    public static void InvokeSafely(this Action method)
    {
        try
        {
            method();
        }
        catch (Exception ex)
        {
            AppLog.LogError(ex, ResourceLookup.GetString(1377));
        }
    }
}
