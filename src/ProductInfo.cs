using System.Reflection;

/// <summary>
/// Product facts sent to the update server.
/// </summary>
internal static class ProductInfo
{
    /// <summary>The assembly version as text, e.g. "1.0.0.0".</summary>
    public static string VersionNumber => Assembly.GetExecutingAssembly().GetName().Version.ToString();
}
