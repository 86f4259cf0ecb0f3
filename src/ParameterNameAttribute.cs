using System;

/// <summary>
/// AllowMultiple is set, so one target may carry several names.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.ReturnValue, AllowMultiple = true, Inherited = false)]
internal sealed class ParameterNameAttribute : Attribute
{
    /// <summary>Initializes the attribute with the specified parameter name.</summary>
    public ParameterNameAttribute(string parameterName)
    {
        this.ParameterName = parameterName;
    }

    /// <summary>Gets the parameter name.</summary>
    public string ParameterName { get; }
}
