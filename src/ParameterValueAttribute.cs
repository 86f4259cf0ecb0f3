using System;

/// <summary>
/// Parameters only. It stores the flag for reflection readers.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
internal sealed class ParameterValueAttribute : Attribute
{
    /// <summary>Initializes the attribute with the specified parameter value.</summary>
    public ParameterValueAttribute(bool parameterValue)
    {
        this.ParameterValue = parameterValue;
    }

    /// <summary>Gets the condition parameter value.</summary>
    public bool ParameterValue { get; }
}
